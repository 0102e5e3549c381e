/*
 * Proxy for the ItemIndex model; beyond what BaseProxy provides, it only supplies the constant
 * relative path that AppUrl returns.
 */
using System.Net.Http;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;

namespace com.galnotia.sw.client.proxy.standard.core.system
{
    public class ItemIndex : BaseProxy<model.core.system.ItemIndex>
    {
        public ItemIndex()
        {
        }

         override public string AppUrl
        {
            get { return "/sw/core/system/itemindex"; }
        }

    }
}
