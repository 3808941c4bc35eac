// Stand-in for the maker's "safe" simple stream: a view of another stream that several threads
// may send through at once (one send at a time); its events are the other stream's events.
using System;

namespace TorteDex.Communication
{
    public class SafeSimpleStream : ISimpleStream
    {
        private readonly ISimpleStream _stream;
        private readonly object _sendLock = new object();

        public SafeSimpleStream(ISimpleStream stream)
        {
            _stream = stream;
        }

        public bool IsOpen
        {
            get { return _stream.IsOpen; }
        }

        public void Open()
        {
            _stream.Open();
        }

        public void Close()
        {
            _stream.Close();
        }

        public void Send(byte[] data, DateTime timeStamp)
        {
            lock (_sendLock)
                _stream.Send(data, timeStamp);
        }

        public event EventHandler<StreamDataEventArgs> DataReceived
        {
            add { _stream.DataReceived += value; }
            remove { _stream.DataReceived -= value; }
        }

        public event EventHandler<StreamDataEventArgs> DataSent
        {
            add { _stream.DataSent += value; }
            remove { _stream.DataSent -= value; }
        }
    }
}
