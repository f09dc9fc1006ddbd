using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GameLibrary.Core.Addons.Utils
{
    /// <summary>
    /// A list of items an addon provides (from local data or from a service), kept once populated.
    /// Subclasses say how the items are fetched and compared (an empty item, null, is never a repeat);
    /// listeners get them through OnPopulateListEvent.
    /// </summary>
    public abstract class CacheList<T>
    {
        #region Event

        public sealed class OnPopulateListEventData
        {
            public OnPopulateListEventData(T[] _items)
            {
                GetList = _items;
            }

            public T[] GetList { get; private set; }

            public int Count
            {
                get { return GetList.Length; }
            }
        }

        [Serializable]
        public class PopulateListEvent : UnityEvent<OnPopulateListEventData> { }

        public readonly PopulateListEvent OnPopulateListEvent = new PopulateListEvent();

        #endregion

        private readonly List<T> m_items = new List<T>();
        private bool m_populated;
        private bool m_requesting;

        protected CacheList(Addon _owner)
        {
            Owner = _owner;
        }

        protected Addon Owner { get; private set; }

        /// <summary>
        /// The cached items
        /// </summary>
        public T[] GetItems
        {
            get { return m_items.ToArray(); }
        }

        /// <summary>
        /// Asks for the items: true when a request was made (OnPopulateListEvent reports them), false when
        /// the cached items stand (remote data already fetched and not forced) or a request is running
        /// </summary>
        public bool RequestPopulateList(bool _force)
        {
            if (m_requesting || (m_populated && !_force && !DataIsLocal))
            {
                return false;
            }
            m_requesting = true;
            PopulateListImpl(OnPopulated);
            return true;
        }

        #region Implementation

        protected abstract bool DataIsLocal { get; }
        protected abstract void PopulateListImpl(Action<T[]> _callback);
        protected abstract bool IsDuplicatedImpl(T _newItem, T _oldItem);
        protected abstract void RemoveImpl(T _oldItem, Action<bool> _callback);

        #endregion

        private void OnPopulated(T[] _items)
        {
            m_items.Clear();
            foreach (var item in _items ?? new T[0])
            {
                if (item == null || !m_items.Exists(old => IsDuplicatedImpl(item, old)))
                {
                    m_items.Add(item);
                }
            }
            m_populated = true;
            m_requesting = false;
            OnPopulateListEvent.Invoke(new OnPopulateListEventData(GetItems));
        }
    }
}
