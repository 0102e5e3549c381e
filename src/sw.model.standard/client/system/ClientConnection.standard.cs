/*
 * Connection settings for one back-end host; if left unset, the protocol is http and the port is
 * 80.
 */
using System;

namespace com.galnotia.sw.model.client.system
{
    public class ClientConnection
    {
        public string Protocol { get; set; } = "http";

        public string Hostname { get; set; }

        public int Port { get; set; } = 80;

        public Guid Token { get; set; }
    }

}
