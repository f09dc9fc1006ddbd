/*
 * Custom yield instructions: one holds a coroutine until another iterator runs out, advancing it
 * one step per check, and one holds it until StopWaiting is called.
 */
using UnityEngine;
using System.Collections;

namespace GameLibrary.Core.Utils.CustomYields
{
    public class Wait4OtherCoroutine : CustomYieldInstruction
	{
		private IEnumerator m_innerCoroutine;

		public Wait4OtherCoroutine( IEnumerator _other )
		{
			this.m_innerCoroutine = _other;
		}

		public override bool keepWaiting
		{
			get { return this.m_innerCoroutine.MoveNext(); }
		}
	}

	public class Wait4Permission : CustomYieldInstruction
    {
        private bool m_keepWaiting;
		
		public Wait4Permission()
		{
            m_keepWaiting = true;
        }

		public override bool keepWaiting
        {
            get { return m_keepWaiting; }
		}

		public void StopWaiting()
		{
            m_keepWaiting = false;
		}
    }
}
