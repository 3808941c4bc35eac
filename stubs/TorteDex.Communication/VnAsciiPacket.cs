// Stand-in for the maker's VnAsciiPacket: the sensor's text frames "$BODY*CS". CS is two hex
// digits of the XOR checksum, four of the CRC-16 (both as VNUtil computes them), or "XX" for an
// unchecked frame.
using System;
using System.Globalization;
using System.Text;
using BootloaderProgrammer;

namespace TorteDex.Communication
{
    public class VnAsciiPacket
    {
        /// <summary>
        /// The CRC-16 of a command as four hex digits; a leading '$' and a trailing '*' are not
        /// part of it.
        /// </summary>
        public string ComputeChecksumString(string text)
        {
            if (text.StartsWith("$"))
                text = text.Substring(1);
            if (text.EndsWith("*"))
                text = text.Substring(0, text.Length - 1);
            return VNUtil.UIntToHex(VNUtil.calcCRC16(text), 4);
        }

        /// <summary>
        /// The frame of a body with the XOR checksum, ended by CR LF.
        /// </summary>
        public static byte[] Frame(string body)
        {
            return Encoding.ASCII.GetBytes(VNUtil.CommandString(body, VNUtil.ChecksumType.Checksum_8bit).TrimEnd('\n') + "\r\n");
        }

        /// <summary>
        /// The body of a frame whose check holds; false for anything else.
        /// </summary>
        public static bool TryParse(string line, out string body)
        {
            body = null;
            line = line.Trim();
            int star = line.LastIndexOf('*');
            if (!line.StartsWith("$") || star < 0)
                return false;
            string content = line.Substring(1, star - 1);
            string check = line.Substring(star + 1);
            uint value;
            bool isHex = uint.TryParse(check, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
            if (check == "XX"
                || (isHex && check.Length == 2 && value == VNUtil.calcChecksum(Encoding.ASCII.GetBytes(content)))
                || (isHex && check.Length == 4 && value == VNUtil.calcCRC16(content)))
            {
                body = content;
                return true;
            }
            return false;
        }
    }
}
