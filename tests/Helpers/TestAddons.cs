/*
 * Addons and a game manager for the app tests. RecordingAddonConfig builds a backend addon whose
 * token, ring and init delay are set per test. That addon, like RecordingGameManager, appends each
 * lifecycle step to the shared Journal the tests compare. FrontAddon shares the Recording token to
 * test lookup by kind, and WalletUser gives saved users a wallet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Logic;
using UnityEngine;

namespace Tests.Helpers
{
    /// <summary>
    /// A backend addon for the app tests: its config sets its ring and how long it takes to initialize,
    /// and each step it takes is written to Journal
    /// </summary>
    public sealed class RecordingAddonConfig : BackendAddonConfig
    {
        /// <summary>
        /// Static and shared by all addons and the manager; PlayerTest clears it before each test.
        /// </summary>
        public static readonly List<string> Journal = new List<string>();

        public string Token = "Recording";
        public int RingNumber;
        public float InitSeconds;

        /// <summary>
        /// The token serves as AddonName, the key the tests pass to GetAddon.
        /// </summary>
        public override string AddonName => Token;
        public override int Ring => RingNumber;
        public override Type GetAddonType => typeof(RecordingAddon);
        public override Addon CreateAddon() => new RecordingAddon(this);

        public static RecordingAddonConfig Create(string _token, int _ring, float _initSeconds = 0f)
        {
            var config = ScriptableObject.CreateInstance<RecordingAddonConfig>();
            config.Token = _token;
            config.RingNumber = _ring;
            config.InitSeconds = _initSeconds;
            return config;
        }
    }

    public sealed class RecordingAddon : BackendAddon
    {
        public RecordingAddon(RecordingAddonConfig _config) : base(_config) { }

        private RecordingAddonConfig Config => (RecordingAddonConfig)AddonConfig;

        public override AddonData CreateAddonData() => new AddonData();

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            RecordingAddonConfig.Journal.Add("init " + Config.Token);
            // With no delay the coroutine finishes without yielding. Otherwise it waits
            // InitSeconds of player time, which holds back the later rings.
            if (Config.InitSeconds > 0f)
                yield return new WaitForSeconds(Config.InitSeconds);
            // IsInitialized is set before the ready entry, so a journal line "ready X" means X
            // already counts as initialized.
            IsInitialized = true;
            RecordingAddonConfig.Journal.Add("ready " + Config.Token);
        }

        protected override void DeinitializedImpl()
        {
            RecordingAddonConfig.Journal.Add("deinit " + Config.Token);
        }
    }

    /// <summary>
    /// An addon of another kind under the same token as a backend addon
    /// </summary>
    public sealed class FrontAddonConfig : AddonConfig
    {
        /// <summary>
        /// Same name as the default Recording token but in ring 1, so it initializes after a ring 0
        /// backend under that token.
        /// </summary>
        public override string AddonName => "Recording";
        public override int Ring => 1;
        public override Type GetAddonType => typeof(FrontAddon);
        public override Addon CreateAddon() => new FrontAddon(this);
    }

    public sealed class FrontAddon : Addon
    {
        public FrontAddon(FrontAddonConfig _config) : base(_config) { }

        public GameLibrary.Core.Addons.Interfaces.IBackendAddon Backend;

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            // The app tests expect this to be the very RecordingAddon registered under the same
            // token.
            Backend = GetBackEndAddon();
            IsInitialized = true;
            yield break;
        }

        protected override void DeinitializedImpl() { }
    }

    public sealed class RecordingGameManager : GameManager
    {
        /// <summary>
        /// The manager hooks only write to the journal, so tests see when the app calls them
        /// relative to the addons.
        /// </summary>
        public override void Initialize(GameApp _theApp) => RecordingAddonConfig.Journal.Add("manager initialize");
        public override void Terminate(GameApp _theApp) => RecordingAddonConfig.Journal.Add("manager terminate");
        internal override void OnHacked() => RecordingAddonConfig.Journal.Add("manager hacked");
    }

    /// <summary>
    /// A user with the game's wallet, as the game's own user class makes it
    /// </summary>
    [GameLibrary.Core.Data.Attributes.DataClass("Wallet User")]
    public sealed class WalletUser : GameLibrary.Core.SaveGame.Data.UserData
    {
        protected override void DefaultPostInitWithPropertiesCustom()
        {
            base.DefaultPostInitWithPropertiesCustom();
            // A wallet is made only when the user has none, so any wallet already set is kept.
            if (Wallet == null)
                Wallet = new DRATAVIO.ECDS2017.SaveGame.Data.ECDS2017Wallet();
        }
    }
}
