/*
 * Wraps a BinaryReader so that multi-byte numbers stored most-significant byte first can be
 * decoded with BitConverter.
 */
using System;
using System.IO;

namespace TorteDex.SensorExplorer.Packaging
{
    public class BigEndianReader
    {
        private readonly BinaryReader _baseReader;

        public Stream BaseStream
        {
            get { return _baseReader.BaseStream; }
        }

        public BigEndianReader(BinaryReader baseReader)
        {
            _baseReader = baseReader;
        }

        public short ReadInt16()
        {
            return BitConverter.ToInt16(ReadBigEndianBytes(2), 0);
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadBigEndianBytes(2), 0);
        }

        public uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadBigEndianBytes(4), 0);
        }

        public Single ReadSingle()
        {
            return BitConverter.ToSingle(ReadBigEndianBytes(4), 0);
        }

        public byte[] ReadBigEndianBytes(int count)
        {
            byte[] buffer = new byte[count];

            // Bytes are stored back to front. For count 2, reading 0x01 and then 0x02 gives buffer
            // {0x02, 0x01}, which a little-endian BitConverter reads as 0x0102.
            for (int i = count - 1; i >= 0; i--) {
                buffer[i] = _baseReader.ReadByte();
            }

            return buffer;
        }

        /// <summary>
        /// This passes the bytes through in stream order, with no reversal.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            return _baseReader.ReadBytes(count);
        }

        public void Close()
        {
            _baseReader.Close();
        }
    }
}
