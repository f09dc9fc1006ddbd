// Stand-in for the Mecanim sample's Locomotion helper: it feeds the Animator's "Speed" and "Direction".
using UnityEngine;

public class Locomotion
{
    private readonly Animator m_animator;

    public Locomotion(Animator _animator)
    {
        m_animator = _animator;
    }

    public void Do(float _speed, float _direction)
    {
        m_animator.SetFloat("Speed", _speed, 0.25f, Time.deltaTime);
        m_animator.SetFloat("Direction", _direction, 0.25f, Time.deltaTime);
    }
}
