/*
 * Listens on a UDP port bound to every local address and turns each datagram whose length is
 * exactly four bytes per configured stream name into a float array, raised through DataReceived.
 * Connect starts an asynchronous receive loop: each completion callback handles one packet, then
 * posts the next receive. Disconnect closes the client, and the pending receive then throws
 * ObjectDisposedException, which ends the loop. Packets of any other length are dropped without
 * notice.
 */
namespace TorteDex.SensorExplorer.Packaging
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    internal class UdpPortDevice
    {
        private readonly UdpClient _udpClient;
        private readonly int _portNumber;
        private readonly string[] _dataStreamNames;
        private IPEndPoint _ipEndPoint;

        public event EventHandler<UdpPortDeviceDataReceivedEventArgs> DataReceived;

        public UdpPortDevice(int portNumber, string[] dataStreamNames)
        {
            _portNumber = portNumber;
            _dataStreamNames = dataStreamNames;
            _ipEndPoint = new IPEndPoint(IPAddress.Any, _portNumber);
            // The socket is bound here in the constructor, so a port already in use fails at
            // construction rather than in Connect.
            _udpClient = new UdpClient(_ipEndPoint);
        }

        public void Connect()
        {
            _udpClient.BeginReceive(ReceiveAsyncUdpDataPacket, null);
        }

        public void Disconnect()
        {
            _udpClient.Close();
        }

        public void ReceiveAsyncUdpDataPacket(IAsyncResult ar)
        {
            byte[] receiveData;
            try
            {
                // EndReceive overwrites _ipEndPoint with the sender's address on every packet.
                receiveData = _udpClient.EndReceive(ar, ref _ipEndPoint);
            }
            catch (ObjectDisposedException)
            {
                // Disconnected: the client was closed under the receive.
                return;
            }

            // With three stream names a packet must be exactly 12 bytes; a 13-byte packet is
            // skipped, but the loop still posts the next receive below.
            if (receiveData.Length == _dataStreamNames.Length*4)
            {
                // The values are read in order through BigEndianReader, one ReadSingle per stream
                // name.
                var udpTransmissionByteReader = new BigEndianReader(new BinaryReader(new MemoryStream(receiveData)));
                var floats = new List<float>();

                for (int i = 0; i < _dataStreamNames.Length; i++)
                {
                    floats.Add(udpTransmissionByteReader.ReadSingle());
                    
                }
                
                // The event fires on the thread running the receive callback, before the next
                // receive is posted.
                OnDataReceived(floats.ToArray());
            }

            _udpClient.BeginReceive(ReceiveAsyncUdpDataPacket, null);
        }

        private void OnDataReceived(float[] data)
        {
            if (this.DataReceived != null)
            {
                this.DataReceived(this, new UdpPortDeviceDataReceivedEventArgs(data));
            }
        }
    }
}
