// Stand-in for Unity's WWW (URL escaping) and WWWForm (url-encoded form fields).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public class WWWForm
    {
        public Dictionary<string, string> fields = new Dictionary<string, string>();
        /// <summary>
        /// A repeated name overwrites here; Unity's WWWForm keeps both.
        /// </summary>
        public void AddField(string name, string value) => fields[name] = value;
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
    }
}
