/*
 * Proxy for DoxType records that only overrides AppUrl with a constant relative path and otherwise
 * relies on BaseProxy.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxType : BaseProxy<model.local.morpheus.DoxType>
    {
        public DoxType()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/local/morpheus/doxtype"; }
        }

    }
}
