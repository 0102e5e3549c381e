/*
 * Proxy for the Language model that adds nothing to BaseProxy except the fixed relative path
 * returned by AppUrl.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.core.system
{
    public class Language : BaseProxy<model.core.system.Language>
    {
        public Language()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/core/system/language"; }
        }


    }



}
