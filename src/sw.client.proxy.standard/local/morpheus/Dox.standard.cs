/*
 * Client calls for Dox documents and their files. Each method builds a URL by appending a fixed
 * segment, and sometimes a Guid, to AppUrl. It then hands that URL and any payload to the matching
 * Server HTTP helper and returns the typed result. Every method catches all exceptions, so a
 * failed request yields null for object results and false for boolean ones instead of throwing.
 * The class keeps no state of its own beyond what it inherits.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class Dox : BaseProxy<model.local.morpheus.Dox>
    {
        public Dox()
        {
        }

         /// <summary>
         /// This is the prefix of every URL built below, so changing it moves all ten endpoints at
         /// once.
         /// </summary>
         override public string AppUrl
        {
            get { return "/sw/local/morpheus/dox"; }
        }




        // 1.) FileUpload soll einen Dox erzeugen
        public async Task<model.local.morpheus.Dox> UploadFileAsync(byte[] Data, string DataFileName, model.local.morpheus.DoxInput DoxInput = null)
        {

            try
            {
                // Resolves to /sw/local/morpheus/dox/upload/file, and both branches below post to
                // that same URL.
                string Url = string.Format("{0}/upload/file", AppUrl);

                // Without DoxInput the file goes up alone; with it, the DoxInput object is also
                // sent, labelled "DoxInput", through the longer overload.
                if (DoxInput == null)   return await Server.DoHttpPostFileAsync<com.galnotia.sw.model.local.morpheus.Dox>(Url, Data, DataFileName );
                else                    return await Server.DoHttpPostFileAsync<com.galnotia.sw.model.local.morpheus.Dox>(Url, Data, DataFileName , DoxInput, "DoxInput");
            }
            catch (Exception )
            {
                // Any exception thrown while posting surfaces only as null, so callers must check
                // the result before using it.
                return null;
            }
            finally { }

        }





        // 2.) Nachträgliches Hochladen eines neuen DoxFile
        public async Task<bool> UpdateFileAsync(byte[] Data, string DataFileName, Guid DoxId)
        {

            try
            {
                // The Guid is formatted in its default hyphenated form, e.g. DoxId
                // 3f2504e0-4f89-11d3-9a0c-0305e82c3301 gives
                // /sw/local/morpheus/dox/update/file/3f2504e0-4f89-11d3-9a0c-0305e82c3301.
                string Url = string.Format("{0}/update/file/{1}", AppUrl, DoxId);
                return await Server.DoHttpPostFileBooleanAsync(Url, Data, DataFileName );
            }
            catch (Exception )
            {
                // To the caller, a caught exception looks the same as a false answer from the
                // helper.
                return false;
            }
            finally { }

        }





        // 3.) Lade eine komplette DoxViewGrid
        public async Task<model.local.morpheus.DoxViewGrid> GetGridByDirectoryIdAsync(Guid DirectoryId)
        {

            try
            {
                // Keyed by a directory's Id rather than a Dox Id, unlike the file getters below.
                string Url = string.Format("{0}/get/grid/{1}", AppUrl, DirectoryId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxViewGrid>(Url);
            }
            catch (Exception )
            {
                return null;
            }
            finally { }

        }





        // 4.) Lade alle relevanten DatenFelder zum DoxFile Original
        public async Task<model.local.morpheus.DoxFile> GetFileOriginalByDoxIdAsync(Guid DoxId)
        {

            try
            {
                string Url = string.Format("{0}/get/file/original/{1}", AppUrl, DoxId);
                // The three DoxFile getters differ only in the path segment: original, preview/pdf
                // or preview64/pdf.
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxFile>(Url);
            }
            catch (Exception )
            {
                return null;
            }
            finally { }

        }





        // 5.) Lade alle relevanten DatenFelder zum DoxFile Preview als PDF
        public async Task<model.local.morpheus.DoxFile> GetFilePreviewPdfByDoxIdAsync(Guid DoxId)
        {

            try
            {
                string Url = string.Format("{0}/get/file/preview/pdf/{1}", AppUrl, DoxId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxFile>(Url);
            }
            catch (Exception )
            {
                return null;
            }
            finally { }

        }






        // 6.) Lade alle relevanten DatenFelder zum DoxFile-64Preview als PDF
        public async Task<model.local.morpheus.DoxFile> GetFilePreview64PdfByDoxIdAsync(Guid DoxId)
        {

            try
            {
                string Url = string.Format("{0}/get/file/preview64/pdf/{1}", AppUrl, DoxId);
                return await Server.DoHttpGetAsync<com.galnotia.sw.model.local.morpheus.DoxFile>(Url);
            }
            catch (Exception )
            {
                return null;
            }
            finally { }

        }






        // 7.) Suche in der Datenbank nach den FullTexten
        public async Task<List<model.local.morpheus.Dox>> SearchFilesFullTextAsync(List<string> FullTexts)
        {

            try
            {
                string Url = string.Format("{0}/search/files/fulltexts", AppUrl);
                // The list of search terms is posted as the request body; the result is a list of
                // Dox, or null if anything threw.
                return await Server.DoHttpPostGenericAsync<List<com.galnotia.sw.model.local.morpheus.Dox>>(Url, FullTexts);
            }
            catch (Exception )
            {
                return null;
            }
            finally { }

        }





        // 8.) Suche in der Datenbank nach den FullTexten für die aktive Grid
        public async Task<List<model.local.morpheus.Dox>> SearchFilesGridFullTextAsync(List<string> FullTexts)
        {

            try
            {
                string Url = string.Format("{0}/search/files/grid/fulltexts", AppUrl);
                // Same body and result type as SearchFilesFullTextAsync; only the extra grid
                // segment in the path differs.
                return await Server.DoHttpPostGenericAsync<List<com.galnotia.sw.model.local.morpheus.Dox>>(Url, FullTexts);
            }
            catch (Exception )
            {
                return null;
            }
            finally { }

        }






        // 9.) Save a range of DoxIndexs for all current visible doxfiles
        public async Task<bool> UpdateRangeIndexsAsync(model.local.morpheus.DoxsIndexs DoxsIndexs)
        {

            try
            {
                string Url = string.Format("{0}/update/range/indexs", AppUrl);
                // The whole DoxsIndexs object is posted in one request, and the boolean comes
                // straight from the helper.
                return await Server.DoHttpPostBooleanAsync(Url, DoxsIndexs);
            }
            catch (Exception )
            {
                return false;
            }
            finally { }

        }




        // 10.) Send all doxfiles given via email
        public async Task<bool> EmailFilesAsync(model.local.morpheus.DoxEmail DoxEmail)
        {

            try
            {
                string Url = string.Format("{0}/email/files", AppUrl);
                // Returns false both when sending throws and when the helper reports failure.
                return await Server.DoHttpPostBooleanAsync(Url, DoxEmail);
            }
            catch (Exception )
            {
                return false;
            }
            finally { }

        }



    }

}
