/*
 * One row of a ProxySelectableList: it holds a data item, shows it through SetDataImpl and reports
 * selection changes to its owning list. SetData must run before OnSelect, because OnSelect uses
 * the owner that SetData stores. In lists without multi-selection, the selected row's toggle is
 * locked so it cannot be turned off by clicking it again.
 */
using GameLibrary.Core.UI.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Windows.Utils
{
    public abstract class ProxyListItem<T> : LocalizableMonoBehaviour
    {
        public Toggle SelectedToggle;

        protected T m_item;

        /// <summary>
        /// Logs a message of this item
        /// </summary>
        protected void _LOG(string _message)
        {
            UnityEngine.Debug.Log("[" + GetType().Name + "] " + _message);
        }

        protected ProxySelectableList<T> m_owner;

        public bool IsSelected
        {
            get { return SelectedToggle.isOn; }
        }

        public T Item
        {
            get { return m_item; }
        }

        /// <summary>
        /// Translation runs from SetData instead, once there is data to translate.
        /// </summary>
        protected override bool AutoTranslateOnEnable
        {
            get { return false; }
        }

        private void Awake()
        {
            if(SelectedToggle == null) return;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Re-applies the view when a reused row is enabled again while still holding data.
            if (m_item != null)
            {
                SetDataImpl();
            }
        }

        public void SetData(ProxySelectableList<T> _owner, T _item)
        {
            m_owner = _owner;
            m_item = _item;
            
            // A null item gives a row whose toggle cannot be used.
            SelectedToggle.interactable = (_item != null);

            SetDataImpl();
            DoTranslateImpl();
        }

        protected abstract void SetDataImpl();

        public void Select()
        {
            SelectedToggle.isOn = true;
        }

        public void UnSelect()
        {
            SelectedToggle.isOn = false;
        }

        /// <summary>
        /// Adds this row to, or removes it from, the owner's selected list. In single selection,
        /// the owner also unselects every other row.
        /// </summary>
        public virtual void OnSelect(bool _select)
        {
            if (_select)
            {
                if (!m_owner.AllowMultiSelection)
                {
                    SelectedToggle.interactable = false;
                }

                m_owner.AddSelectedItem(this);
            }
            else
            {
                m_owner.RemoveSelectedItem(this);
                if (!m_owner.AllowMultiSelection)
                {
                    SelectedToggle.interactable = true;
                }
            }
        }

        protected abstract bool WillBeFiltered(string text);

        /// <summary>
        /// Shows the row when WillBeFiltered returns true and hides it otherwise. The result lets
        /// FilterList count visible rows; if none are visible, NoItemsText is shown.
        /// </summary>
        public bool FilterByText(string _text)
        {
            if (WillBeFiltered(_text))
            {
                gameObject.SetActive(true);
                return true;
            }

            gameObject.SetActive(false);
            return false;
        }
    }
}
