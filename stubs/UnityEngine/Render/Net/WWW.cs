// Stands in for UnityEngine.WWW: a real HTTP request (HttpClient) made in the constructor; as in Unity, it is done from the next frame on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        const int RedirectLimit = 32;

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseProxy = false });

        readonly string requestUrl;
        readonly int startFrame = Time.frameCount;
        byte[] body = new byte[0];
        string failure;
        string bodyText;
        bool bundleRead;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            Send(postData, headers);
        }

        /// <summary>Downloads the bundle at url. Nothing is cached here, so the version only names the build asked for.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            if (www.failure == null && www.assetBundle == null)
            {
                www.failure = "Failed to decompress data for the AssetBundle '" + url + "'.";
            }
            return www;
        }

        public string url
        {
            get { return requestUrl; }
        }

        public bool isDone
        {
            get { return Time.frameCount > startFrame; }
        }

        public float progress
        {
            // Only 0 or 1 here; Unity reports fractions while the download runs.
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return failure; }
        }

        public string text
        {
            get
            {
                if (bodyText == null)
                {
                    bodyText = new UTF8Encoding(false).GetString(body).TrimStart('\uFEFF');
                }
                return bodyText;
            }
        }

        /// <summary>The downloaded data read as a placeholder bundle: JSON {"name":..., "assets":[...]}; null if it is not one.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleRead)
                {
                    bundleRead = true;
                    bundle = failure == null ? AssetBundle.FromJson(text) : null;
                }
                return bundle;
            }
        }

        /// <summary>
        /// Empty here; Unity's Dispose aborts a running request and releases its data.
        /// </summary>
        public void Dispose()
        {
        }

        void Send(byte[] postData, Dictionary<string, string> headers)
        {
            Uri target;
            if (!Uri.TryCreate(requestUrl, UriKind.Absolute, out target) || (target.Scheme != "http" && target.Scheme != "https"))
            {
                failure = "<url> malformed";
                return;
            }
            HttpMethod method = postData != null ? HttpMethod.Post : HttpMethod.Get;
            try
            {
                for (int redirects = 0; ; redirects++)
                {
                    Uri address = Route(target);
                    if (address == null)
                    {
                        failure = "Cannot connect to destination host";
                        return;
                    }
                    HttpRequestMessage request = new HttpRequestMessage(method, address);
                    if (method == HttpMethod.Post)
                    {
                        request.Content = new ByteArrayContent(postData);
                        if (headers != null)
                        {
                            foreach (KeyValuePair<string, string> header in headers)
                            {
                                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                                {
                                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                                }
                            }
                        }
                    }
                    using (HttpResponseMessage response = client.Send(request))
                    {
                        int status = (int)response.StatusCode;
                        if (status >= 300 && status < 400 && response.Headers.Location != null && redirects < RedirectLimit)
                        {
                            target = new Uri(target, response.Headers.Location);
                            if (status == 303 || ((status == 301 || status == 302) && method == HttpMethod.Post))
                            {
                                method = HttpMethod.Get;
                            }
                            continue;
                        }
                        MemoryStream content = new MemoryStream();
                        response.Content.ReadAsStream().CopyTo(content);
                        body = content.ToArray();
                        if (status >= 400)
                        {
                            failure = status + " " + response.ReasonPhrase;
                        }
                        return;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                SocketException socket = e.InnerException as SocketException;
                failure = socket != null && socket.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (TaskCanceledException)
            {
                failure = "Request timeout";
            }
        }

        /// <summary>Where a request for target really goes: the local server when one is set (path and query kept),
        /// the target itself when it is a loopback host, otherwise nowhere.</summary>
        static Uri Route(Uri target)
        {
            if (!string.IsNullOrEmpty(NetworkSettings.LocalServer))
            {
                return new Uri(NetworkSettings.LocalServer.TrimEnd('/') + target.PathAndQuery);
            }
            IPAddress address;
            if (target.IsLoopback || (IPAddress.TryParse(target.Host, out address) && IPAddress.IsLoopback(address)))
            {
                return target;
            }
            // Other hosts are never contacted here; Unity sends the request to any host.
            return null;
        }
    }
}
