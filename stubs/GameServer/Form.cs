// The game server stand-in: the fields of one request (application/x-www-form-urlencoded, repeated keys allowed).
using System.Collections.Generic;
using System.Net;

namespace GameServer
{
    public sealed class Form
    {
        public Form(string path)
        {
            this.Path = path;
        }

        /// <summary> The request path, e.g. "/History/InsertHstItem". </summary>
        public string Path { get; }

        /// <summary> Every field with its values in the order sent. </summary>
        public Dictionary<string, List<string>> Fields { get; } = new Dictionary<string, List<string>>();

        /// <summary> The first value of a field, or null when it was not sent. </summary>
        public string this[string key]
        {
            get
            {
                List<string> values;
                return this.Fields.TryGetValue(key, out values) ? values[0] : null;
            }
        }

        /// <summary> Every value of a repeated field (empty when not sent). </summary>
        public List<string> All(string key)
        {
            List<string> values;
            return this.Fields.TryGetValue(key, out values) ? values : new List<string>();
        }

        /// <summary> The field as a number; a missing or malformed value is an error reply. </summary>
        public int Int(string key)
        {
            int value;
            if (!int.TryParse(this[key], out value))
            {
                throw new ServerError("bad " + key);
            }
            return value;
        }

        /// <summary> The field as text; a missing or empty value is an error reply. </summary>
        public string Required(string key)
        {
            string value = this[key];
            if (string.IsNullOrEmpty(value))
            {
                throw new ServerError("missing " + key);
            }
            return value;
        }

        internal void Parse(string text)
        {
            foreach (string part in text.Split('&'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                int eq = part.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(part.Substring(eq + 1));
                List<string> values;
                if (!this.Fields.TryGetValue(key, out values))
                {
                    values = new List<string>();
                    this.Fields[key] = values;
                }
                values.Add(value);
            }
        }
    }

    /// <summary> Thrown by a handler to answer with "error":"&lt;message&gt;". </summary>
    public sealed class ServerError : System.Exception
    {
        public ServerError(string message) : base(message)
        {
        }
    }
}
