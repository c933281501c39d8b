// Stand-in for BestHTTP's Socket.IO packet (BestHTTP.SocketIO.Packet): one received event, whose
// ToString is the Socket.IO event array ["eventName", payload...] exactly as the server sent it.
using System.Collections.Generic;
using BestHTTP.JSON;

namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
        private readonly string text;

        internal Packet(string eventName, string text)
        {
            EventName = eventName;
            this.text = text;
        }

        /// <summary>A packet made here (connect, disconnect, error): ["name", args...].</summary>
        internal static Packet Make(string eventName, params object[] args)
        {
            List<object> all = new List<object> { eventName };
            all.AddRange(args);
            return new Packet(eventName, Json.Encode(all));
        }

        internal string EventName { get; private set; }

        /// <summary>The payload items after the event name, decoded to plain objects (see Json.Decode).</summary>
        internal object[] DecodeArgs()
        {
            List<object> all = Json.Decode(text) as List<object>;
            if (all == null || all.Count < 2) return new object[0];
            return all.GetRange(1, all.Count - 1).ToArray();
        }

        /// <summary>The JSON array ["eventName", payload...] as received.</summary>
        public override string ToString() { return text; }
    }
}
