// Stand-in for the Unity engine: Transform, the position, rotation and scale of a GameObject in
// its hierarchy, with real arithmetic.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link, an ordered child list and the local position, rotation and scale, and
    /// works out each world value by walking up the parents.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        internal void CopyTo(Transform _other)
        {
            _other.m_parent = m_parent;
            _other.m_children.AddRange(m_children);
            _other.m_localPosition = m_localPosition;
            _other.m_localRotation = m_localRotation;
            _other.m_localScale = m_localScale;
            foreach (var child in m_children)
                child.m_parent = _other;
            if (m_parent != null)
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = _other;
        }

        #region local space

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        #endregion

        #region world space

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 _point)
        {
            var local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, _point);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 _point)
        {
            var inParent = m_parent == null ? _point : m_parent.InverseTransformPoint(_point);
            var unrotated = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(SafeDivide(unrotated.x, m_localScale.x), SafeDivide(unrotated.y, m_localScale.y), SafeDivide(unrotated.z, m_localScale.z));
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        private static float SafeDivide(float _value, float _scale)
        {
            return _scale == 0f ? 0f : _value / _scale;
        }

        #endregion

        #region hierarchy

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (m_parent == parent)
                return;

            var worldPosition = position;
            var worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;

            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = parent;
            if (m_parent != null)
                m_parent.m_children.Add(this);

            // Only the world position and rotation are put back here, and localScale keeps its old
            // value; Unity also changes localScale so that the world scale stays as close as it
            // can.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }

            if (wasActive != gameObject.activeInHierarchy)
                Host.OnActiveChanged(gameObject, !wasActive);
        }

        public void SetAsFirstSibling()
        {
            if (m_parent == null)
                return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (m_parent == null)
                return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Add(this);
        }

        #endregion
    }
}
