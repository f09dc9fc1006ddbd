// Stand-in for the Unity engine: coroutines and the yield instructions. A coroutine runs to its
// first yield when started; a yielded IEnumerator (a CustomYieldInstruction too) runs nested in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waitingOn;
        internal int m_yieldFrame;
        internal float m_resumeTime;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;

        public WaitForSecondsRealtime(float time)
        {
            m_until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    internal static class Scheduler
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour _owner, IEnumerator _routine, string _methodName)
        {
            if (_routine == null)
                return null;
            if (!_owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + _owner.name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine { m_owner = _owner, m_root = _routine, m_methodName = _methodName };
            coroutine.m_stack.Push(_routine);
            s_running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>
        /// A coroutine of the engine's own, owned by no behaviour
        /// </summary>
        internal static void StartDetached(IEnumerator _routine)
        {
            var coroutine = new Coroutine { m_root = _routine };
            coroutine.m_stack.Push(_routine);
            s_running.Add(coroutine);
            Advance(coroutine);
        }

        internal static void Stop(MonoBehaviour _owner, Func<Coroutine, bool> _which)
        {
            foreach (var coroutine in s_running.Where(c => c.m_owner == (object)_owner && _which(c)).ToList())
                Finish(coroutine);
        }

        internal static void Clear()
        {
            s_running.Clear();
        }

        private static void Finish(Coroutine _coroutine)
        {
            _coroutine.m_done = true;
            _coroutine.m_stack.Clear();
            s_running.Remove(_coroutine);
        }

        /// <summary>
        /// Resumes every coroutine whose wait ends at this point of the frame
        /// </summary>
        internal static void Resume(Phase _phase)
        {
            // Each due coroutine is advanced whatever its owner's state. In Unity, deactivating
            // the owner's object or destroying the owner stops its coroutines, and this loop does
            // not check for either.
            foreach (var coroutine in s_running.ToList())
            {
                if (!coroutine.m_done && IsDue(coroutine, _phase))
                    Advance(coroutine);
            }
        }

        private static bool IsDue(Coroutine _coroutine, Phase _phase)
        {
            var wait = _coroutine.m_waitingOn;
            if (wait is WaitForEndOfFrame)
                return _phase == Phase.EndOfFrame;
            if (wait is WaitForFixedUpdate)
                return _phase == Phase.FixedUpdate;
            if (_phase != Phase.Update)
                return false;
            if (wait is WaitForSeconds)
                return Time.time >= _coroutine.m_resumeTime;
            var other = wait as Coroutine;
            if (other != null)
                return other.m_done;
            var operation = wait as AsyncOperation;
            if (operation != null)
                return operation.isDone;
            return Time.frameCount > _coroutine.m_yieldFrame;
        }

        private static void Advance(Coroutine _coroutine)
        {
            while (!_coroutine.m_done)
            {
                var top = _coroutine.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(_coroutine);
                    return;
                }

                if (_coroutine.m_done)
                    return;

                if (!moved)
                {
                    _coroutine.m_stack.Pop();
                    if (_coroutine.m_stack.Count == 0)
                    {
                        Finish(_coroutine);
                        return;
                    }
                    continue;
                }

                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    _coroutine.m_stack.Push(nested);
                    continue;
                }
                var other = current as Coroutine;
                if (other != null && other.m_done)
                    continue;
                var operation = current as AsyncOperation;
                if (operation != null && operation.isDone)
                    continue;

                _coroutine.m_waitingOn = current;
                _coroutine.m_yieldFrame = Time.frameCount;
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                    _coroutine.m_resumeTime = Time.time + seconds.m_seconds;
                return;
            }
        }
    }
}
