/*
 * Drives whole app runs through save and load, using the PlayerTest helpers to start an app with a
 * named serializer, restart it and load the saved game. Each test changes state, saves, restarts
 * and checks what comes back: the wallet of a new game, the app config and an add-on's own data,
 * the two copies the Dual serializer keeps, a stored value edited on disk, the user list, and a
 * chain of links wrapped around the saved file. Saved files are read and edited directly under
 * Unity's persistent data path, so a test can age a copy or alter a value between runs.
 */
using System;
using System.IO;
using System.Linq;
using GameLibrary.Core.Data.Serialization.Interfaces;
using GameLibrary.Core.Utils;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.SaveGame
{
    public class SaveGameTests : PlayerTest
    {
        /// <summary>
        /// Reads the current user's Soft balance as the text the wallet displays.
        /// </summary>
        private static string Soft(GameLibrary.Core.App.GameApp _app)
        {
            return _app.UserMgr.GetCurrentUser.Wallet.GetDisplayQuantityOfCurrency("Soft");
        }

        private static string UsersFile(string _name)
        {
            return Path.Combine(Application.persistentDataPath, _name);
        }

        [Theory]
        [InlineData("JsonStream")]
        [InlineData("BinaryStream")]
        [InlineData("Dual")]
        public void ANewGameIsSavedAndARestartLoadsItBack(string _serializer)
        {
            var app = StartSavingApp(_serializer);
            // A fresh start has no saved game to load.
            Assert.False(app.CanLoadGame);
            bool newGame = false;
            app.OnGameNewEvent.AddListener(() => newGame = true);

            app.RequestNewGame();

            Assert.True(newGame);
            // A new game starts with 50 Hard and 1000 Soft.
            Assert.Equal("50", app.UserMgr.GetCurrentUser.Wallet.GetDisplayQuantityOfCurrency("Hard"));
            Assert.Equal("1000", Soft(app));
            app.UserMgr.GetCurrentUser.Wallet.SpendOfCurrency("Soft", 300);
            app.RequestSaveGame();

            Restart();
            app = StartSavingApp(_serializer);
            Assert.True(app.CanLoadGame);
            LoadGame(app);

            // 1000 Soft minus the 300 spent before saving.
            Assert.Equal("700", Soft(app));
            Assert.Equal("50", app.UserMgr.GetCurrentUser.Wallet.GetDisplayQuantityOfCurrency("Hard"));
        }

        [Fact]
        public void TheAppDataAndEachAddonsPartAreSavedAndReadBack()
        {
            var app = StartSavingApp("JsonStream");
            // The app's data is the game's config type, with MusicVolume starting at 0.6.
            var config = (DRATAVIO.ECDS2017.Config.ECDS2017AppConfig)app.AppData;
            Assert.Equal(0.6f, config.MusicVolume);
            config.MusicVolume = 0.25f;
            // The JsonStream backend add-on keeps its own data, which RequestSaveAppData saves
            // with the app config.
            var json = (GameLibrary.Core.Addons.SerializerBackendAddon)app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>("JsonStream");
            json.SerializerAddonData.InstallId = "install-1";
            app.RequestSaveAppData();

            Restart();
            app = StartSavingApp("JsonStream");

            Assert.Equal(0.25f, ((DRATAVIO.ECDS2017.Config.ECDS2017AppConfig)app.AppData).MusicVolume);
            json = (GameLibrary.Core.Addons.SerializerBackendAddon)app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>("JsonStream");
            Assert.Equal("install-1", json.SerializerAddonData.InstallId);
        }

        [Fact]
        public void DualOffersAConflictWhenItsCopiesDifferAndLoadsTheChosenOne()
        {
            // The Dual new game writes both copies holding 1000 Soft.
            var app = StartSavingApp("Dual");
            app.RequestNewGame();

            // copy A alone is written again, later and with other values
            app.SerializerName = "JsonStream";
            app.UserMgr.GetCurrentUser.Wallet.SpendOfCurrency("Soft", 100);
            app.RequestSaveGame();
            // Setting the file's write time an hour ahead makes copy A's LastUpdated the later
            // one, as checked below.
            File.SetLastWriteTimeUtc(UsersFile("Users.json"), DateTime.UtcNow.AddHours(1));

            // B is chosen first; the second pass then shows A still offered, so loading B leaves
            // the copies different.
            foreach (var choice in new[] { "B", "A" })
            {
                Restart();
                app = StartSavingApp("Dual");
                IConflict offered = null;
                app.OnGameConflictEvent.AddListener(_conflict => offered = _conflict);
                app.RequestLoadGame();
                // The conflict arrives asynchronously; RunUntil steps the host up to 10 times
                // until a conflict has been offered.
                Assert.True(Host.RunUntil(() => offered != null, 10));
                Assert.Equal("JsonStream", offered.ConflictDataA.SerializerName);
                Assert.True(offered.ConflictDataA.LastUpdated > offered.ConflictDataB.LastUpdated);

                if (choice == "A")
                    offered.ChooseA();
                else
                    offered.ChooseB();
                // Choosing a copy loads it, and the user manager exists once the load has
                // finished.
                Assert.True(Host.RunUntil(() => app.UserMgr != null, 10));

                // Copy A holds 1000 minus the 100 spent, 900; copy B keeps the untouched 1000.
                Assert.Equal(choice == "A" ? "900" : "1000", Soft(app));
            }
        }

        [Fact]
        public void AStoredValueAlteredOnDiskIsReportedAndStillReturned()
        {
            var app = StartSavingApp("JsonStream");
            app.RequestNewGame();
            var path = UsersFile("Users.json");
            var text = File.ReadAllText(path);
            // This check makes sure the replace below finds the exact entry; otherwise the file
            // would be written back unchanged.
            Assert.Contains("\"m_storedValue\": 1000,", text);
            File.WriteAllText(path, text.Replace("\"m_storedValue\": 1000,", "\"m_storedValue\": 999999,"));

            Restart();
            app = StartSavingApp("JsonStream");
            LoadGame(app);
            RecordingAddonConfig.Journal.Clear();

            // Soft still shows 1000, not the 999999 written to disk.
            Assert.Equal("1000", Soft(app));
            Assert.Contains("manager hacked", RecordingAddonConfig.Journal);
        }

        [Fact]
        public void UsersAreAddedSelectedListedAndDeleted()
        {
            var app = StartSavingApp("JsonStream");
            app.RequestNewGame();
            var users = app.UserMgr;
            // A new game holds exactly one user.
            var first = users.GetUserIds().Single();
            users.GetCurrentUser.Wallet.SpendOfCurrency("Soft", 1);

            // AddNewUser(true) makes the added user current, and it starts with 1000 Soft while
            // the first keeps 999.
            users.AddNewUser(true);
            var second = users.GetUserIds().Single(_id => !_id.Equals(first));
            Assert.Same(users.GetUser(second), users.GetCurrentUser);
            Assert.Equal("1000", Soft(app));

            // SetCurrentUser returns the user it selects.
            Assert.Same(users.GetUser(first), users.SetCurrentUser(first));
            Assert.Equal("999", Soft(app));

            users.SetCurrentUser(second);
            // Deleting the current user moves the current selection to the one left.
            users.DelUser(second, true);
            Assert.Equal(new[] { first }, users.GetUserIds());
            Assert.Same(users.GetUser(first), users.GetCurrentUser);

            Restart();
            app = StartSavingApp("JsonStream");
            LoadGame(app);
            // Both the deletion and the 999 balance survive a restart.
            Assert.Equal(new[] { first }, app.UserMgr.GetUserIds());
            Assert.Equal("999", Soft(app));
        }

        [Fact]
        public void AChainOfLinksIsAppliedOnSaveAndUndoneOnLoad()
        {
            var config = Resources.Load<GameLibrary.Serializers.FileSystem.Addons.Config.JsonStreamSerializerBackendAddonConfig>("Addons/JsonStream");
            // The config asset is changed before the app starts, so the JsonStream backend saves
            // through these three links.
            config.ChainData = new[]
            {
                "GameLibrary.Serializers.Data.Chain.GZipSerializationLink",
                "GameLibrary.Serializers.Data.Chain.TripleDESSerializationLink",
                "GameLibrary.Serializers.Data.Chain.Base64SerializationLink"
            };
            var app = StartSavingApp("JsonStream");
            app.RequestNewGame();
            var saved = File.ReadAllText(UsersFile("Users.JsonStream"));
            // After the links, the saved file no longer shows the plain key Soft.
            Assert.DoesNotContain("Soft", saved);

            Restart();
            // The chain is set again on the asset loaded after Restart so the load applies the
            // same links.
            Resources.Load<GameLibrary.Serializers.FileSystem.Addons.Config.JsonStreamSerializerBackendAddonConfig>("Addons/JsonStream").ChainData = config.ChainData;
            app = StartSavingApp("JsonStream");
            LoadGame(app);
            // Undoing the chain on load gives back the new game's 1000 Soft.
            Assert.Equal("1000", Soft(app));
        }
    }
}
