// Stand-in for the Unity engine's web requests (WWW, WWWForm): the request is sent when the WWW is made (GET, or POST
// with the data and headers given) and runs in the background; isDone/keepWaiting follow it, and text, bytes, error and
// responseHeaders come from the answer. HTTPS checks the server's certificate as usual, except that the self-made
// certificate of a service on this machine (CN=localhost, as the node launcher stand-in makes) is accepted for localhost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<string> m_Fields = new List<string>();
        public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value) { m_Fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields)); } }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
                errors == SslPolicyErrors.None || (request.RequestUri.Host == "localhost" && certificate.Subject == "CN=localhost")
        });

        readonly Task m_Request;
        public string url { get; private set; }
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, new Hashtable(form.headers)) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            m_Request = Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Hashtable headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (DictionaryEntry h in headers)
                    {
                        string name = h.Key.ToString(), value = h.Value.ToString();
                        if (request.Headers.TryAddWithoutValidation(name, value) || request.Content == null) continue;
                        request.Content.Headers.Remove(name);
                        request.Content.Headers.TryAddWithoutValidation(name, value);
                    }
                using (HttpResponseMessage response = await s_Client.SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return m_Request.IsCompleted; } }
        /// <summary>
        /// Only 0 before completion and 1 after here, where Unity reports the fraction downloaded
        /// so far.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public byte[] bytes { get; private set; } = new byte[0];
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        /// <summary>
        /// A fresh blank 1x1 texture is returned whatever was downloaded, unlike Unity, which
        /// decodes the response bytes as an image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(1, 1); } }
        /// <summary>
        /// Does nothing here, so a running request goes on, whereas Unity's Dispose aborts a
        /// request still in progress.
        /// </summary>
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}
