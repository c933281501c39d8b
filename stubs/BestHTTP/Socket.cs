// Stand-in for BestHTTP's Socket.IO socket (BestHTTP.SocketIO.Socket) and its event types and
// callback delegate (BestHTTP.SocketIO.Events): the default-namespace socket of a SocketManager,
// with its own table of listeners. Callbacks run on the engine's frame loop thread.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO.Events
{
    /// <summary>The socket's own events: Connect (also after each reconnection), Disconnect, Error.</summary>
    public enum SocketIOEventTypes { Connect, Disconnect, Error }

    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public sealed class Socket
    {
        internal const string ConnectName = "connect", DisconnectName = "disconnect", ErrorName = "error";

        private sealed class Listener
        {
            public SocketIOCallback Callback;
            public bool Once, Removed;
        }

        private readonly SocketManager manager;
        private readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

        internal Socket(SocketManager manager) { this.manager = manager; }

        internal static string NameOf(SocketIOEventTypes type)
        {
            switch (type)
            {
                case SocketIOEventTypes.Connect: return ConnectName;
                case SocketIOEventTypes.Disconnect: return DisconnectName;
                case SocketIOEventTypes.Error: return ErrorName;
                default: throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>Adds a callback for a server event.</summary>
        public void On(string eventName, SocketIOCallback callback) { Add(eventName, callback, false); }

        /// <summary>Adds a callback for Connect, Disconnect or Error.</summary>
        public void On(SocketIOEventTypes type, SocketIOCallback callback) { Add(NameOf(type), callback, false); }

        /// <summary>Adds a callback that is removed after its first call.</summary>
        public void Once(string eventName, SocketIOCallback callback) { Add(eventName, callback, true); }

        /// <summary>Removes every callback of the event.</summary>
        public void Off(string eventName)
        {
            lock (listeners)
            {
                List<Listener> list;
                if (eventName == null || !listeners.TryGetValue(eventName, out list)) return;
                foreach (Listener l in list) l.Removed = true;
                listeners.Remove(eventName);
            }
        }

        /// <summary>Removes that callback (an equal delegate: same method on the same object) from the event.</summary>
        public void Off(string eventName, SocketIOCallback callback)
        {
            lock (listeners)
            {
                List<Listener> list;
                if (eventName == null || !listeners.TryGetValue(eventName, out list)) return;
                foreach (Listener l in list) if (l.Callback == callback) l.Removed = true;
                list.RemoveAll(l => l.Removed);
                if (list.Count == 0) listeners.Remove(eventName);
            }
        }

        /// <summary>
        /// Sends the event with its arguments (each written as JSON by BestHTTP.JSON.Json; none: the bare
        /// event). Never blocks; dropped while the manager is not connected.
        /// </summary>
        public void Emit(string eventName, params object[] args)
        {
            if (string.IsNullOrEmpty(eventName)) throw new ArgumentException("eventName");
            manager.Send(eventName, args ?? new object[0]);
        }

        /// <summary>Disconnects and closes the manager: no more reconnections or callbacks.</summary>
        public void Disconnect() { manager.Close(); }

        private void Add(string eventName, SocketIOCallback callback, bool once)
        {
            if (eventName == null) throw new ArgumentNullException("eventName");
            if (callback == null) throw new ArgumentNullException("callback");
            lock (listeners)
            {
                List<Listener> list;
                if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<Listener>();
                list.Add(new Listener { Callback = callback, Once = once });
            }
        }

        /// <summary>
        /// Calls the event's callbacks in the order they were added (on the frame loop thread). A callback
        /// removed by an earlier one is skipped; one that throws does not stop the others, and its
        /// exception is rethrown once all have run.
        /// </summary>
        internal void Dispatch(Packet packet)
        {
            Listener[] snapshot;
            lock (listeners)
            {
                List<Listener> list;
                if (!listeners.TryGetValue(packet.EventName, out list)) return;
                snapshot = list.ToArray();
            }
            object[] args = null;
            List<Exception> errors = null;
            foreach (Listener l in snapshot)
            {
                lock (listeners)
                {
                    if (l.Removed) continue;
                    if (l.Once)
                    {
                        l.Removed = true;
                        List<Listener> list;
                        if (listeners.TryGetValue(packet.EventName, out list) && list.Remove(l) && list.Count == 0) listeners.Remove(packet.EventName);
                    }
                }
                if (args == null) args = packet.DecodeArgs();
                try { l.Callback(this, packet, args); }
                catch (Exception e) { (errors ?? (errors = new List<Exception>())).Add(e); }
            }
            if (errors == null) return;
            if (errors.Count == 1) ExceptionDispatchInfo.Capture(errors[0]).Throw();
            throw new AggregateException(errors);
        }
    }
}
