/*
 * Keeps the client's session and connection settings in a global cache and forwards session
 * operations and HTTP requests to a server. Session operations (ping, login, logout, password
 * change, mandate registration and listing) call into core.system.Session and turn any exception
 * or negative result into false or null instead of throwing. The DoHttp* helpers first check the
 * cache. They then try the cached client connections in list order, building each request URL with
 * ResolveUrlAsync. A connection is skipped only when the attempt throws, so a non-OK reply from
 * the first reachable connection ends the call without trying the rest.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using com.galnotia.sw.model.client.system;
using static com.galnotia.sw.core.system.Cache;
using Newtonsoft.Json;

namespace com.galnotia.sw.client.proxy.standard
{
    public class Server
    {
        #region Properties

        /// <summary>
        /// These static properties read through Keys.Get&lt;CacheGlobal&gt;() on every access
        /// rather than holding their own copy, so they reflect whatever the global cache holds at
        /// that moment.
        /// </summary>
        public static Session Session { get { return Keys.Get<CacheGlobal>().Session; } }

        public static string MediaGuidFormat { get { return Keys.Get<CacheGlobal>().MediaGuidFormat; } }

        public static string MediaTypeHeader { get { return Keys.Get<CacheGlobal>().MediaTypeHeader; } }

        public static List<ClientConnection> ClientConnections { get { return Keys.Get<CacheGlobal>().ClientConnections; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, before any static member of Server is first used, so the global cache is
        /// initialised before the properties or the DoHttp helpers read it.
        /// </summary>
        static Server() 
        {
            system.CacheGlobal.Init(null); 
        }

        /// <summary>
        /// Creating an instance only runs the cache check; the instance methods below still read
        /// the shared static Session.
        /// </summary>
        public Server() 
        {
            system.CacheGlobal.Check();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Any exception from the ping, such as an unreachable server, is reported as false rather
        /// than thrown.
        /// </summary>
        public static async Task<bool> PingAsync()
        {
            try
            {
                return await new core.system.Session().PingAsync();
            }
            catch (Exception) { return false; }
            finally { }
        }

        public static async Task<bool> LoginAsync(Credential Credential)
        {
            try
            {
                //Disconnect current session if any - won't cause any error here
                await LogoutAsync();

                // The returned Guid is only tested against Guid.Empty to decide success; this
                // method does not keep it.
                Guid Result = await new core.system.Session().LoginAsync(Credential);

                if (Result == Guid.Empty) throw new Exception("Error in login");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        public static async Task<bool> LogoutAsync()
        {
            try
            {
                // Checked before any server call, so logging out with a missing or unauthenticated
                // session returns false without a network round trip.
                if (Session is null || !Session.IsAuthenticated) throw new Exception("No valid Session found");

                bool Result = await new core.system.Session().LogoutAsync();

                if (!Result) throw new Exception("Error in logout");
     
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// Unlike login and logout, this is an instance method, but it relies on the same shared
        /// static Session; a missing or unauthenticated session returns false.
        /// </summary>
        public async Task<bool> ChangePasswordAsync(string PasswordCurrent, string PasswordNew)
        {
            try
            {
                if (Session is null || !Session.IsAuthenticated) throw new Exception("No valid Session found");
                bool Result = await new core.system.Session().ChangePasswordAsync(PasswordCurrent, PasswordNew);
                if (!Result) throw new Exception("Error in change password");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        public async Task<bool> RegisterMandateAsync(Guid MandateId)
        {
            try
            {
                if (Session is null || !Session.IsAuthenticated) throw new Exception("No valid Session found");
                bool Result = await new core.system.Session().RegisterMandateAsync(MandateId);
                if (!Result) throw new Exception("Error in register mandate");
                // The local flag is set only after the server reports success, so a failed
                // registration leaves IsRegistered unchanged.
                Session.IsRegistered = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// Returns null on any failure, including a missing or unauthenticated session; on success
        /// it returns whatever list the core session call produced.
        /// </summary>
        public async Task<List<Mandate>> GetMandateAsync()
        {
            try
            {
                if (Session is null || !Session.IsAuthenticated) throw new Exception("No valid Session found");
                List<Mandate> Result = await new core.system.Session().GetMandateAsync();
                return Result;
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        /// <summary>
        /// Replaces the cached session only when the argument is non-null and has a non-empty Id;
        /// otherwise the existing session stays in place and true is still returned. The body
        /// contains no await, so it completes synchronously.
        /// </summary>
        public static async Task<bool> SetSession(Session Session)
        {
            try
            {
                if (Session != null && Session.Id != Guid.Empty)
                {
                    Keys.Get<CacheGlobal>().Session = Session;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// Normalises a path so it has exactly one leading slash and no trailing slash. For
        /// example, "  \app/  " is trimmed to "\app/", loses its leading backslash to give "app/",
        /// gains a slash to give "/app/", and loses the trailing slash to give "/app". Only one
        /// character is removed at each end, so "//x//" becomes "//x/". Null or whitespace input
        /// yields an empty string.
        /// </summary>
        public static async Task<string> ResolveAppUrlAsync(string AppUrl)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // The exception is caught just below, so invalid input produces string.Empty
                    // rather than an error.
                    if (string.IsNullOrWhiteSpace(AppUrl)) throw new Exception("Error at input parameter(s)");

                    AppUrl = AppUrl.Trim();

                    if (AppUrl.StartsWith(@"\")) AppUrl = AppUrl.Remove(0, 1);

                    if (!AppUrl.StartsWith(@"/")) AppUrl = "/" + AppUrl;

                    if (AppUrl.EndsWith(@"/") || AppUrl.EndsWith(@"\")) AppUrl = AppUrl.Remove(AppUrl.Length - 1, 1);

                    return AppUrl;
                }
                catch (Exception) { return string.Empty; }
                finally { }
            });
        }

        /// <summary>
        /// Builds the absolute request URL for one connection and returns string.Empty on any
        /// failure, including a failed cache check or a null Session when the session id is
        /// required. The method path is normalised the same way as in ResolveAppUrlAsync.
        /// </summary>
        private static async Task<string> ResolveUrlAsync(string MethodUrl, ClientConnection ClientConnection, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                if (string.IsNullOrWhiteSpace(MethodUrl) || ClientConnection == null) throw new Exception("Error at input parameter(s)");

                MethodUrl = MethodUrl.Trim();

                if (MethodUrl.StartsWith(@"\")) MethodUrl = MethodUrl.Remove(0, 1);

                if (!MethodUrl.StartsWith(@"/")) MethodUrl = "/" + MethodUrl;

                if (MethodUrl.EndsWith(@"/") || MethodUrl.EndsWith(@"\")) MethodUrl = MethodUrl.Remove(MethodUrl.Length - 1, 1);

                string Url = $"{ClientConnection.Protocol}://{ClientConnection.Hostname}:{ClientConnection.Port}/{(NoSessionId ? "" : Session.Id.ToString(MediaGuidFormat))}{MethodUrl}";

                // Any "##TOKEN##" placeholder in the assembled URL, including one in the method
                // path, is replaced with the connection's token in the same Guid format.
                Url = Url.Replace("##TOKEN##", ClientConnection.Token.ToString(MediaGuidFormat));

                // Constructing a Uri validates the string, and a malformed URL throws into the
                // catch below; AbsoluteUri also returns the normalised form, which omits a port
                // that is the scheme's default.
                return new Uri(Url).AbsoluteUri;
            }
            catch (Exception) { return string.Empty; }
            finally { }
        }

        #region DoHttpGetAsync

        /// <summary>
        /// Returns the JSON response deserialised to TE, or default(TE) on failure. A non-OK status
        /// returns default at once without trying other connections. A network or deserialisation
        /// exception moves on to the next connection.
        /// </summary>
        public static async Task<TE> DoHttpGetAsync<TE>(string MethodUrl, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            // The URL is resolved separately for each connection because host,
                            // port, protocol and token differ per entry.
                            HttpResponseMessage Result = await HttpClient.GetAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId));

                            if (Result.StatusCode != System.Net.HttpStatusCode.OK)
                                return default(TE);

                            return JsonConvert.DeserializeObject<TE>(await Result.Content.ReadAsStringAsync());
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }

                // Reached only when the connection list is empty or every connection threw; the
                // outer catch turns this into default(TE).
                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return default(TE); }
            finally { }
        }

        /// <summary>
        /// Sends a GET and reports only whether the status was exactly 200 OK; other success codes
        /// such as 204 count as false, and the body is not read.
        /// </summary>
        public static async Task<bool> DoHttpGetBooleanAsync(string MethodUrl, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            HttpResponseMessage Result = await HttpClient.GetAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId));

                            // Any status reply, including an error status, ends the loop here;
                            // only exceptions fall through to the next connection.
                            return Result.StatusCode != System.Net.HttpStatusCode.OK ? false : true;
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return false; }
            finally { }
        }

        /// <summary>
        /// POSTs Data as JSON with MediaTypeHeader as content type and reports whether the reply
        /// was exactly 200 OK.
        /// </summary>
        public static async Task<bool> DoHttpPostBooleanAsync(string MethodUrl, object Data, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            if (Data == null)
                            {
                                // With no data, the request is sent with a null body and no
                                // content type.
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), null);
                                return Result.StatusCode != System.Net.HttpStatusCode.OK ? false : true;
                            }

                            string Stringify = JsonConvert.SerializeObject(Data);

                            using (StringContent StringContent = new StringContent(Stringify))
                            {
                                StringContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeHeader);

                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), StringContent);
                                return Result.StatusCode != System.Net.HttpStatusCode.OK ? false : true;
                            }
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }
                
                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return false; }
            finally { }
        }

        /// <summary>
        /// Unlike DoHttpPostGenericAsync, Data is already a string and is sent as-is, not
        /// serialised again, though it is still labelled with MediaTypeHeader.
        /// </summary>
        public static async Task<TE> DoHttpPostSimpleAsync<TE>(string MethodUrl, string Data, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            // A null string sends no body, while an empty string is still sent as
                            // content with the media type header.
                            if (Data == null)
                            {
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), null);
                                if (Result.StatusCode != System.Net.HttpStatusCode.OK) return default(TE);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<TE>(ResultContent);
                            }

                            using (StringContent StringContent = new StringContent(Data))
                            {
                                StringContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeHeader);
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), StringContent);
                                if (Result.StatusCode != System.Net.HttpStatusCode.OK) return default(TE);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<TE>(ResultContent);
                            }
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return default(TE); }
            finally { }
        }

        /// <summary>
        /// Serialises Data to JSON, POSTs it, and deserialises a 200 OK reply to TE. A non-OK
        /// status gives default(TE) without trying further connections.
        /// </summary>
        public static async Task<TE> DoHttpPostGenericAsync<TE>(string MethodUrl, object Data, bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            if (Data == null)
                            {
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), null);
                                if (Result.StatusCode != System.Net.HttpStatusCode.OK) return default(TE);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<TE>(ResultContent);
                            }

                            string StringEntity = JsonConvert.SerializeObject(Data);

                            using (StringContent StringContent = new StringContent(StringEntity))
                            {
                                StringContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypeHeader);
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), StringContent);
                                if (Result.StatusCode != System.Net.HttpStatusCode.OK) return default(TE);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<TE>(ResultContent);
                            }
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return default(TE); }
            finally { }
        }

        /// <summary>
        /// Uploads a file as multipart form data and deserialises a 200 OK reply to TE. The form
        /// holds a "FileName" text part, a "File" byte part carrying DataFileName, and an optional
        /// JSON part.
        /// </summary>
        public static async Task<TE> DoHttpPostFileAsync<TE>(string MethodUrl, byte[] DataFile, string DataFileName, object Data = null, string DataName = "", bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            // Input is validated inside the loop, so a null or empty file, or a
                            // blank name, returns default(TE) on the first connection without
                            // sending anything. With an empty connection list, the throw below
                            // gives the same result.
                            if (DataFile == null || DataFile?.Length == 0 || string.IsNullOrWhiteSpace(DataFileName)) return default(TE);
                            using (MultipartFormDataContent MultipartFormDataContent = new MultipartFormDataContent())
                            {
                                MultipartFormDataContent.Add(new StringContent(DataFileName), "FileName");
                                MultipartFormDataContent.Add(new ByteArrayContent(DataFile), "File", DataFileName);
                                // The extra part is added only when both Data and a non-blank
                                // DataName are given; it is named DataName and holds Data
                                // serialised to JSON.
                                if (Data != null && !string.IsNullOrWhiteSpace(DataName)) MultipartFormDataContent.Add(new StringContent(JsonConvert.SerializeObject(Data)), DataName);
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), MultipartFormDataContent);
                                if (Result.StatusCode != System.Net.HttpStatusCode.OK) return default(TE);
                                string ResultContent = await Result.Content.ReadAsStringAsync();
                                return JsonConvert.DeserializeObject<TE>(ResultContent);
                            }
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return default(TE); }
            finally { }
        }

        /// <summary>
        /// Same multipart upload as DoHttpPostFileAsync, but it reports only whether the reply was
        /// exactly 200 OK and never reads the body.
        /// </summary>
        public static async Task<bool> DoHttpPostFileBooleanAsync(string MethodUrl, byte[] DataFile, string DataFileName, object Data = null, string DataName = "", bool NoSessionId = false)
        {
            try
            {
                if (!await system.CacheGlobal.CheckAsync())
                {
                    throw new Exception("Could not initialize CacheGlobal");
                }

                foreach (ClientConnection ClientConnection in ClientConnections)
                {
                    try
                    {
                        using (HttpClient HttpClient = new HttpClient())
                        {
                            // Invalid file input returns false on the first connection, just like
                            // a failed upload, so callers cannot tell the two cases apart.
                            if (DataFile == null || DataFile?.Length == 0 || string.IsNullOrWhiteSpace(DataFileName)) return false;
                            using (MultipartFormDataContent MultipartFormDataContent = new MultipartFormDataContent())
                            {
                                MultipartFormDataContent.Add(new StringContent(DataFileName), "FileName");
                                MultipartFormDataContent.Add(new ByteArrayContent(DataFile), "File", DataFileName);
                                if (Data != null && !string.IsNullOrWhiteSpace(DataName)) MultipartFormDataContent.Add(new StringContent(JsonConvert.SerializeObject(Data)), DataName);
                                HttpResponseMessage Result = await HttpClient.PostAsync(await ResolveUrlAsync(MethodUrl, ClientConnection, NoSessionId), MultipartFormDataContent);
                                // As in the other helpers, any reply ends the call, and only an
                                // exception from this connection makes the loop try the next one.
                                return Result.StatusCode != System.Net.HttpStatusCode.OK ? false : true;
                            }
                        }
                    }
                    catch (Exception) { continue; }
                    finally { }
                }

                throw new Exception("Could not find any valid ClientConnection");
            }
            catch (Exception) { return false; }
            finally { }
        }
        #endregion

        #endregion
    }
}
