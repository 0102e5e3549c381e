/*
 * Proxy for the DoxQueued model; it contributes nothing beyond BaseProxy except the constant path
 * that AppUrl returns.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxQueued : BaseProxy<model.local.morpheus.DoxQueued>
    {
        public DoxQueued()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/local/morpheus/doxqueued"; }
        }

    }
}
