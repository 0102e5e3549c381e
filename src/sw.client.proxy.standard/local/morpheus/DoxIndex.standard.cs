/*
 * DoxIndex proxy whose sole addition to BaseProxy is overriding AppUrl with a fixed relative path
 * for this model.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxIndex : BaseProxy<model.local.morpheus.DoxIndex>
    {
        public DoxIndex()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/local/morpheus/doxindex"; }
        }

    }
}
