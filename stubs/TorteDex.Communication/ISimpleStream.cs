// Stand-in for the maker's ISimpleStream and StreamDataEventArgs: a two-way stream of bytes that
// reports what it receives and what it sends, each with the time of the transfer.
using System;

namespace TorteDex.Communication
{
    public interface ISimpleStream
    {
        bool IsOpen { get; }

        void Open();

        void Close();

        void Send(byte[] data, DateTime timeStamp);

        event EventHandler<StreamDataEventArgs> DataReceived;

        event EventHandler<StreamDataEventArgs> DataSent;
    }

    public class StreamDataEventArgs : EventArgs
    {
        public StreamDataEventArgs(byte[] data, DateTime timeStamp)
        {
            Data = data;
            TimeStamp = timeStamp;
        }

        public byte[] Data { get; private set; }

        public DateTime TimeStamp { get; private set; }
    }
}
