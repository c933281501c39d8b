// Stand-in for BestHTTP's Socket.IO manager (BestHTTP.SocketIO.SocketManager, SocketOptions and
// BestHTTP.SocketIO.Transports.TransportTypes). The network work is done by the NuGet package
// SocketIOClient; every callback is handed to the engine's frame loop (UnityEngine.FrameLoop.Post).
using System;
using System.Collections.Specialized;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.JSON;
using BestHTTP.SocketIO.Transports;
using SocketIOClient;
using SocketIOClient.Common;

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes { Polling, WebSocket }
}

namespace BestHTTP.SocketIO
{
    public sealed class SocketOptions
    {
        /// <summary>WebSocket (default) or Polling (HTTP long-polling, upgraded to WebSocket when it can). Read by Open.</summary>
        public TransportTypes ConnectWith = TransportTypes.WebSocket;
        /// <summary>Wait between connection attempts (1 s).</summary>
        public TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(1);
        /// <summary>Limit of one connection attempt (5 s).</summary>
        public TimeSpan Timeout = TimeSpan.FromSeconds(5);
    }

    /// <summary>
    /// One connection to a Socket.IO server. The Uri's path is the Socket.IO path
    /// (http://host:9999/api-gateway/ → server http://host:9999, path /api-gateway/); its query is sent.
    /// Open connects in the background and keeps retrying (forever) while the server can't be reached or
    /// after the connection is lost; each connection raises Connect. Close ends it all.
    /// </summary>
    public sealed class SocketManager
    {
        public enum States { Initial, Opening, Open, Reconnecting, Closed }

        // One attempt's client; Up once its connection is established (Connect raised).
        private sealed class Link
        {
            public SocketIOClient.SocketIO Client;
            public bool Up;
            public Task Sending = Task.CompletedTask;
            public readonly TaskCompletionSource<string> Lost = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private readonly object gate = new object();
        private readonly Uri server;
        private readonly string path;
        private readonly NameValueCollection query;
        private readonly SocketOptions options;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private volatile States state = States.Initial;
        private volatile bool closed;
        private Link current;
        private bool errorRaised;

        public SocketManager(Uri uri, SocketOptions options)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            this.options = options ?? new SocketOptions();
            server = new Uri(uri.GetLeftPart(UriPartial.Authority));
            path = uri.AbsolutePath.Length > 1 ? uri.AbsolutePath : "/socket.io/";
            query = uri.Query.Length > 1 ? System.Web.HttpUtility.ParseQueryString(uri.Query) : null;
            Socket = new Socket(this);
        }

        /// <summary>The default namespace's socket.</summary>
        public Socket Socket { get; private set; }

        public States State { get { return state; } }

        /// <summary>Starts connecting in the background and returns at once. Only the first call counts.</summary>
        public void Open()
        {
            lock (gate)
            {
                if (state != States.Initial) return;
                state = States.Opening;
            }
            Task.Run(async () =>
            {
                try { await Run(stop.Token).ConfigureAwait(false); }
                catch (Exception e) { lock (gate) { if (!closed) Raise(Packet.Make(Socket.ErrorName, e.Message)); } }
            });
        }

        /// <summary>Disconnects and stops for good: no more retries and no more callbacks. Returns at once.</summary>
        public void Close()
        {
            Link link;
            lock (gate)
            {
                if (closed) return;
                closed = true;
                state = States.Closed;
                link = current;
                current = null;
            }
            stop.Cancel();
            if (link != null) DisposeLater(link);
        }

        private async Task Run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Link link = new Link();
                link.Client = CreateClient(link);
                lock (gate)
                {
                    if (closed) { DisposeLater(link); return; }
                    current = link;
                }
                string failure = null;
                // A token per attempt: whatever registers on it goes away with it (not on the long-lived one).
                using (CancellationTokenSource attempt = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    try
                    {
                        await link.Client.ConnectAsync(attempt.Token).ConfigureAwait(false);
                        if (!link.Client.Connected) failure = "not connected";
                    }
                    catch (Exception e) { failure = e.Message; }
                    if (token.IsCancellationRequested) return;

                    if (failure == null)
                    {
                        lock (gate) { if (!closed) { MarkUp(link); errorRaised = false; } }
                        Task stopped = Task.Delay(System.Threading.Timeout.Infinite, attempt.Token);
                        if (await Task.WhenAny(link.Lost.Task, stopped).ConfigureAwait(false) == stopped) return;
                        failure = link.Lost.Task.Result;
                    }
                }
                lock (gate)
                {
                    if (closed) return;
                    current = null;
                    if (link.Up)
                    {
                        state = States.Reconnecting;
                        Raise(Packet.Make(Socket.DisconnectName, failure));
                    }
                    else if (!errorRaised)
                    {
                        errorRaised = true;
                        Raise(Packet.Make(Socket.ErrorName, failure));
                    }
                }
                DisposeLater(link);
                try { await Task.Delay(options.ReconnectionDelay, token).ConfigureAwait(false); }
                catch (OperationCanceledException) { return; }
            }
        }

        private SocketIOClient.SocketIO CreateClient(Link link)
        {
            bool ws = options.ConnectWith == TransportTypes.WebSocket;
            SocketIOClient.SocketIO c = new SocketIOClient.SocketIO(server, new SocketIOOptions
            {
                Path = path,
                Query = query,
                Transport = ws ? TransportProtocol.WebSocket : TransportProtocol.Polling,
                AutoUpgrade = !ws,
                Reconnection = false, // the retry loop is Run's
                ConnectionTimeout = options.Timeout,
            }, services => { });
            c.OnConnected += (s, e) => { lock (gate) { if (!closed && current == link) MarkUp(link); } };
            c.OnDisconnected += (s, reason) => link.Lost.TrySetResult(reason ?? "disconnected");
            c.OnError += (s, message) =>
            {
                lock (gate)
                {
                    if (closed || current != link || errorRaised) return;
                    errorRaised = true;
                    Raise(Packet.Make(Socket.ErrorName, message));
                }
            };
            c.OnAny((name, ctx) =>
            {
                lock (gate)
                {
                    if (closed || current != link) return Task.CompletedTask;
                    MarkUp(link); // Connect always comes before the connection's first event
                    Raise(new Packet(name, ctx.RawText ?? Json.Encode(new object[] { name })));
                }
                return Task.CompletedTask;
            });
            return c;
        }

        // Under gate: the link's connection is up; raise Connect once for it.
        private void MarkUp(Link link)
        {
            if (link.Up) return;
            link.Up = true;
            state = States.Open;
            Raise(Packet.Make(Socket.ConnectName));
        }

        // Under gate (keeps the order): the socket's callbacks for the packet run on the frame loop,
        // unless the manager is closed by then.
        private void Raise(Packet packet)
        {
            UnityEngine.FrameLoop.Post(() => { if (!closed) Socket.Dispatch(packet); });
        }

        internal void Send(string eventName, object[] args)
        {
            object[] data = new object[args.Length];
            for (int i = 0; i < args.Length; i++) data[i] = JsonSerializer.Deserialize<JsonElement>(Json.Encode(args[i]));
            Link link;
            lock (gate) link = !closed && current != null && current.Up ? current : null;
            if (link == null) return; // not connected: dropped
            lock (link)
            {
                link.Sending = link.Sending.ContinueWith(async _ =>
                {
                    try
                    {
                        if (data.Length == 0) await link.Client.EmitAsync(eventName).ConfigureAwait(false);
                        else await link.Client.EmitAsync(eventName, data).ConfigureAwait(false);
                    }
                    catch (Exception) { } // connection gone: dropped
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default).Unwrap();
            }
        }

        private static void DisposeLater(Link link)
        {
            Task.Run(async () =>
            {
                try { if (link.Up && link.Client.Connected) await link.Client.DisconnectAsync().WaitAsync(TimeSpan.FromSeconds(2)).ConfigureAwait(false); }
                catch (Exception) { }
                try { link.Client.Dispose(); } catch (Exception) { }
            });
        }
    }
}
