/*
 * Exercises the iOS ReplayKit and force-touch components and the save-game menu in the test
 * player. Binding is reset in the constructor, so each test starts with no recording and no error.
 * The ReplayKit tests drive the controllers and check Binding's flags, together with the Animator
 * state reached after a step. The force-touch test feeds one touch and reads the demo's text. The
 * menu test runs twice, so the second run finds a game to load left by the first.
 */
using Extreme2017.Testing.SaveGame.UI;
using GameLibrary.Platform.iOS.ForceTouch;
using GameLibrary.Platform.iOS.ReplayKit;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Platform
{
    public class PlatformTests : PlayerTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every test.
        /// </summary>
        public PlatformTests()
        {
            Binding.Reset();
        }

        /// <summary>
        /// Loads the controller from the Platform resources folder by name; the tests compare the
        /// returned animator's CurrentState.
        /// </summary>
        private static Animator AnimatorOf(GameObject _go, string _controller)
        {
            var animator = _go.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Platform/" + _controller);
            return animator;
        }

        [Fact]
        public void TheReplayKitButtonRecordsStopsSharesAndHidesTheShareWhenDiscarded()
        {
            var go = new GameObject("Record");
            var animator = AnimatorOf(go, "ReplayKitButton");
            var controller = go.AddComponent<FullController>();
            var share = new GameObject("Share").AddComponent<ShareOnlyController>();
            var shareButton = new GameObject("Button");
            shareButton.transform.SetParent(share.transform);

            // The first toggle starts recording; the share button under the Share object stays
            // hidden while recording.
            controller.ToggleRecording();
            Host.Step(0.1f);
            Assert.True(Binding.IsRecording);
            Assert.Equal("ShowRecording", animator.CurrentState);
            Assert.False(shareButton.activeInHierarchy);

            // The second toggle stops the recording and moves the animator to ShareIsShown. A
            // third toggle straight after does not start a new recording.
            controller.ToggleRecording();
            Host.Step(0.1f);
            Assert.False(Binding.IsRecording);
            Assert.Equal("ShareIsShown", animator.CurrentState);
            controller.ToggleRecording();
            Assert.False(Binding.IsRecording);

            // One more step shows the share button, and sharing leaves LastError empty.
            Host.Step(0.1f);
            Assert.True(shareButton.activeInHierarchy);
            share.ShareVideo();
            Assert.Equal(string.Empty, Binding.LastError);

            // Discarding the recording hides the share again, both in the animator state and in
            // the button's active flag.
            Binding.Discard();
            Host.Step(0.1f);
            Assert.Equal("ShareIsHide", animator.CurrentState);
            Assert.False(shareButton.activeInHierarchy);
        }

        [Fact]
        public void TheReplayDemoRecordsStopsPreviewsAndDiscardsByItsButtons()
        {
            new GameObject("Demo").AddComponent<ReplayDemo>();

            // GUI.Click presses the demo's buttons by their labels. Preview and Discard are
            // clicked in the same frame, before a single step.
            GUI.Click("Start Recording");
            Host.Step(0.1f);
            Assert.True(Binding.IsRecording);
            GUI.Click("Stop Recording");
            Host.Step(0.1f);
            Assert.True(Binding.HaveRecordingAvailable);
            GUI.Click("Preview");
            GUI.Click("Discard");
            Host.Step(0.1f);
            Assert.False(Binding.HaveRecordingAvailable);
            Assert.Equal(string.Empty, Binding.LastError);
        }

        [Fact]
        public void ThePressureOfATouchIsShownAndThePeekWindowShowsAndHides()
        {
            var go = new GameObject("Force Touch");
            var forceTouch = go.AddComponent<ForceTouch>();
            var demo = go.AddComponent<ForceTouchDemo>();
            demo.InfoText = new GameObject("Info").AddComponent<Text>();
            var window = new GameObject("Peek");
            var animator = AnimatorOf(window, "PeekWindow");
            demo.PeekWindow = window.AddComponent<Window>();
            forceTouch.OnPressureChanged.AddListener(demo.UpdateValue);

            // A pressure of 3 out of a possible 6 is 50%. Two steps pass before the text is read,
            // and it must start with " 50% stable".
            Input.Touches.Add(new Touch { pressure = 3f, maximumPossiblePressure = 6f, phase = TouchPhase.Stationary });
            Host.Step(0.1f);
            Host.Step(0.1f);
            Assert.StartsWith(" 50% stable", demo.InfoText.text);

            // Showing and closing the peek window switch its animator state at once, with no step
            // in between.
            demo.ShowWindow();
            Assert.Equal("ShowLoopPanel", animator.CurrentState);
            demo.PeekWindow.CloseClick();
            Assert.Equal("HideLoopPanel", animator.CurrentState);
        }

        [Fact]
        public void TheSaveGameMenuCreatesAGameAndThenLoadsIt()
        {
            // Run 0 starts with no save, so Load is disabled and Create is clicked. Run 1 comes
            // after Restart and expects Load enabled, so Load is clicked.
            for (int run = 0; run < 2; ++run)
            {
                var menu = new GameObject("Menu").AddComponent<MenuLogic>();
                menu.CreateButton = new GameObject("Create").AddComponent<Button>();
                menu.LoadButton = new GameObject("Load").AddComponent<Button>();
                menu.NextWindow = new GameObject("Next").AddComponent<RectTransform>();
                menu.NextWindow.gameObject.SetActive(false);
                // Turning the menu off and on again runs its enable handling after its fields are
                // set; Load must be disabled at that point.
                menu.enabled = false;
                menu.enabled = true;
                Assert.False(menu.LoadButton.interactable);

                var app = StartSavingApp("JsonStream");
                // The ready handler is called by hand, and the app's new-game and loaded events
                // are wired to the same menu handler. After it runs, the test expects NextWindow
                // active and the menu hidden.
                menu.OnAppReadyEventHandler();
                app.OnGameNewEvent.AddListener(menu.OnLoadOrNewEvent);
                app.OnGameLoadedEvent.AddListener(_success => menu.OnLoadOrNewEvent());

                Assert.Equal(run == 1, menu.LoadButton.interactable);
                if (run == 0)
                    menu.CreateClick();
                else
                    menu.LoadClick();
                // Allows up to 10 frames for the new or loaded game to show the next window.
                Host.RunUntil(() => menu.NextWindow.gameObject.activeSelf, 10);

                Assert.True(menu.NextWindow.gameObject.activeSelf);
                Assert.False(menu.gameObject.activeSelf);
                // Restart runs between the two passes; the second pass still expects a game to
                // load.
                Restart();
            }
        }
    }
}
