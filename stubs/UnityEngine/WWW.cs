// Stand-in for the engine's WWW: a download by URL. file:// URLs are read at once; http(s):// URLs
// are fetched for real in the background (isDone when finished). assetBundle is the bundle that
// was downloaded (see AssetBundle), null until a download has succeeded.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient s_http = new HttpClient();

        volatile bool _isDone;
        string _text = "";
        /// <summary>
        /// The failure text is stored but, unlike Unity's WWW, which exposes it through a public
        /// error property, this stub offers no way to read it; callers can only see that
        /// assetBundle stays null.
        /// </summary>
        string _error;
        AssetBundle _assetBundle;

        public WWW(string url)
        {
            if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Finish(File.ReadAllBytes(LocalPath(url)), null);
                }
                catch (Exception e)
                {
                    Finish(null, e.Message);
                }
            }
            else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                Task.Run(() => Fetch(url));
            }
            else
            {
                Finish(null, "Unsupported URL: " + url);
            }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public string text
        {
            get { return _isDone ? _text : ""; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!_isDone || _error != null)
                {
                    return null;
                }
                if (_assetBundle is null)
                {
                    _assetBundle = new AssetBundle(_text);
                }
                return _assetBundle;
            }
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        // file:///abs/path, file:////abs/path and file:///C:/path to a local path.
        static string LocalPath(string url)
        {
            string path = url.Substring("file:".Length);
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
            {
                path = path.Substring(1);
            }
            return Uri.UnescapeDataString(path);
        }

        async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await s_http.GetAsync(url))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] bytes, string error)
        {
            if (bytes != null)
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                {
                    _text = reader.ReadToEnd();
                }
            }
            _error = error;
            _isDone = true;
        }
    }
}
