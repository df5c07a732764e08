// The game server stand-in: a small HTTP server on 127.0.0.1 answering the paths the game's code calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1 at a free port and answers one request at a time on a background thread.
    /// POST (or GET) paths go to the handlers in Handlers.cs; GETs under /AssetBundles/ or /Test/
    /// answer a placeholder bundle.
    /// </summary>
    public sealed partial class Server : IDisposable
    {
        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        private readonly string dataFolder;
        private readonly string storePath;
        private readonly object gate = new object();
        private readonly Dictionary<string, Func<Form, Dictionary<string, object>>> handlers;
        private HttpListener listener;
        private Thread thread;
        private Store store;

        /// <summary>
        /// dataFolder holds the read-only master data (null: GameServerData beside the program);
        /// stateFolder holds store.json.
        /// </summary>
        public Server(string dataFolder, string stateFolder)
        {
            this.dataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "GameServerData");
            this.storePath = Path.Combine(stateFolder, "store.json");
            this.handlers = this.CreateHandlers();
        }

        /// <summary> "http://127.0.0.1:&lt;port&gt;", set by Start. </summary>
        public string BaseUrl { get; private set; }

        public void Start()
        {
            this.store = Store.Load(this.storePath);

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            this.BaseUrl = "http://127.0.0.1:" + port;
            this.listener = new HttpListener();
            this.listener.Prefixes.Add(this.BaseUrl + "/");
            this.listener.Start();

            this.thread = new Thread(this.Run) { IsBackground = true, Name = "GameServer" };
            this.thread.Start();
        }

        public void Stop()
        {
            if (this.listener == null)
            {
                return;
            }
            this.listener.Close();
            this.thread.Join();
            this.listener = null;
            this.thread = null;
        }

        public void Dispose()
        {
            this.Stop();
        }

        private void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                lock (this.gate)
                {
                    this.Handle(context);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                int status;
                string body = this.Answer(context.Request, out status);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                response.StatusCode = status;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                byte[] bytes = Encoding.UTF8.GetBytes(e.Message);
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                response.Close();
            }
        }

        private string Answer(HttpListenerRequest request, out int status)
        {
            status = 200;
            string path = request.Url.AbsolutePath;

            if (request.HttpMethod == "GET" && (path.Contains("/AssetBundles/") || path.Contains("/Test/")))
            {
                return this.Bundle(path);
            }

            Func<Form, Dictionary<string, object>> handler;
            int slash = path.IndexOf('/', 1);
            if (!this.handlers.TryGetValue(path, out handler) &&
                !(slash > 0 && this.handlers.TryGetValue(path.Substring(0, slash) + "/*", out handler)))
            {
                status = 404;
                return string.Empty;
            }

            var form = new Form(path);
            form.Parse(request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    form.Parse(reader.ReadToEnd());
                }
            }

            var reply = new Dictionary<string, object>
            {
                ["eof"] = true,
                ["error"] = string.Empty,
                ["serverDateTime"] = Now(),
            };
            try
            {
                Dictionary<string, object> fields = handler(form);
                if (fields != null)
                {
                    foreach (KeyValuePair<string, object> pair in fields)
                    {
                        reply[pair.Key] = pair.Value;
                    }
                }
            }
            catch (ServerError e)
            {
                reply["error"] = e.Message;
            }
            return JsonSerializer.Serialize(reply, JsonOptions);
        }

        /// <summary> A placeholder bundle: its name and the asset names data/bundles.json lists for it. </summary>
        private string Bundle(string path)
        {
            string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1)).ToLowerInvariant();
            JsonNode assets = this.ReadData("bundles.json")?[name]?.DeepClone() ?? new JsonArray(name);
            var reply = new JsonObject
            {
                ["name"] = name,
                ["assets"] = assets,
            };
            return reply.ToJsonString(JsonOptions);
        }

        /// <summary> Parses a file of the data folder, or null when it is absent. </summary>
        private JsonNode ReadData(string relativePath)
        {
            string file = Path.Combine(this.dataFolder, relativePath);
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
        }

        private void Save()
        {
            this.store.Save(this.storePath);
        }
    }
}
