/*
 * Drives the shipped app's login addon through creating a user, logging out, repeating the
 * creation, two failing logins and a successful login. It checks that the LoginAddonProxy placed
 * in the scene reports each successful step as one login or logout string. The proxy's listeners
 * are attached before the app becomes ready.
 */
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Addons.Tools;
using SignIn;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.Online
{
    public class LoginTests : PlayerTest
    {
        [Fact]
        public void CreateUserLoginAndLogoutRaiseTheirEventsThroughTheProxy()
        {
            var app = StartShippedApp();
            var proxy = new GameObject("Login").AddComponent<LoginAddonProxy>();
            var events = new List<string>();
            proxy.OnLoginEvent.AddListener(_data => events.Add("login " + _data.UserId + " on " + _data.PlatformName));
            proxy.OnLogoutEvent.AddListener(_data => events.Add("logout " + _data.UserId));
            RunUntilReady(app);
            Host.Step(0.01f);
            var login = app.GetAddons<ILoginAddon>().Single();

            Assert.True(login.RequestCreateUserAndLogin(new SignInEventData { UserName = "ann", Password = "pw" }));
            Assert.True(login.IsLogged);
            Assert.True(login.RequestLogout(login.BuildLogoutEventData()));
            // The name "ann" is taken now, so creating it again fails even with a new password,
            // and logging in with that password fails too.
            Assert.False(login.RequestCreateUserAndLogin(new SignInEventData { UserName = "ann", Password = "other" }));
            Assert.False(login.RequestLogin(new SignInEventData { UserName = "ann", Password = "other" }));
            // Logging in with the data the addon builds itself is expected to fail after the
            // logout.
            Assert.False(login.RequestLogin(login.BuildLoginEventData()));
            Assert.True(login.RequestLogin(new SignInEventData { UserName = "ann", Password = "pw" }));

            // Only the three successful requests leave an entry: create-and-login, logout, and
            // login with the right password. Each login entry carries the platform name SignIn.
            Assert.Equal(new[] { "login ann on SignIn", "logout ann", "login ann on SignIn" }, events);
        }
    }
}
