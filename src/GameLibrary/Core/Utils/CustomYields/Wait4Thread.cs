using System;
using System.Threading;
using UnityEngine;

namespace GameLibrary.Core.Utils.CustomYields
{
    /// <summary>
    /// Runs a piece of work on a worker thread and holds the coroutine until it ends. An exception the work
    /// throws is logged
    /// </summary>
    public class Wait4Thread : CustomYieldInstruction
    {
        private readonly Thread m_thread;

        public Wait4Thread(string _name, Action _work)
        {
            m_thread = new Thread(() =>
            {
                try
                {
                    _work();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("[" + _name + "] " + e);
                }
            });
            m_thread.Name = _name;
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public override bool keepWaiting
        {
            get { return m_thread.IsAlive; }
        }
    }
}
