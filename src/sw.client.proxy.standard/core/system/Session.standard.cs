/*
 * Wraps the back end's session endpoints: each method builds a path under AppUrl and passes it to
 * the static Server helpers. Every method catches any exception and turns it into a failure value
 * (false, Guid.Empty or null), so callers never see the cause. LoginAsync hands the returned
 * session to Server.SetSession. LogoutAsync puts an empty session into the global cache, but only
 * after the server confirms the logout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.galnotia.sw.client.proxy.standard.core.system
{
    public class Session : BaseProxy<model.client.system.Session>
    {
        public Session()
        {
        }

         /// <summary>
         /// Every request path is this prefix plus a suffix, e.g. "/sw/core/system/session/ping".
         /// </summary>
         override public string AppUrl
        {
            get { return "/sw/core/system/session"; }
        }


        // 1.) Ist der Server erreichbar? Ohne SessionId
        public async Task<bool> PingAsync()
        {
            try
            {
                string Url = string.Format("{0}/ping", AppUrl);
                return await Server.DoHttpGetBooleanAsync(Url, true);
            }
            catch (Exception )
            {
                // Any failure, including an unreachable server, reads as false.
                return false;
            }
            finally { }
        }


        // 2.) Anmelden ohne SessionId: der Server antwortet mit der neuen Session, diese merken
        public async Task<Guid> LoginAsync(model.client.system.Credential Credential)
        {
            try
            {
                string Url = string.Format("{0}/login", AppUrl);
                model.client.system.Session Result = await Server.DoHttpPostGenericAsync<model.client.system.Session>(Url, Credential, true);
                // Throwing here sends a refusal into the catch, so no session is stored and the
                // caller gets Guid.Empty.
                if (Result == null || Result.Id == Guid.Empty) throw new Exception("Login refused");

                await Server.SetSession(Result);
                return Result.Id;
            }
            catch (Exception )
            {
                return Guid.Empty;
            }
            finally { }
        }


        // 3.) Abmelden: danach gilt wieder die leere Session, wie Init sie anlegt
        public async Task<bool> LogoutAsync()
        {
            try
            {
                string Url = string.Format("{0}/logout", AppUrl);
                // A refused logout throws, so the cached session is left untouched and the method
                // returns false.
                if (!await Server.DoHttpGetBooleanAsync(Url)) throw new Exception("Logout refused");

                standard.system.CacheGlobal.Get().Session = new model.client.system.Session() { Id = Guid.Empty };
                return true;
            }
            catch (Exception )
            {
                return false;
            }
            finally { }
        }


        // 4.) Passwort ändern
        public async Task<bool> ChangePasswordAsync(string PasswordCurrent, string PasswordNew)
        {
            try
            {
                string Url = string.Format("{0}/change/password", AppUrl);
                // The anonymous type's property names come from the parameter names, so renaming a
                // parameter changes the object that is sent.
                return await Server.DoHttpPostBooleanAsync(Url, new { PasswordCurrent, PasswordNew });
            }
            catch (Exception )
            {
                return false;
            }
            finally { }
        }


        // 5.) Mandant für die Session registrieren
        public async Task<bool> RegisterMandateAsync(Guid MandateId)
        {
            try
            {
                // The Guid is inserted in its default hyphenated string form.
                string Url = string.Format("{0}/register/mandate/{1}", AppUrl, MandateId);
                // null is passed as the body, so the mandate is named only in the path.
                return await Server.DoHttpPostBooleanAsync(Url, null);
            }
            catch (Exception )
            {
                return false;
            }
            finally { }
        }


        // 6.) Alle Mandanten der Session laden
        public async Task<List<model.client.system.Mandate>> GetMandateAsync()
        {
            try
            {
                string Url = string.Format("{0}/get/mandate", AppUrl);
                return await Server.DoHttpGetAsync<List<model.client.system.Mandate>>(Url);
            }
            catch (Exception )
            {
                // Failure returns null rather than an empty list, so callers must handle null.
                return null;
            }
            finally { }
        }

    }

}
