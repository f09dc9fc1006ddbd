// Stand-in for the Unity engine: UnityEngine.Events, the UnityEvent family with its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_listeners = new List<Delegate>();

        /// <summary>
        /// The calls set in the editor (a prefab's data): a method of a target object, with its argument
        /// </summary>
        internal readonly List<PersistentCall> m_persistentCalls = new List<PersistentCall>();

        protected void AddCall(Delegate _call)
        {
            m_listeners.Add(_call);
        }

        protected void RemoveCall(Delegate _call)
        {
            m_listeners.Remove(_call);
        }

        /// <summary>
        /// The listeners as they are when the event is invoked: those added meanwhile wait for the next one
        /// </summary>
        protected List<Delegate> Calls(object _arg0 = null)
        {
            // the persistent calls run first, as Unity's do
            foreach (var call in m_persistentCalls.ToArray())
                call.Invoke(_arg0);
            return new List<Delegate>(m_listeners);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls(arg0))
                call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Calls())
                call(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> call in Calls())
                call(arg0, arg1, arg2);
        }
    }

    /// <summary>
    /// A persistent call: _method of _target, with no parameter or with _argument
    /// </summary>
    internal sealed class PersistentCall
    {
        internal Object m_target;
        internal System.Reflection.MethodInfo m_method;
        internal object m_argument;
        internal bool m_dynamic;

        internal void Invoke(object _arg0)
        {
            if (m_target)
                m_method.Invoke(m_target, m_method.GetParameters().Length == 0 ? null : new[] { m_dynamic ? _arg0 : m_argument });
        }
    }
}
