/*
 * View controllers and a list used by the UI tests. TestWindow and TestPopup keep counters that
 * the tests read: TestWindow counts calls to Act, and TestPopup counts how often it is shown.
 * TestWindow also sets its title from a translation key on every translate pass. TestList is a
 * single-selection proxy list of strings. Its nested Names cache fills from the static
 * TestList.Source, so a test must assign Source before the list is created or refreshed.
 */
using System;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Addons.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.Utils;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using TMPro;
using UnityEngine;

namespace Tests.UI
{
    /// <summary>
    /// The controllers of the test views (tests/Resources/UITest)
    /// </summary>
    public class TestWindow : NavigationWindowViewController
    {
        public TMP_Text Title;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();
            // The text is read again on every translate pass, so loading another locale changes
            // the title without reopening the window.
            Title.text = TranslationMgr.GetString("STR_TAP_TO_CONTINUE");
        }

        public int Actions;

        public void Act()
        {
            // The click handlers do not check this counter. The tests read it afterwards to see
            // how many taps actually reached the action.
            Actions++;
        }

        public void Open(WindowId _popup)
        {
            // The `as` cast gives null if the addon under that token is not a UIBackendAddon, and
            // the next line would then throw a NullReferenceException.
            var ui = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            ui.WindowManager.NavigateTo(_popup);
        }
    }

    public class TestPopup : PopupWindowViewController
    {
        public int Shown;

        protected override void OnShow()
        {
            base.OnShow();
            // Incremented after the base call, so the count rises once for each show.
            Shown++;
        }

        public void Close()
        {
            ClosePopup();
        }
    }

    public class TestLoading : WindowViewController
    {
    }

    public class TestItem : ProxyListItem<string>
    {
        protected override void SetDataImpl()
        {
        }

        protected override void DoTranslateImpl()
        {
        }

        protected override bool WillBeFiltered(string _text)
        {
            // The check is string.Contains, which is ordinal and case-sensitive. For example,
            // "alpha" with "ph" gives true, and "Alpha" with "al" gives false.
            return m_item.Contains(_text);
        }
    }

    public class TestList : ProxySelectableList<string>
    {
        /// <summary>
        /// Static, so every TestList shares it. It starts as an empty array, and Names reads it
        /// each time the list populates.
        /// </summary>
        public static string[] Source = new string[0];

        public override bool AllowMultiSelection
        {
            get { return false; }
        }

        public ProxyListItem<string>[] Items
        {
            // Exposes the list's items so tests can compare their data.
            get { return GetAllItems; }
        }

        protected override CacheList<string> CreateCachedItemList(Addon _owner)
        {
            // A new Names cache is made for each owner addon, and each one reads the shared static
            // Source.
            return new Names(_owner);
        }

        protected override void SelectDefaultItems()
        {
        }

        protected override ProxyListItem<string> GetProxyComponent(GameObject _go)
        {
            return _go.GetComponent<TestItem>();
        }

        /// <summary>
        /// A cache with local data that hands back Source as it stands, treats equal strings as
        /// duplicates and refuses every removal.
        /// </summary>
        private sealed class Names : CacheList<string>
        {
            public Names(Addon _owner) : base(_owner)
            {
            }

            protected override bool DataIsLocal
            {
                get { return true; }
            }

            protected override void PopulateListImpl(Action<string[]> _callback)
            {
                // Calls back synchronously with whatever array Source holds at this moment.
                _callback(Source);
            }

            protected override bool IsDuplicatedImpl(string _newItem, string _oldItem)
            {
                // Plain string equality, so the second "alpha" in { "alpha", "beta", "alpha",
                // "gamma" } counts as a duplicate and J13 expects three items.
                return _newItem == _oldItem;
            }

            protected override void RemoveImpl(string _oldItem, Action<bool> _callback)
            {
                // Every removal reports false.
                _callback(false);
            }
        }
    }
}
