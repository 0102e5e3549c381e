/*
 * Returns the value of one key in a semicolon-separated list of key=value parts, returning an
 * empty string for any failure instead of throwing.
 */
using System;
using System.Linq;

namespace com.galnotia.sw.client.proxy.standard.data
{
    public static class ConnectionStringParser
    {
        public static string GetValue(string ConnectionString, string Key)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ConnectionString) ||  string.IsNullOrWhiteSpace(Key))
                    throw new ArgumentException("Connection string or key are empty.");

                var ConnectionStringParts = ConnectionString.Split(';');
                // This is a case-sensitive prefix test, so the key "Port" also matches a part such
                // as "PortName=x".
                var Match = ConnectionStringParts.Where(x => x.StartsWith(Key, StringComparison.InvariantCulture));

                if (Match == null || !Match.Any())
                    throw new ArgumentException(string.Format("Connection string doesn't contain a {0} property.", Key));

                // If two parts start with the key, SingleOrDefault throws, and the catch turns
                // that into an empty string.
                var KeyValue = ConnectionStringParts.SingleOrDefault(x => x.StartsWith(Key, StringComparison.InvariantCulture));

                // The split stops at the first '=', so for "Pwd=a=b" the result is "a=b". A part
                // with no '=' has no second element, so the index throws and the method returns
                // empty.
                return KeyValue.Split(new[] { '=' }, 2)[1];

            }
            catch (Exception )
            {
                return string.Empty;
            }
            finally { }
        }

    }
}
