/*
 * Tests for the UI backend addon as the shipped app starts it, with its window table replaced. The
 * table holds three chained navigation windows, C01 to C03, one loading window and three popups,
 * two of which carry rules about where they may open. Every UI test calls StartUI first, since it
 * sets m_ui, which Windows, Tap and Title depend on. After each navigation or tap, Frames steps
 * the host until the window manager is ready, so the assertions see a settled state. Other tests
 * check the compiled plural rules against the NGettext reference, fill proxy lists from
 * TestList.Source, and run the auto-scroll list.
 */
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Localization.NGettext.PluralCompile;
using GameLibrary.Core.UI.Windows.Animation.Model;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.WindowModel;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    /// <summary>
    /// The UI as the start configures it (the shipped UI addon config), its window table pointed at test views
    /// </summary>
    public class UITests : PlayerTest
    {
        private const WindowId C01 = WindowId.C01_WelcomeScreen, C02 = WindowId.C02_Garage, C03 = WindowId.C03_CarConfig, Dialog = WindowId.DialogPopup;
        /// <summary>
        /// Stays null until StartUI has run.
        /// </summary>
        private UIBackendAddon m_ui;

        private WindowManager Windows
        {
            get { return m_ui.WindowManager; }
        }

        /// <summary>
        /// Builds a window entry in which only the type, id, level, clear-history flag,
        /// connections, allowed list and forbidden list vary. All other arguments stay the same for
        /// every window. Null arrays become empty lists, so Data(WindowType.Popup, Dialog) gives
        /// level 0 and no connections or rules.
        /// </summary>
        internal static WindowData Data(WindowType _type, WindowId _id, int _level = 0, bool _clearHistory = false, WindowId[] _connections = null,
            WindowId[] _allowed = null, WindowId[] _forbidden = null)
        {
            // Any type other than Navigation or Popup, such as Loading, uses the loading prefab.
            var path = _type == WindowType.Navigation ? "UITest/Window" : _type == WindowType.Popup ? "UITest/Popup" : "UITest/Loading";
            return new WindowData(_type, path, _id, new List<GUIAnimation>(), (_connections ?? new WindowId[0]).ToList(), _level, false,
                _clearHistory, false, new List<WindowId>(), 0, true, (_allowed ?? new WindowId[0]).ToList(), (_forbidden ?? new WindowId[0]).ToList(),
                NavigationQueueAction.Discard, null);
        }

        private void StartUI(System.Action<UIBackendAddonConfig> _tweak = null)
        {
            var app = StartShippedApp();
            // If the shipped app has no UI config, FindIndex returns -1 and the next line throws.
            int index = System.Array.FindIndex(app.AddonConfigs, c => c is UIBackendAddonConfig);
            // Object.Instantiate makes a copy of the config, so the edits below do not change the
            // shipped asset.
            var config = Object.Instantiate((UIBackendAddonConfig)app.AddonConfigs[index]);
            config.InitialWindow = C01;
            config.LoadingWindow = WindowId.A01_PreLoad;
            // The chain is C01 (level 1) to C02 (level 2), and C02 leads to C03 (level 3) or back
            // to C01. B07 is forbidden over C02. B04 is allowed only over C06, which is not in
            // this table.
            config.WindowsData = new List<WindowData>
            {
                Data(WindowType.Navigation, C01, 1, _connections: new[] { C02 }),
                Data(WindowType.Navigation, C02, 2, _connections: new[] { C03, C01 }),
                Data(WindowType.Navigation, C03, 3, _connections: new[] { C02 }),
                Data(WindowType.Loading, WindowId.A01_PreLoad),
                Data(WindowType.Popup, Dialog),
                Data(WindowType.Popup, WindowId.B07_Configuration, _forbidden: new[] { C02 }),
                Data(WindowType.Popup, WindowId.B04_ActionPhasePause, _allowed: new[] { WindowId.C06_ActionPhase })
            };
            // The tweak runs after the table is set, so it can edit entries by index. Index 2 is
            // C03.
            if (_tweak != null)
                _tweak(config);
            // The copy goes into the app's config array before RunUntilReady, so the addon starts
            // from the edited table.
            app.AddonConfigs[index] = config;
            RunUntilReady(app);
            m_ui = app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            // Lets the initial window C01 finish showing before any test acts.
            Frames();
        }

        /// <summary>
        /// Runs frames until the window manager is idle
        /// </summary>
        private void Frames()
        {
            // Five frames run first with no condition, so that work the caller just queued can
            // begin before IsReady is polled. Without them, the poll could pass at once.
            Host.RunUntil(() => false, 5);
            // Gives up after 100 frames and fails with the message.
            Assert.True(Host.RunUntil(() => Windows.IsReady, 100), "the window manager stays busy");
        }

        /// <summary>
        /// The player taps the active button named _name
        /// </summary>
        private void Tap(string _name)
        {
            // Single throws if no active button has that name, or more than one does. This makes
            // the tap fail loudly instead of hitting the wrong button.
            var button = Object.FindObjectsOfType<Button>().Single(b => b.name == _name && b.isActiveAndEnabled);
            // The click goes to the button directly, without event-system raycasts, so whether it
            // has an effect depends on the logic behind the button.
            button.OnPointerClick(new PointerEventData());
            Frames();
        }

        private string Title()
        {
            // The cast holds for navigation windows, which all load the UITest/Window prefab that
            // carries a TestWindow.
            return ((TestWindow)Windows.CurrentWindow.ViewController).Title.text;
        }

        [Fact]
        public void J08_Navigates_along_the_graph_and_back_with_history()
        {
            StartUI();
            // "Next" on C01 leads to C02. History lists the newest window first.
            Tap("Next");
            Windows.NavigateTo(C03);
            Frames();
            Assert.Equal(new[] { C03, C02, C01 }, Windows.WindowHistory);

            // Escape goes back one step, from C03 to C02, and drops C03 from the history.
            Input.PressKey(KeyCode.Escape);
            Frames();
            Assert.Equal(C02, Windows.CurrentWindow.WindowId);
            Assert.Equal(new[] { C02, C01 }, Windows.WindowHistory);

            // C06 is not in the window table, so the request leaves C02 in place.
            Windows.NavigateTo(WindowId.C06_ActionPhase);
            Frames();
            Assert.Equal(C02, Windows.CurrentWindow.WindowId);
        }

        [Fact]
        public void J09_Popups_open_over_the_window_and_close()
        {
            StartUI();
            Tap("Dialog");
            Assert.Equal(Dialog, Windows.CurrentPopup.WindowId);
            Assert.Equal(Window.WindowVisibility.Background, Windows.CurrentWindow.Visibility);
            Assert.Equal(1, ((TestPopup)Windows.CurrentPopup.ViewController).Shown);

            Tap("Close");
            Assert.Null(Windows.CurrentPopup);
            Assert.Equal(Window.WindowVisibility.Foreground, Windows.CurrentWindow.Visibility);
        }

        [Fact]
        public void Closing_a_covered_popup_reports_that_popup_and_opening_one_moves_it_to_the_top()
        {
            StartUI();
            var reports = new List<WindowId[]>();
            // Records the from and to ids of each back event. The first listener argument is not
            // used.
            Windows.OnBackEvent.AddListener((r, from, to) => reports.Add(new[] { from, to }));
            Windows.NavigateTo(Dialog);
            Frames();
            Windows.NavigateTo(WindowId.B07_Configuration);
            Frames();

            // Dialog lies under B07 here, so closing it reports Dialog to B07, and B07 stays on
            // top.
            Windows.ClosePopup(Dialog);
            Frames();
            Assert.Equal(new[] { Dialog, WindowId.B07_Configuration }, reports.Single());
            Assert.Equal(WindowId.B07_Configuration, Windows.CurrentPopup.WindowId);

            // Asking again for a popup that is already open moves it to the top. PopupStack lists
            // the top first, so B07 comes before Dialog.
            Windows.NavigateTo(Dialog);
            Frames();
            Windows.NavigateTo(WindowId.B07_Configuration);
            Frames();
            Assert.Equal(new[] { WindowId.B07_Configuration, Dialog }, Windows.PopupStack.Select(p => p.WindowId));
        }

        [Fact]
        public void Hidden_windows_unload_after_the_unload_delay()
        {
            // Sets a two-second unload delay. C01's controller must still exist right after
            // leaving it, and be gone within 90 frames.
            StartUI(c => c.UnLoadDelay = 2f);
            var welcome = Windows.CurrentWindow;
            Windows.NavigateTo(C02);
            Frames();
            Assert.NotNull(welcome.ViewController);

            Assert.True(Host.RunUntil(() => welcome.ViewController == null, 90));
        }

        [Fact]
        public void Popups_respect_allowed_and_forbidden_windows()
        {
            StartUI();
            Windows.NavigateTo(C02);
            Frames();
            // B07 is forbidden over C02 and B04 is allowed only over C06, so neither opens and no
            // popup is current.
            Windows.NavigateTo(WindowId.B07_Configuration);
            Frames();
            Windows.NavigateTo(WindowId.B04_ActionPhasePause);
            Frames();
            Assert.Null(Windows.CurrentPopup);

            Windows.NavigateTo(Dialog);
            Frames();
            Assert.Equal(Dialog, Windows.CurrentPopup.WindowId);
            // With a popup open, Back closes the popup and stays on C02.
            Windows.Back();
            Frames();
            Assert.Null(Windows.CurrentPopup);
            Assert.Equal(C02, Windows.CurrentWindow.WindowId);
        }

        [Fact]
        public void J10_Loading_overlay_shows_until_the_last_hide()
        {
            StartUI();
            // Shows are counted, so after two shows the first hide leaves the overlay up and only
            // the second one removes it.
            Windows.ShowLoading();
            Windows.ShowLoading();
            Frames();
            Windows.HideLoading();
            Frames();
            Assert.True(Windows.IsLoadingWindowShown);

            Windows.HideLoading();
            Frames();
            Assert.False(Windows.IsLoadingWindowShown);
            Assert.False(Windows.LoadingWindow.ViewController.gameObject.activeSelf);
        }

        [Fact]
        public void J11_Texts_translate_and_switch_language()
        {
            StartUI();
            Assert.Equal("Tap to continue", Title());

            m_ui.TranslationMgr.LoadLocale(SystemLanguage.Spanish);
            Assert.Equal("Toca para continuar", Title());
            // A count of 1 picks the singular form and 5 picks the plural, using the Spanish
            // catalog loaded above.
            Assert.Equal("Consigue 1 plano", m_ui.TranslationMgr.GetPluralString("STR_GACHA_OBTAIN_BLUEPRINT", "STR_GACHA_OBTAIN_BLUEPRINTS", 1, 1));
            Assert.Equal("Consigue 5 planos", m_ui.TranslationMgr.GetPluralString("STR_GACHA_OBTAIN_BLUEPRINT", "STR_GACHA_OBTAIN_BLUEPRINTS", 5, 5));

            // a language without a catalog falls back to the default one
            m_ui.TranslationMgr.LoadLocale(SystemLanguage.Japanese);
            Assert.Equal("Tap to continue", Title());
        }

        [Theory]
        [InlineData("nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<10 || n%100>=20) ? 1 : 2);")]
        [InlineData("nplurals=6; plural=(n==0 ? 0 : n==1 ? 1 : n==2 ? 2 : n%100>=3 && n%100<=10 ? 3 : n%100>=11 ? 4 : 5);")]
        [InlineData("nplurals=2; plural=!(n == 1 || n > 1 - 1 * 2 / 2 && n != 0) || n <= 0 - 3;")]
        public void Compiled_plural_rules_match_the_formula(string _header)
        {
            // Both generators parse the same header. Evaluating n from -5 to 299 covers negatives
            // and the mod-100 ranges. For the third header, 1 - 1 * 2 / 2 is 0 in integer
            // arithmetic, so n=1 gives 0 and n=0 gives 1.
            var compiled = new CompiledPluralRuleGenerator(_header).CreateRule(null);
            var reference = new NGettext.Plural.AstPluralRuleGenerator(_header).CreateRule(null);
            Assert.Equal(reference.NumPlurals, compiled.NumPlurals);
            for (long n = -5; n < 300; ++n)
                Assert.Equal(reference.Evaluate(n), compiled.Evaluate(n));
        }

        [Fact]
        public void J12_A_locked_input_context_blocks_taps_until_unlocked()
        {
            StartUI();
            // While the Purchasing context is locked, the tap reaches the button but navigation
            // does not happen, and C01 stays current.
            m_ui.InputManager.AddLockContext(InputManagerLockContext.Purchasing);
            Tap("Next");
            Assert.Equal(C01, Windows.CurrentWindow.WindowId);

            m_ui.InputManager.RemoveLockContext(InputManagerLockContext.Purchasing);
            Tap("Next");
            Assert.Equal(C02, Windows.CurrentWindow.WindowId);
        }

        [Fact]
        public void Actions_are_refused_with_several_touches_or_a_popup_open()
        {
            StartUI();
            var window = (TestWindow)Windows.CurrentWindow.ViewController;
            // Two touches make the first tap count for nothing. Removing one touch lets the second
            // tap count, so Actions is 1.
            Input.Touches.AddRange(new[] { new Touch(), new Touch() });
            Tap("Action");
            Input.Touches.RemoveAt(0);
            Tap("Action");
            Assert.Equal(1, window.Actions);

            Windows.NavigateTo(Dialog);
            Frames();
            // While a popup is open, the Action tap is refused even though the button below it is
            // still active.
            Tap("Action");
            Assert.Equal(1, window.Actions);
        }

        [Fact]
        public void A_clearing_window_resets_the_history_and_back_follows_the_levels()
        {
            // Index 2 is C03, so reaching C03 wipes the history to C03 alone. Back then goes to
            // C02 by level, and the history becomes just C02.
            StartUI(c => c.WindowsData[2].ClearHistory = true);
            Windows.NavigateTo(C02);
            Frames();
            Windows.NavigateTo(C03);
            Frames();
            Assert.Equal(new[] { C03 }, Windows.WindowHistory);

            Windows.Back();
            Frames();
            Assert.Equal(new[] { C02 }, Windows.WindowHistory);
        }

        [Fact]
        public void Back_past_a_revisited_window_trims_the_history()
        {
            StartUI();
            // C02 is visited twice. Back from the second C02 returns to C01 and drops every entry
            // above it.
            foreach (var id in new[] { C02, C03, C02 })
            {
                Windows.NavigateTo(id);
                Frames();
            }
            Assert.Equal(new[] { C02, C03, C02, C01 }, Windows.WindowHistory);

            Windows.Back();
            Frames();
            Assert.Equal(C01, Windows.CurrentWindow.WindowId);
            Assert.Equal(new[] { C01 }, Windows.WindowHistory);
        }

        private TestList CreateList(int _preCreate)
        {
            // The object starts inactive so the list's fields are set before its enable logic
            // runs. Calling SetActive(true) then starts it with those values.
            var go = new GameObject("List", typeof(RectTransform));
            go.SetActive(false);
            var list = go.AddComponent<TestList>();
            list.ItemsParentPanel = (RectTransform)go.transform;
            list.ProxyUI_Prefab = Resources.Load<GameObject>("UITest/Item");
            list.NoItemsText = new GameObject("NoItems");
            list.PreCreateCount = _preCreate;
            go.SetActive(true);
            Frames();
            return list;
        }

        [Fact]
        public void J13_A_proxy_list_fills_from_its_cache_list()
        {
            StartUI();
            TestList.Source = new[] { "alpha", "beta", "alpha", "gamma" };
            var list = CreateList(0);

            Assert.Equal(new[] { "alpha", "beta", "gamma" }, list.Items.Select(i => i.Item));
            Assert.False(list.NoItemsText.activeSelf);
        }

        [Fact]
        public void A_refreshed_proxy_list_shows_its_new_items_alone()
        {
            StartUI();
            TestList.Source = new[] { "alpha", "beta", "gamma" };
            // Three items are made in advance. Inactive pooled items are ignored, so each pass
            // must show exactly the new source, whether it has 1, 0 or 3 items. NoItemsText shows
            // only for the empty one.
            var list = CreateList(3);
            foreach (var source in new[] { new[] { "alpha" }, new string[0], new[] { "delta", "epsilon", "zeta" } })
            {
                TestList.Source = source;
                list.Refresh();
                Assert.Equal(source, list.Items.Where(i => i.gameObject.activeSelf).Select(i => i.Item));
                Assert.Equal(source.Length == 0, list.NoItemsText.activeSelf);
            }
        }

        [Fact]
        public void An_auto_scrolled_list_turns_back_at_both_ends()
        {
            // Runs without StartUI. The content starts at x 0.05, and over 30 steps of 0.02 s its
            // x must reach near 0 and near 0.05, which shows it turns at both ends.
            var go = new GameObject("Scroll", typeof(RectTransform));
            var scroll = go.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
            scroll.content.position = new Vector3(0.05f, 0f, 0f);
            go.AddComponent<GameLibrary.Core.UI.Windows.Utils.AutoScrollList>();
            var seen = new List<float>();
            for (int i = 0; i < 30; ++i)
            {
                Host.Step(0.02f);
                seen.Add(scroll.content.position.x);
            }
            Assert.InRange(seen.Min(), -0.011f, 0.001f);
            Assert.InRange(seen.Max(), 0.049f, 0.061f);
        }
    }
}
