// Stand-in for UnityEngine.Networking's UnityWebRequest (Unity is not here; no real network call): an http(s) GET
// answers from the file <build dir>/web/<host>/<path> (query dropped, a path ending in / reads "index");
// anything else is a network error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        string url;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return false; } }

        public static UnityWebRequest Get(string _uri)
        {
            return new UnityWebRequest { url = _uri };
        }

        /// <summary>Answers at once: the operation is already done when returned.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string file = LocalFile(url);
            if (!Engine.Offline && file != null && File.Exists(file))
            {
                downloadHandler.data = File.ReadAllBytes(file);
            }
            else
            {
                isNetworkError = true;
                error = "Cannot resolve destination host";
            }
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1f };
        }

        static string LocalFile(string _url)
        {
            Uri uri;
            if (!Uri.TryCreate(_url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return null;
            string path = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            if (path.Length == 0 || path.EndsWith("/"))
                path += "index";
            return Path.Combine(AppContext.BaseDirectory, "web", uri.Host, path);
        }
    }
}
