/*
 * Directory proxy for the morpheus area; its only own member overrides AppUrl with a constant
 * relative path string.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class Directory : BaseProxy<model.local.morpheus.Directory>
    {
        public Directory()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/local/morpheus/directory"; }
        }

    }
}
