/*
 * Builds a URL query string from name/value pairs kept in the order they were added, URL-encoding
 * each name and value and joining the pairs with "&".
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    class QueryStringBuilder
    {
        
        internal void AddArgument(string name, string value)
        {
            _arguments.Add(new QueryStringArgument { Name = name, Value = value });
        }

        public override string ToString()
        {
            string separator = "";
            StringBuilder builder = new StringBuilder();

            foreach (QueryStringArgument argument in _arguments)
            {
                builder.Append(separator);
                // Each name and value is encoded on its own, so reserved characters cannot break
                // the pair. For example, ("q","a b") then ("n","1") gives "q=a+b&n=1".
                builder.Append(string.Format("{0}={1}", WebUtility.UrlEncode(argument.Name), WebUtility.UrlEncode(argument.Value)));
                // The separator is empty before the first pair, so it only appears between pairs;
                // an empty list yields "".
                separator = "&";
            }

            return builder.ToString();
        }

        /// <summary>
        /// Duplicate names are kept as separate pairs.
        /// </summary>
        private readonly List<QueryStringArgument> _arguments = new List<QueryStringArgument>();

    }
}
