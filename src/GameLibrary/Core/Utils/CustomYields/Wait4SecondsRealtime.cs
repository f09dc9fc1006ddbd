using UnityEngine;

namespace GameLibrary.Core.Utils.CustomYields
{
    /// <summary>
    /// Holds a coroutine for a number of real seconds, whatever the time scale
    /// </summary>
    public class Wait4SecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;

        public Wait4SecondsRealtime(float _seconds)
        {
            m_until = Time.realtimeSinceStartup + _seconds;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_until; }
        }
    }
}
