// Stand-in for Unity's WWW and WWWForm: there is no network here, so every request is done at once and fails with an error.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        readonly string m_Url;

        public WWW(string url) { m_Url = url; }
        public WWW(string url, WWWForm form) { m_Url = url; }

        public string url { get { return m_Url; } }
        public string error { get { return "no network"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public int size { get { return 0; } }
        public Texture2D texture { get { return null; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public float uploadProgress { get { return 1f; } }
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }

        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        // The fields URL-encoded, as a form POST would send them.
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
