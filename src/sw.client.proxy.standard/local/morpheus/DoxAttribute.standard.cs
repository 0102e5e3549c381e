/*
 * Proxy for DoxAttribute records in the morpheus area; its only own behaviour is the constant
 * relative path given by AppUrl.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxAttribute : BaseProxy<model.local.morpheus.DoxAttribute>
    {
        public DoxAttribute()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/local/morpheus/doxattribute"; }
        }

    }
}
