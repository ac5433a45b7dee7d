// Part of the stand-in for the Unity engine: WWW for file:// (read at once) and http(s):// (System.Net.Http on a
// background thread, completion handed to the main thread).
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Every outcome, including a null or unsupported URL, goes through Finish, which stores the
    /// bytes (empty when there are none) and the error before isDone turns true; text, texture and
    /// assetBundle all read those stored bytes.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            if (url == null)
            {
                Finish(null, "URL is null");
                return;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = FilePath(url);
                try { Finish(File.ReadAllBytes(path), null); }
                catch (Exception) { Finish(null, "Couldn't open file " + path); }
                return;
            }
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                StartHttp(url, postData);
                return;
            }
            Finish(null, "<url> malformed");
        }

        static string FilePath(string url)
        {
            string p = url.Substring(5);
            if (p.StartsWith("///")) p = p.Substring(2);
            else if (p.StartsWith("//")) p = p.Substring(2);
            if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
            return Uri.UnescapeDataString(p);
        }

        async void StartHttp(string address, byte[] postData)
        {
            byte[] data = null;
            string error = null;
            try
            {
                HttpResponseMessage resp = postData != null
                    ? await s_Http.PostAsync(address, new ByteArrayContent(postData)).ConfigureAwait(false)
                    : await s_Http.GetAsync(address).ConfigureAwait(false);
                data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            EngineHost.RunOnMainThread(() => Finish(data, error));
        }

        void Finish(byte[] data, string error)
        {
            m_Bytes = data ?? new byte[0];
            m_Error = error;
            m_Done = true;
        }

        public override bool keepWaiting { get { return !m_Done; } }
        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// This stub reports 0 until done and then 1, whereas Unity reports fractional progress
        /// while a download runs.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public string error { get { return m_Error; } }
        public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public Texture2D texture { get { return Texture2D.FromBytes(bytes, ""); } }
        public Texture2D textureNonReadable { get { return texture; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Error != null) return null;
                string p = url;
                int q = p.IndexOfAny(new[] { '?', '#' });
                if (q >= 0) p = p.Substring(0, q);
                return AssetBundle.FromBytes(bytes, Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(p)));
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
