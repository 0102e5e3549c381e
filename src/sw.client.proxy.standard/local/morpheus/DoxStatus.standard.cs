/*
 * DoxStatus proxy in the morpheus area; the AppUrl override, returning a fixed relative path, is
 * its only own member logic.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxStatus : BaseProxy<model.local.morpheus.DoxStatus>
    {
        public DoxStatus()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/local/morpheus/doxstatus"; }
        }

    }
}
