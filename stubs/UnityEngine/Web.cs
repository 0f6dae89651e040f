// Stand-in for the Unity engine's web requests (WWW, WWWForm): a plain stand-in with no web service behind it; every
// request ends at once with an error, so a sign-in through it is never verified.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<string> m_Fields = new List<string>();
        public Dictionary<string, string> headers = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { m_Fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields)); } }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; private set; }
        public WWW(string url) { this.url = url; }
        public WWW(string url, WWWForm form) { this.url = url; }
        public WWW(string url, byte[] postData) { this.url = url; }
        public WWW(string url, byte[] postData, Hashtable headers) { this.url = url; }
        public override bool keepWaiting { get { return false; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return "No web service is reachable from this stand-in: " + url; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public Texture2D texture { get { return new Texture2D(1, 1); } }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}
