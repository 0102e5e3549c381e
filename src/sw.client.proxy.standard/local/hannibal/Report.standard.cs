/*
 * Proxy type for the local hannibal report model, giving BaseProxy its relative application URL.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.hannibal
{
    public class Report : BaseProxy<com.galnotia.sw.model.local.hannibal.Report>
    {
        public Report()
        {
        }

         /// <summary>
         /// This is the relative path used for this model.
         /// </summary>
         override public string AppUrl
        {
            get { return "/sw/local/hannibal/report"; }
        }

    }

}
