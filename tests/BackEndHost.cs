using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using com.galnotia.sw.model.client.system;
using Microsoft.AspNetCore.Builder;

namespace com.galnotia.sw.client.proxy.standard.tests
{
    // Starts the stand-in sw back end (stubs/BackEnd) on a free loopback port and points the library at it
    public static class BackEndHost
    {
        public static async Task<WebApplication> StartAsync(params string[] Args)
        {
            // Port 0 lets the OS pick a free port. The extra arguments come after it so callers
            // can add back-end settings.
            WebApplication App = BackEnd.App.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(Args).ToArray());
            await App.StartAsync();
            // The bound port is only known once the app has started, so the connections are set
            // after StartAsync.
            UseConnections(PortOf(App));
            return App;
        }


        public static int PortOf(WebApplication App)
        {
            return new Uri(App.Urls.First()).Port;
        }


        // Server's static constructor reads the stored settings first, so it runs before these connections replace them
        public static void UseConnections(params int[] Ports)
        {
            RuntimeHelpers.RunClassConstructor(typeof(Server).TypeHandle);
            system.CacheGlobal.Init(Ports.Select(Port => new ClientConnection() { Hostname = "127.0.0.1", Port = Port }).ToList());
        }


        public static int ClosedPort()
        {
            // Binding to port 0 and stopping at once gives a port nothing listens on, so
            // connecting there is refused.
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }


        public static async Task<bool> LoginAsync(string Password = "demo")
        {
            return await Server.LoginAsync(new Credential() { Username = "demo", Password = Password });
        }

    }

}
