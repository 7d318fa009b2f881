// Stand-in for the Unity engine (not rebuilt): WWW and WWWForm, doing real HTTP, every URL sent to the one server address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Started at construction; the answer becomes visible (isDone) at the start of the next frame
    // (the frame waits for it, up to RequestTimeoutSeconds), so runs repeat.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unity's WWW follows HTTP redirects; this client is built with AllowAutoRedirect off, so
        /// a 3xx reply is delivered as is and reported in error.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<WWW> s_pending = new List<WWW>();
        static string s_server;

        // Scheme, host and port of every URL are replaced by this (env GAME_SERVER, default http://127.0.0.1:5080).
        public static string ServerAddress
        {
            get => s_server ??= (Environment.GetEnvironmentVariable("GAME_SERVER") is string e && e.Length > 0 ? e : "http://127.0.0.1:5080").TrimEnd('/');
            set => s_server = value?.TrimEnd('/');
        }

        public static int RequestTimeoutSeconds { get; set; } = 10;

        // "https://host:port/path?q" -> ServerAddress + "/path?q"; null when url is not an absolute http(s) URL.
        public static string RewriteUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            int s = url.IndexOf("://", StringComparison.Ordinal);
            if (s <= 0) return null;
            string scheme = url.Substring(0, s).ToLowerInvariant();
            if (scheme != "http" && scheme != "https") return null;
            int rest = url.IndexOfAny(new[] { '/', '?', '#' }, s + 3);
            if ((rest < 0 ? url.Length : rest) == s + 3) return null;
            string tail = rest < 0 ? "/" : url.Substring(rest);
            if (!tail.StartsWith("/")) tail = "/" + tail;
            return ServerAddress + tail;
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        readonly Task m_task;
        readonly CancellationTokenSource m_cts;
        bool m_done;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            string target = RewriteUrl(url);
            if (target == null)
            {
                m_error = "URL is malformed: '" + url + "'";
                m_task = Task.CompletedTask;
            }
            else
            {
                // Unity's WWW has no timeout. Here the request is cancelled after
                // RequestTimeoutSeconds, and error becomes "Request timeout or aborted".
                m_cts = new CancellationTokenSource(TimeSpan.FromSeconds(RequestTimeoutSeconds));
                var h = headers == null ? null : new Dictionary<string, string>(headers);
                m_task = Task.Run(() => Send(target, postData, h, m_cts.Token));
            }
            s_pending.Add(this);
        }

        async Task Send(string target, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            try
            {
                using var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var kv in headers)
                    {
                        if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            req.Content.Headers.Remove(kv.Key);
                            req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                using HttpResponseMessage resp = await s_client.SendAsync(req, token).ConfigureAwait(false);
                m_bytes = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (OperationCanceledException) { m_error = "Request timeout or aborted"; }
            catch (Exception e) { m_error = e.Message; }
        }

        internal static void DeliverPending()
        {
            foreach (WWW w in s_pending.ToArray())
            {
                try { w.m_task.Wait(TimeSpan.FromSeconds(RequestTimeoutSeconds + 5)); } catch (Exception) { }
                if (w.m_task.IsCompleted) { w.m_done = true; s_pending.Remove(w); }
            }
        }

        internal static void ResetPending()
        {
            foreach (WWW w in s_pending) w.m_cts?.Cancel();
            s_pending.Clear();
        }

        public string url { get; }
        public bool isDone => m_done;
        public override bool keepWaiting => !m_done;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_done && m_bytes != null ? m_bytes : new byte[0];

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public void Dispose() { if (!m_done) m_cts?.Cancel(); }
    }

    public class WWWForm
    {
        /// <summary>
        /// Unity's WWWForm generates a random boundary; this stub uses the same fixed boundary for
        /// every multipart form.
        /// </summary>
        const string Boundary = "WWWFormBoundary7d1f3a9c5e";
        readonly List<(string name, byte[] data, string fileName, string mime)> m_fields = new List<(string, byte[], string, string)>();
        bool m_multipart;

        public void AddField(string fieldName, string value)
        {
            m_fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_multipart = true;
            m_fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = m_multipart ? "multipart/form-data; boundary=" + Boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!m_multipart)
                {
                    for (int i = 0; i < m_fields.Count; i++)
                        W((i > 0 ? "&" : "") + WebUtility.UrlEncode(m_fields[i].name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(m_fields[i].data)));
                    return ms.ToArray();
                }
                foreach (var f in m_fields)
                {
                    W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n");
                    W("Content-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
