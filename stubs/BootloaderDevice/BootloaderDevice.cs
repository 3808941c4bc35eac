/*
 * Stand-in for the sensor's bootloader, a device that cannot be had here. It reads the bytes the
 * program sends on its standard input and answers on its standard output; start.sh joins both to a
 * pseudo-terminal. It answers from what it receives:
 *  - in firmware mode only "$VNFWU*XX" is understood; it moves the device into bootloader mode;
 *  - in bootloader mode a run of spaces is answered with the banner;
 *  - each "$VNBLD,<record>*CRC" frame has its CRC-16 and the record's own checksum checked and is
 *    answered with "$VNBLD,<error code>*CRC" (00 accepted, 01 bad CRC, 02 bad record checksum);
 *    accepted records are appended, with their ':', to the output file;
 *  - "$VNRST" restarts the device into firmware mode.
 * Usage: BootloaderDevice.exe <output file> [--firmware]; what it does is logged on stderr.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BootloaderProgrammer;

namespace BootloaderDevice
{
    static class Program
    {
        const string Banner = "TorteDex Bootloader v.1.0.0.0";

        static Stream output = Console.OpenStandardOutput();
        static string outFile;
        static bool bootloader;

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BootloaderDevice.exe <output file> [--firmware]");
                return 2;
            }
            Stream input = Console.OpenStandardInput();
            outFile = args[0];
            bootloader = !args.Contains("--firmware");
            File.WriteAllText(outFile, "");
            Console.Error.WriteLine("Device started in " + (bootloader ? "bootloader" : "firmware") + " mode");

            StringBuilder line = new StringBuilder();
            int previous = -1;
            int b;
            while ((b = input.ReadByte()) >= 0)
            {
                if (b == ' ' && line.Length == 0)
                {
                    if (bootloader && previous != ' ')
                        Send(Banner + "\r\n");
                }
                else if (b == '\n')
                {
                    Handle(line.ToString().Trim());
                    line.Clear();
                }
                else if (b != '\r')
                    line.Append((char)b);
                previous = b;
            }
            return 0;
        }

        static void Send(string s)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            output.Write(bytes, 0, bytes.Length);
            output.Flush();
        }

        static void Handle(string frame)
        {
            int start = frame.IndexOf('$');
            int end = frame.LastIndexOf('*');
            if (start < 0 || end < start)
                return;
            string content = frame.Substring(start + 1, end - start - 1);
            byte[] check = VNUtil.HexToBytes(frame.Substring(end + 1));
            Console.Error.WriteLine("<- " + frame);

            if (content == "VNFWU")
            {
                if (check.Length == 1 && check[0] == VNUtil.calcChecksum(content) && !bootloader)
                {
                    bootloader = true;
                    Send(VNUtil.CommandString("VNFWU", VNUtil.ChecksumType.Checksum_8bit));
                }
            }
            else if (content == "VNRST" && bootloader)
            {
                bootloader = false;
                Console.Error.WriteLine("Reset into firmware mode");
            }
            else if (content.StartsWith("VNBLD,") && bootloader)
            {
                int error = 0;
                if (check.Length != 2 || ((check[0] << 8) | check[1]) != VNUtil.calcCRC16(content))
                    error = 1;
                else
                {
                    string record = content.Substring(6);
                    byte[] bytes = VNUtil.HexToBytes(record);
                    if (record.Length != 2 * bytes.Length || bytes.Length < 5 || VNUtil.calcIHexChecksum(bytes) != 0)
                        error = 2;
                    else
                        File.AppendAllText(outFile, ":" + record + "\n");
                }
                Send(VNUtil.CommandString("VNBLD," + VNUtil.IntToHex(error, 2), VNUtil.ChecksumType.CRC_16bit));
            }
        }
    }
}
