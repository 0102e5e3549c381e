/*
 * Checks parts of the library that need no back end: reading and writing the stored settings file
 * that Init uses, URL resolving and connection-string parsing. The tests share static state, the
 * settings file in the program directory and the current session, which is why the assembly turns
 * off parallel test runs. Each settings test writes or deletes that file first and then calls
 * Init(null), so its result depends only on what the test put there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using com.galnotia.sw.client.proxy.standard.data;
using com.galnotia.sw.core.system.io;
using com.galnotia.sw.model.client.system;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.galnotia.sw.client.proxy.standard.tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Name of the settings file without ".json"; with an empty folder Entity places it in
        /// AppContext.BaseDirectory.
        /// </summary>
        private const string SettingsName = "com.galnotia.sw.client.proxy.standard";

        [Fact]
        public void Init_WithoutStoredSettings_WritesAndReadsDefaultsWithoutSession()
        {
            // With no stored file, Init is asserted to write the defaults, a first connection to
            // the default host and an unauthenticated session.
            File.Delete(Path.Combine(AppContext.BaseDirectory, SettingsName + ".json"));

            Assert.True(system.CacheGlobal.Init(null));

            Assert.NotNull(Entity.Read<CacheGlobal>(SettingsName, ""));
            Assert.Equal("203.0.113.10", system.CacheGlobal.Get().ClientConnections[0].Hostname);
            Assert.False(system.CacheGlobal.Get().Session.IsAuthenticated);
        }


        [Fact]
        public void Init_ReadsStoredConnectionAndSession()
        {
            Guid SessionId = Guid.NewGuid();
            Entity.Write(new CacheGlobal()
            {
                ClientConnections = new List<ClientConnection>() { new ClientConnection() { Hostname = "127.0.0.1", Port = 5080 } },
                Session = new Session() { Id = SessionId, IsAuthenticated = true }
            }, SettingsName, "");

            Assert.True(system.CacheGlobal.Init(null));

            CacheGlobal Stored = system.CacheGlobal.Get();
            Assert.Equal("127.0.0.1", Stored.ClientConnections[0].Hostname);
            Assert.Equal(5080, Stored.ClientConnections[0].Port);
            Assert.Equal(SessionId, Stored.Session.Id);
        }


        [Fact]
        public async Task ResolveAppUrl_TrimsSlashesAndAnswersEmptyForNoInput()
        {
            // Surrounding spaces and slashes at both ends are removed and the backslash becomes a
            // single leading slash, so " \sw/x/ " turns into "/sw/x"; empty input gives "".
            Assert.Equal("/sw/x", await Server.ResolveAppUrlAsync(" \\sw/x/ "));
            Assert.Equal("", await Server.ResolveAppUrlAsync(""));
        }


        [Fact]
        public void ConnectionStringParser_AnswersValueOrEmpty()
        {
            // Keys are looked up in semicolon-separated Key=Value pairs: "Database" gives "sw",
            // and a key that is absent gives "" rather than null.
            Assert.Equal("sw", ConnectionStringParser.GetValue("Server=localhost;Database=sw;Trusted=yes", "Database"));
            Assert.Equal("", ConnectionStringParser.GetValue("Server=localhost;Database=sw", "Port"));
        }

    }

}
