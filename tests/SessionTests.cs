/*
 * Tests the static Server calls, ping, login, logout, password change, mandates and SetSession,
 * each against a fresh back end or a port where nothing listens. Server.Session is the shared
 * state they read: login fills it and logout or a failed call leaves it unauthenticated.
 * UseConnections swaps the connection list between steps, which lets one test move from a live
 * back end to a dead port.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.galnotia.sw.model.client.system;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace com.galnotia.sw.client.proxy.standard.tests
{
    // Server's session calls, through the Session proxy, against the stand-in sw back end
    public class SessionTests
    {
        [Fact]
        public async Task Ping_AnswersTrueFromBackEndAndFalseFromClosedPort()
        {
            await using WebApplication App = await BackEndHost.StartAsync();
            Assert.True(await Server.PingAsync());

            // ClosedPort takes a free loopback port and releases it again, so nothing listens
            // there and the ping is asserted false.
            BackEndHost.UseConnections(BackEndHost.ClosedPort());
            Assert.False(await Server.PingAsync());
        }


        [Fact]
        public async Task Login_FailsOverFromClosedPortToNextConnection()
        {
            await using WebApplication App = await BackEndHost.StartAsync();
            // The dead port comes first in the list, so a successful login shows that the library
            // moves on to the next connection.
            BackEndHost.UseConnections(BackEndHost.ClosedPort(), BackEndHost.PortOf(App));

            Assert.True(await BackEndHost.LoginAsync());
        }


        [Fact]
        public async Task Login_RefusesWrongPasswordAndStoresNewSession()
        {
            await using WebApplication App = await BackEndHost.StartAsync();

            // The back end compares user name and password with its configured user and answers
            // 401, after which the session must stay unauthenticated.
            Assert.False(await BackEndHost.LoginAsync("wrong"));
            Assert.False(Server.Session.IsAuthenticated);

            Assert.True(await BackEndHost.LoginAsync());
            Assert.NotEqual(Guid.Empty, Server.Session.Id);
            Assert.True(Server.Session.IsAuthenticated);
        }


        [Fact]
        public async Task Logout_EndsSessionOnce()
        {
            await using WebApplication App = await BackEndHost.StartAsync();
            await BackEndHost.LoginAsync();

            Assert.True(await Server.LogoutAsync());
            Assert.False(Server.Session.IsAuthenticated);
            // The first logout removed the session id on the back end, so a second request with it
            // is refused with 401 and gives false.
            Assert.False(await Server.LogoutAsync());
        }


        [Fact]
        public async Task ChangePassword_NeedsCurrentPasswordAndNewOneLogsIn()
        {
            await using WebApplication App = await BackEndHost.StartAsync();
            await BackEndHost.LoginAsync();

            // The back end accepts a change only when the current password matches and the new one
            // is not empty; it then replaces the password in memory for the life of that back end,
            // so "demo" no longer logs in and "next" does.
            Assert.False(await new Server().ChangePasswordAsync("wrong", "next"));
            Assert.True(await new Server().ChangePasswordAsync("demo", "next"));

            Assert.False(await BackEndHost.LoginAsync());
            Assert.True(await BackEndHost.LoginAsync("next"));
        }


        [Fact]
        public async Task Mandates_AreListedAndOnlyListedOnesRegister()
        {
            await using WebApplication App = await BackEndHost.StartAsync();
            await BackEndHost.LoginAsync();

            List<Mandate> Mandates = await new Server().GetMandateAsync();
            // The names and their order come from the Mandates section of the back end's
            // configuration.
            Assert.Equal(new[] { "Galnotia", "Morpheus" }, Mandates.ConvertAll(Mandate => Mandate.Name));

            // An id the back end does not list is answered with 404, so the call gives false and
            // the session is not marked registered.
            Assert.False(await new Server().RegisterMandateAsync(Guid.NewGuid()));
            Assert.False(Server.Session.IsRegistered);
            Assert.True(await new Server().RegisterMandateAsync(Mandates[0].Id));
            Assert.True(Server.Session.IsRegistered);
        }


        [Fact]
        public async Task SetSession_ReplacesOnlyWithAnId()
        {
            // Only a dead port is configured, so SetSession is tested without any back end
            // running.
            BackEndHost.UseConnections(BackEndHost.ClosedPort());
            Session Session = new Session() { Id = Guid.NewGuid(), IsAuthenticated = true };

            await Server.SetSession(Session);
            await Server.SetSession(new Session() { Id = Guid.Empty });

            // Assert.Same checks reference identity: the session with Guid.Empty must not have
            // replaced the one set before.
            Assert.Same(Session, Server.Session);
        }

    }

}
