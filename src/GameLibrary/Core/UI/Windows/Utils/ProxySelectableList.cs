using System.Collections.Generic;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Addons.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Windows.Utils
{
    public abstract class ProxySelectableList<T> : BaseSelectableList
    {
        #region Public Attributes

        public RectTransform ItemsParentPanel;
        public GameObject ProxyUI_Prefab;
        public GameObject NoItemsText;

        // Filter
        public InputField SearchInputField;

        // Select / UnSelect
        public Button SelectAllButton;
        public Button UnSelectAllButton;

        /// <summary>
        /// Indicates if the current list accepts multi selection
        /// </summary>
        public abstract bool AllowMultiSelection { get; }

        /// <summary>
        /// The number of item to be pre-created when the list is awake. If 0 then the list will be destroyed
        /// </summary>
        public int PreCreateCount = 0;

        #endregion

        #region Protected Attributes

        protected UIBackendAddon m_theAddon;
        protected List<ProxyListItem<T>> m_items;
        protected List<ProxyListItem<T>> m_selecteds;
        protected CacheList<T> m_cache;

        #endregion

        #region Public Methods

        protected abstract CacheList<T> CreateCachedItemList(Addon owner);

        /// <summary>
        /// Returns the selected items
        /// </summary>
        public ProxyListItem<T>[] GetSelectedItems
        {
            get { return m_selecteds.ToArray(); }
        }

        /// <summary>
        /// Returns all the shown items.
        /// </summary>
        protected ProxyListItem<T>[] GetAllItems
        {
            get { return m_items.ToArray(); }
        }

        /// <summary>
        /// Filter list by input field
        /// </summary>
        public void FilterList()
        {
            var txt = (SearchInputField == null)? string.Empty : SearchInputField.text;
            var count = 0;

            foreach (var item in m_items)
            {
                if (item.FilterByText(txt))
                {
                    count++;
                }
            }

            ShowNoItems(count == 0);
        }

        /// <summary>
        /// Selects all items
        /// </summary>
        public void SelectAll()
        {
            if (!AllowMultiSelection)
            {
                return;
            }

            // Change UI
            foreach (var item in m_items)
            {
                if (!item.IsSelected)
                {
                    item.Select();
                }
            }

            UpdateButtons(false, true);
        }

        /// <summary>
        /// UnSelect all items
        /// </summary>
        public void UnSelectAll()
        {
            // Change UI
            foreach (var item in m_items)
            {
                if (item.IsSelected)
                {
                    item.UnSelect();
                }
            }

            UpdateButtons(true, false);
        }

        /// <summary>
        /// UnSelect other items
        /// </summary>
        public void UnSelectOthers(ProxyListItem<T> _item)
        {
            // Change UI
            foreach (var item in m_items)
            {
                if (item != _item && item.IsSelected)
                {
                    item.UnSelect();
                }
            }

            UpdateButtons(true, true);
        }

        /// <summary>
        /// Adds a selected item
        /// </summary>
        public void AddSelectedItem(ProxyListItem<T> _item)
        {
            // All or Any item specified condition
            if (!AllowMultiSelection)
            {
                // UnSelect others
                UnSelectOthers(_item);
            }

            // Adds as selected
            if (m_selecteds.Contains(_item))
            {
                return;
            }

            m_selecteds.Add(_item);

            OnSelectedCountChangeEvent.Invoke(m_selecteds.Count);

            UpdateButtons(true, true);
        }

        /// <summary>
        /// Removes a selected item
        /// </summary>
        public void RemoveSelectedItem(ProxyListItem<T> _item)
        {
            if (!m_selecteds.Contains(_item))
            {
                return;
            }

            m_selecteds.Remove(_item);

            OnSelectedCountChangeEvent.Invoke(m_selecteds.Count);

            UpdateButtons(m_selecteds.Count != m_items.Count, m_selecteds.Count > 0);
        }

        /// <summary>
        /// Requests the list again
        /// </summary>
        public void Refresh()
        {
            m_cache.RequestPopulateList(true);
        }

        #endregion

        #region MonoBehaviour Methods

        protected virtual void Awake()
        {
            if (m_items == null)
            {
                m_items = new List<ProxyListItem<T>>();
            }

            // Create list items
            var toCreate = Mathf.Max(PreCreateCount - m_items.Count, 0);
            if (toCreate > 0)
            {
                for (var i = 0; i < toCreate; i++)
                {
                    CreateItem();
                }
            }

            // Selected items
            m_selecteds = new List<ProxyListItem<T>>();
        }

        protected void OnEnable()
        {
            // Create the cache item list and do the request
            if (Singleton<GameApp>.IsInstanceValid)
            {
                m_theAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;

                if (m_theAddon != null)
                {
                    m_cache = CreateCachedItemList(m_theAddon);

                    RegisterEvents();
                }
            }
        }

        protected void OnDisable()
        {
            if (m_theAddon != null)
            {
                UnRegisterEvents();

                m_cache = null;
                m_theAddon = null;
            }
        }

        protected void Start()
        {
            if (m_theAddon == null) return;

            if (PreCreateCount == 0)
            {
                // Only destroy on start if is configured.
                m_items.Clear();
            }

            // Selecteds
            m_selecteds.Clear();

            // No items text
            ShowNoItems();

            if (m_theAddon == null) return;

            // Ask for data
            if (!m_cache.RequestPopulateList(true))
            {
                OnHandleItems(m_cache.GetItems);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Show "no item" text
        /// </summary>
        protected void ShowNoItems(bool _force = false)
        {
            if (_force)
            {
                NoItemsText.SetActive(true);
            }
            else
            {
                NoItemsText.SetActive(m_items.Count == 0);
            }
        }

        /// <summary>
        /// Handle the data returned by the UI Addon
        /// </summary>
        protected void OnHandleItems(CacheList<T>.OnPopulateListEventData _data)
        {
            if (_data == null) return;

            OnHandleItems(_data.GetList);
        }

        private void OnHandleItems(T[] _items)
        {
            // Populate
            for (var i = 0; i < _items.Length; i++)
            {
                if (i < m_items.Count)
                {
                    m_items[i].SetData(this, _items[i]);
                    m_items[i].gameObject.SetActive(true);
                }
                else
                {
                    CreateItem(_items[i]);
                }
            }

            if (PreCreateCount == 0)
            {
                // Destroy other precreated items
                var toDestroy = new List<ProxyListItem<T>>();
                for (var i = _items.Length; i < m_items.Count; i++)
                {
                    toDestroy.Add(m_items[i]);
                }

                foreach (var item in toDestroy)
                {
                    Destroy(item.gameObject);
                    m_items.Remove(item);
                }
            }
            else
            {
                // Deactivate other precreated items
                for (var i = _items.Length; i < m_items.Count; i++)
                {
                    m_items[i].gameObject.SetActive(false);
                }
            }

            ShowNoItems(_items.Length == 0);

            // We do this in this way, because we want to avoid re create the arrays:
            // the list has already create some proxy objects, so if we do Clear the list,
            // then we need to create them again: so, we only need to reuse them.
            SelectDefaultItems();
        }

        protected virtual void RegisterEvents()
        {
            m_cache.OnPopulateListEvent.AddListener(OnHandleItems);
        }

        protected virtual void UnRegisterEvents()
        {
            m_cache.OnPopulateListEvent.RemoveListener(OnHandleItems);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Abstract definition for pre-selecting an item
        /// </summary>
        protected abstract void SelectDefaultItems();

        /// <summary>
        /// Abstract definition for get the proxy component
        /// </summary>
        protected abstract ProxyListItem<T> GetProxyComponent(GameObject _go);

        /// <summary>
        /// Create a list item
        /// </summary>
        private void CreateItem(T _item)
        {
            var go = CreateItem();
            GetProxyComponent(go).SetData(this, _item);
        }

        /// <summary>
        /// Create a list item
        /// </summary>
        private GameObject CreateItem()
        {
            var newUI = Instantiate(ProxyUI_Prefab);

            newUI.transform.SetParent(ItemsParentPanel, false);

            m_items.Add(GetProxyComponent(newUI));

            return newUI;
        }

        private void UpdateButtons(bool _all, bool _zero)
        {
            if (SelectAllButton != null)
            {
                SelectAllButton.interactable = _all;
            }
            if (UnSelectAllButton != null)
            {
                UnSelectAllButton.interactable = _zero;
            }
        }

        #endregion
    }
}
