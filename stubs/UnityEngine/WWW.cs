// Stands in for UnityEngine.WWW and WWWForm: real HTTP (and file://) requests, finished on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0)
                        sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unity's WWW sets no timeout of its own; this stub's shared client cancels a request
        /// after 15 seconds, which Fetch reports as the error "Request timeout".
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        readonly Task<Result> task;
        bool done;
        Result result;
        Texture2D m_Texture;

        class Result
        {
            public byte[] bytes = new byte[0];
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url, postData, headers));
            Engine.pendingWww.Add(this);
        }

        static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Result r = new Result();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(url).LocalPath;
                    if (File.Exists(path))
                        r.bytes = File.ReadAllBytes(path);
                    else
                        r.error = "Couldn't open file " + path;
                    return r;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    string type = "application/x-www-form-urlencoded";
                    if (headers != null && headers.ContainsKey("Content-Type"))
                        type = headers["Content-Type"];
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (h.Key != "Content-Type")
                            req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false))
                {
                    r.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    r.headers["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers)
                        r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if ((int)resp.StatusCode >= 400)
                        r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                r.bytes = new byte[0];
                r.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            return r;
        }

        // Called by the frame loop: the request ends before the frame's coroutines run.
        internal void Complete()
        {
            if (done)
                return;
            try
            {
                result = task.Wait(TimeSpan.FromSeconds(30)) ? task.Result : new Result { error = "Request timeout" };
            }
            catch (Exception e)
            {
                result = new Result { error = e.Message };
            }
            done = true;
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Unity reports partial download progress between 0 and 1; this stub gives only 0 until
        /// the frame loop has completed the request, then 1.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? result.error : null; } }
        public byte[] bytes { get { return done ? result.bytes : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(result.bytes) : ""; } }

        // A blank texture; a PNG's size is read from its header.
        public Texture2D texture
        {
            get
            {
                // Unity decodes PNG or JPG bytes into the texture's pixels; this stub decodes
                // nothing. It takes width and height from a PNG's big-endian size fields in bytes
                // 16 to 23, and uses 8 by 8 for anything else.
                if (m_Texture == null)
                {
                    m_Texture = (Texture2D)Activator.CreateInstance(typeof(Texture2D), true);
                    byte[] b = bytes;
                    bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                    m_Texture.width = png ? (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19] : 8;
                    m_Texture.height = png ? (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] : 8;
                }
                return m_Texture;
            }
        }

        /// <summary>
        /// Unity's Dispose aborts an unfinished request; this empty one leaves the fetch running.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }
    }
}
