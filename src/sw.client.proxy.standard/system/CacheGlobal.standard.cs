/*
 * Keeps one client CacheGlobal object in Cache.Keys and fills it either from the connections a
 * caller passes in or from a stored file read with Entity.Read. If that file is missing, a default
 * one is written first. Get and Check call Init again whenever the cached object has no
 * connections, so Init can run on any first access. The async methods run the matching sync method
 * through Task.Run. Every failure is caught and reported as false or null, never as an exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;
using com.galnotia.sw.core.system.io;
using com.galnotia.sw.model.client.system;

namespace com.galnotia.sw.client.proxy.standard.system
{
    public class CacheGlobal
    {
        /// <summary>
        /// Entity.Read and Entity.Write both get this name with an empty second argument, so they
        /// use the same stored entry.
        /// </summary>
        private const string CACHEGLOBALFILE = "com.galnotia.sw.client.proxy.standard";


        public CacheGlobal()
        {

        }


        public async static Task<bool> InitAsync(List<model.client.system.ClientConnection> ClientConnections = null)
            { return await Task.Run(() => { return Init(ClientConnections); }); }
        public async static Task<model.client.system.CacheGlobal> GetAsync()
            { return await Task.Run(() => { return Get(); }); }
        public async static Task<bool> CheckAsync()
            { return await Task.Run(() => { return Check(); }); }
        public async static Task<bool> CreateDefaultAsync()
            { return await Task.Run(() => { return CreateDefault(); }); }


        /// <summary>
        /// Callers should check the returned bool, because every exception inside is turned into
        /// false.
        /// </summary>
        public static bool Init(List<model.client.system.ClientConnection> ClientConnections = null)
        { 
            try {

                // 1. Aufräumen falls erneutes Init aufgerufen wird
                if (Cache.Keys != null) Cache.Keys.Dispose();

                // 2. Cache mit DefaultWerten anlegen
                Cache.Keys.Add(new model.client.system.CacheGlobal() { ClientConnections = null, Session = new Session() { Id = Guid.Empty } });

                // 3. Und nun schauen, was uns alles mitgegeben wurde
                if (ClientConnections != null && ClientConnections?.Count > 0) 
                    Cache.Keys.Get<model.client.system.CacheGlobal>().ClientConnections = ClientConnections;

                // 4. Aber kommt nichts von außen? Cachebestand aus dem Disk holen
                var Stored = Cache.Keys.Get<model.client.system.CacheGlobal>();
                // The file is only read when the caller passed no usable connections. Passed
                // connections therefore keep the default empty session and never load the stored
                // one.
                if (Stored.ClientConnections == null)
                {
                    // A null result means nothing is stored yet. This leads to CreateDefault and a
                    // second read.
                    Stored = Entity.Read<model.client.system.CacheGlobal>(CACHEGLOBALFILE, "");

                    // 5. Gab es den Cache noch nicht, versuchen ihm anzulegen und neu einzulesen
                    if (Stored == null) if (!CreateDefault()) throw new Exception("Default Config file could not be created");
                    // If CreateDefault failed, the exception above has already been thrown, so
                    // this second read only runs after a default was written.
                    if (Stored == null) Stored = Entity.Read<model.client.system.CacheGlobal>(CACHEGLOBALFILE, "");

                    // 6. Und sofern wir nun einen Cache haben, diesen auch in den Global einsetzen
                    if (Stored != null)
                    {
                        Cache.Keys.Get<model.client.system.CacheGlobal>().ClientConnections = Stored.ClientConnections;
                        // The stored session replaces the default only when its Id is not
                        // Guid.Empty. Otherwise the empty session added in step 2 stays.
                        if (Stored.Session != null && Stored?.Session?.Id != null && Stored?.Session?.Id != Guid.Empty)
                        {
                            Cache.Keys.Get<model.client.system.CacheGlobal>().Session = Stored.Session;
                        }

                    }
                    else throw new Exception("Init returned errors. No config data available at all. We suggest to stop the system imidetly");
                }

                return true;
            } catch (Exception ) {
                // After a failure, Cache.Keys can still hold the default entry from step 2 with
                // null connections. The next Get or Check then tries Init again.
                return false;
            } finally {}

        }


        public static model.client.system.CacheGlobal Get()
        {
            try
            {

                var Current = Cache.Keys.Get<model.client.system.CacheGlobal>();
                // Init runs only when the entry is missing or has fewer than one connection. It
                // runs without arguments, so it loads from the file.
                if (!(Current != null && Current?.ClientConnections != null && Current?.ClientConnections?.Count >= 1 ) && !Init())
                    throw new Exception("CacheGlobal could not be created");

                // The entry is fetched again because Init may have disposed and replaced the
                // previous one.
                return Cache.Keys.Get<model.client.system.CacheGlobal>();
            }
            catch (Exception)
            {
                // A null return means Init failed or the cache could not be read.
                return null;
            }
            finally { }

        }


        public static bool Check()
        {
            try
            {

                var Current = Cache.Keys.Get<model.client.system.CacheGlobal>();
                // This uses the same test and lazy Init as Get, but reports only success.
                if (!(Current != null && Current?.ClientConnections != null && Current?.ClientConnections?.Count >= 1) && !Init())
                    throw new Exception("CacheGlobal could not be created");

                return true;

            }
            catch (Exception) {
                return false;
            } finally { }

        }


        /// <summary>
        /// Writes a starter file containing one connection and an unauthenticated, unregistered
        /// session with an empty Id. The result of Entity.Write is returned unchanged.
        /// </summary>
        public static bool CreateDefault()
        { try {

                var NewCache = new model.client.system.CacheGlobal();
                NewCache.ClientConnections = new List<ClientConnection>();
                NewCache.ClientConnections.Add(new ClientConnection());
                NewCache.Session = new Session() { Id = Guid.Empty, IsAuthenticated = false, IsRegistered = false   };

                // Only the first and only connection gets a hostname. All its other fields keep
                // their default values.
                NewCache.ClientConnections[0].Hostname = "203.0.113.10";

                return com.galnotia.sw.core.system.io.Entity.Write<model.client.system.CacheGlobal>(NewCache, CACHEGLOBALFILE, "");

            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

    }

}
