// Stand-in for the maker's TwoEndpointMemorySimpleStream: two ISimpleStream ends joined in memory.
// What one end sends, the other receives at once, on the sender's thread.
using System;
using TorteDex.Communication;

namespace TorteDex.Common.Filters.Adaptors
{
    public class TwoEndpointMemorySimpleStream
    {
        public TwoEndpointMemorySimpleStream()
        {
            SimpleStream1 = new Endpoint();
            SimpleStream2 = new Endpoint();
            SimpleStream1.Other = SimpleStream2;
            SimpleStream2.Other = SimpleStream1;
        }

        public Endpoint SimpleStream1 { get; private set; }

        public Endpoint SimpleStream2 { get; private set; }

        public class Endpoint : ISimpleStream
        {
            internal Endpoint Other;

            public bool IsOpen { get; private set; }

            public event EventHandler<StreamDataEventArgs> DataReceived;

            public event EventHandler<StreamDataEventArgs> DataSent;

            public void Open()
            {
                IsOpen = true;
            }

            public void Close()
            {
                IsOpen = false;
            }

            public void Send(byte[] data, DateTime timeStamp)
            {
                var args = new StreamDataEventArgs(data, timeStamp);
                var received = Other.DataReceived;
                if (received != null)
                    received(Other, args);
                var sent = DataSent;
                if (sent != null)
                    sent(this, args);
            }
        }
    }
}
