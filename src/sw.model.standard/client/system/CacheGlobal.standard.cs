/*
 * Client settings kept as JSON: back-end connections, the current session, Guid format "D" and a
 * JSON content type.
 */
using System.Collections.Generic;

namespace com.galnotia.sw.model.client.system
{
    public class CacheGlobal
    {
        public List<ClientConnection> ClientConnections { get; set; }

        public Session Session { get; set; }

        public string MediaGuidFormat { get; set; } = "D";

        public string MediaTypeHeader { get; set; } = "application/json";
    }

}
