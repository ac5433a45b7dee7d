// Stands in for the BestHTTP plug-in (HTTPManager, HTTPProxy, BestHTTP.Authentication.Credentials): the members the
// game calls. Requests go out through System.Net.Http; HTTPManager keeps the per-server connection limit.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;

namespace BestHTTP
{
    /// <summary>
    /// Queues each request by its URI's host and port, and starts queued requests on the thread
    /// pool while fewer than MaxConnectionPerServer (at least 1) are active for that server. Each
    /// finished request has to call RequestDone, so the count drops and the next waiting request
    /// starts; raising the limit starts waiting requests at once. Requests share one HttpClient per
    /// proxy address, with no client-wide timeout and no cookie handling. Its connect callback
    /// gives up after the request's ConnectTimeout, marks the request ConnectionTimedOut and throws
    /// TimeoutException.
    /// </summary>
    public static class HTTPManager
    {
        private static byte sMaxConnectionPerServer = 4;
        private static readonly object sLock = new object();
        private static readonly Dictionary<string, int> sActive = new Dictionary<string, int>();
        private static readonly Dictionary<string, Queue<HTTPRequest>> sWaiting = new Dictionary<string, Queue<HTTPRequest>>();
        private static readonly Dictionary<string, HttpClient> sClients = new Dictionary<string, HttpClient>();

        /// <summary>
        /// How many requests run at once against one host and port; the rest wait their turn.
        /// </summary>
        public static byte MaxConnectionPerServer
        {
            get { return sMaxConnectionPerServer; }
            set
            {
                lock (sLock)
                {
                    sMaxConnectionPerServer = value;
                }
                StartWaiting();
            }
        }

        /// <summary>
        /// Nothing is cached here, so the flag only keeps its value.
        /// </summary>
        public static bool IsCachingDisabled { get; set; }

        public static HTTPProxy Proxy { get; set; }

        internal static void SendRequest(HTTPRequest request)
        {
            string server = request.CurrentUri.Authority;
            lock (sLock)
            {
                Queue<HTTPRequest> waiting;
                if (!sWaiting.TryGetValue(server, out waiting))
                {
                    waiting = new Queue<HTTPRequest>();
                    sWaiting[server] = waiting;
                }
                waiting.Enqueue(request);
            }
            StartWaiting();
        }

        internal static void RequestDone(HTTPRequest request)
        {
            lock (sLock)
            {
                sActive[request.CurrentUri.Authority]--;
            }
            StartWaiting();
        }

        private static void StartWaiting()
        {
            List<HTTPRequest> start = new List<HTTPRequest>();
            lock (sLock)
            {
                foreach (KeyValuePair<string, Queue<HTTPRequest>> pair in sWaiting)
                {
                    int active;
                    sActive.TryGetValue(pair.Key, out active);
                    while (pair.Value.Count > 0 && active < Math.Max(1, (int)sMaxConnectionPerServer))
                    {
                        start.Add(pair.Value.Dequeue());
                        active++;
                    }
                    sActive[pair.Key] = active;
                }
            }
            foreach (HTTPRequest request in start)
            {
                Task.Run(request.Process);
            }
        }

        /// <summary>
        /// One client per proxy (none is the common case). Connections are opened by ConnectWithTimeout so each
        /// request's ConnectTimeout applies and can be told apart from its Timeout.
        /// </summary>
        internal static HttpClient GetClient(HTTPProxy proxy)
        {
            string key = proxy == null ? string.Empty : proxy.Address.ToString();
            lock (sLock)
            {
                HttpClient client;
                if (!sClients.TryGetValue(key, out client))
                {
                    SocketsHttpHandler handler = new SocketsHttpHandler();
                    handler.UseCookies = false;
                    handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                    handler.ConnectCallback = ConnectWithTimeout;
                    handler.UseProxy = proxy != null;
                    if (proxy != null)
                    {
                        handler.Proxy = proxy.ToWebProxy();
                    }
                    client = new HttpClient(handler);
                    client.Timeout = Timeout.InfiniteTimeSpan;
                    sClients[key] = client;
                }
                return client;
            }
        }

        private static async ValueTask<System.IO.Stream> ConnectWithTimeout(SocketsHttpConnectionContext context, CancellationToken token)
        {
            HTTPRequest request;
            context.InitialRequestMessage.Options.TryGetValue(HTTPRequest.OptionKey, out request);
            TimeSpan limit = request != null ? request.ConnectTimeout : TimeSpan.Zero;
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (limit > TimeSpan.Zero)
                {
                    timeout.CancelAfter(limit);
                }
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, timeout.Token);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    socket.Dispose();
                    request.ConnectionTimedOut = true;
                    throw new TimeoutException("Connecting to " + context.DnsEndPoint + " timed out.");
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
            return new NetworkStream(socket, true);
        }
    }

    public sealed class HTTPProxy
    {
        public Uri Address { get; private set; }
        public Credentials Credentials { get; private set; }

        /// <summary>
        /// isTransparent is ignored in this stub, unlike BestHTTP, which keeps it as the proxy's
        /// IsTransparent property.
        /// </summary>
        public HTTPProxy(Uri address, Credentials credentials, bool isTransparent)
        {
            Address = address;
            Credentials = credentials;
        }

        internal IWebProxy ToWebProxy()
        {
            WebProxy proxy = new WebProxy(Address);
            if (Credentials != null)
            {
                proxy.Credentials = new NetworkCredential(Credentials.UserName, Credentials.Password);
            }
            return proxy;
        }
    }
}

namespace BestHTTP.Authentication
{
    public sealed class Credentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }

        public Credentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
