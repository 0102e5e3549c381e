/*
 * Base for typed proxies: each subclass supplies the path its requests start from.
 */
namespace com.galnotia.sw.client.proxy.standard
{
    public abstract class BaseProxy<T>
    {
        public abstract string AppUrl { get; }
    }

}
