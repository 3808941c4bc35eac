/*
 * Builds and checks the serial command frames. CommandString wraps a command as "$content*check"
 * and a newline, using either calcChecksum, an XOR of the ASCII bytes, or calcCRC16. ParseCommand
 * elsewhere uses HexToBytes and the same two checks to verify replies, so frames going out and
 * coming in must use the same algorithms. calcIHexChecksum and the hex formatters are small
 * helpers that share the same byte handling.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BootloaderProgrammer
{
    class VNUtil
    {
        public enum ChecksumType
        {
            None,
            Checksum_8bit,
            CRC_16bit
        }

        /// <summary>
        /// The check is computed over s only, not the '$' or '*'. The 8-bit form adds two hex
        /// digits and the CRC form adds four, always uppercase and padded with zeros.
        /// </summary>
        public static string CommandString(string s, ChecksumType ct)
        {
            string str = "$" + s + "*";
            switch (ct)
            {
                case ChecksumType.Checksum_8bit:
                    str += UIntToHex(calcChecksum(s), 2);
                    break;
                case ChecksumType.CRC_16bit:
                    str += UIntToHex(calcCRC16(s), 4);
                    break;
                case ChecksumType.None:
                default:
                    break;
            }
            str += "\n";
            return str;

        }

        /// <summary>
        /// Reads pairs of hex digits, moving past any other character one at a time: "A1 B2" gives
        /// {0xA1, 0xB2}, "xAB" gives {0xAB}, and the last digit of "ABC" is dropped.
        /// </summary>
        public static byte[] HexToBytes(string s)
        {
            List<byte> bytes = new List<byte>();

            //go through string skipping last character if only 1 digit remains
            for (int i = 0; i < s.Length - 1; i++)
            {
                char high = s[i];
                char low = s[i + 1];

                if ((high >= '0' && high <= '9') || (high >= 'A' && high <= 'F') || (high >= 'a' && high <= 'f'))
                {
                    if ((low >= '0' && low <= '9') || (low >= 'A' && low <= 'F') || (low >= 'a' && low <= 'f'))
                    {
                        bytes.Add(Convert.ToByte(s.Substring(i, 2), 16));
                        // Together with the loop's own i++, this moves past both digits of the
                        // pair just read.
                        i = i + 1;
                    }
                }
            }

            return bytes.ToArray();
        }

        /******************************************************************************/
        public static ushort calcCRC16(string s)
        {
            return calcCRC16(Encoding.ASCII.GetBytes(s));
        }
        public static ushort calcCRC16(byte[] b)
        {
            return calcCRC16(b, 0, b.Length);
        }
        /// <summary>
        /// Starts at 0 and folds in one byte per pass with a byte swap followed by XOR and shift
        /// steps; for empty input the result stays 0.
        /// </summary>
        public static ushort calcCRC16(byte[] b, int offset, int length)
        {
            ushort crc16 = 0;

            for (int i = 0; i < length; ++i)
            {
                // cpu independend version of crc=(crc<<8) | (crc>>8);
                crc16 = (ushort)((crc16 >> 8) | (crc16 << 8));
                crc16 ^= b[i + offset];
                crc16 ^= (ushort)((crc16 & 0xff) >> 4);
                crc16 ^= (ushort)((crc16 << 8) << 4);
                crc16 ^= (ushort)(((crc16 & 0xff) << 4) << 1);
            }

            return crc16;
        }

        /******************************************************************************/
        public static byte calcChecksum(byte[] b)
        {
            return calcChecksum(b, 0, b.Length);
        }
        /// <summary>
        /// XOR of the bytes in the range; XOR-ing the same byte in twice cancels it out, and an
        /// empty range gives 0.
        /// </summary>
        public static byte calcChecksum(byte[] b, int offset, int length)
        {
            byte checksum = 0;

            for (int i = 0; i < length; i++)
            {
                checksum ^= b[i + offset];
            }

            return checksum;
        }
        public static byte calcChecksum(string s)
        {
            // Removes a leading '$' and a trailing '*', so the bare content and the framed form
            // give the same checksum.
            if (s.Length > 0 && s[0] == '$')
                s = s.Substring(1);
            if (s.Length > 0 && s[s.Length - 1] == '*')
                s = s.Substring(0, s.Length - 1);

            // convert to byte array
            byte[] b = Encoding.ASCII.GetBytes(s);

            return VNUtil.calcChecksum(b);
        }

        /******************************************************************************/
        public static byte calcIHexChecksum(byte[] b)
        {
            return calcIHexChecksum(b, 0, b.Length);
        }
        /// <summary>
        /// Returns the two's complement of the byte sum, so that adding it to the sum gives 0
        /// modulo 256: {0x01} gives 0xFF.
        /// </summary>
        public static byte calcIHexChecksum(byte[] b, int offset, int length)
        {
            byte sum = 0;

            for (int i = 0; i < length; i++)
                sum = (byte)(sum + b[i + offset]);

            return (byte)((256 - sum) & 0xFF);
        }
        public static byte calcIHexChecksum(string s)
        {
            // Sums the ASCII codes of the characters; it does not decode the string as pairs of
            // hex digits.
            return VNUtil.calcIHexChecksum(Encoding.ASCII.GetBytes(s));
        }

        /******************************************************************************/
        public static string IntToHex(int i, int pad)
        {
            return i.ToString("X").PadLeft(pad, '0');
        }
        public static string UIntToHex(uint u, int pad)
        {
            // Pads but never cuts: UIntToHex(0x1A, 4) gives "001A", and a value wider than pad
            // keeps all its digits.
            return u.ToString("X").PadLeft(pad, '0');
        }
    }
}
