/*
 * Plays a bootloader device over the raw DeviceSide of a Pty. A background thread reads one byte
 * at a time, answers the first space of a run at the start of a line with the banner, and on each
 * '\n' stores the line and sends whatever the test's function returns for it. Spaces are never
 * kept, so lines reach Received and the function without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace BootloaderProgrammer.Tests
{
    /// <summary>
    /// A device played by the test: it answers every run of spaces with the banner and every
    /// received line with what Reply returns for it (null sends nothing), and keeps the lines.
    /// </summary>
    sealed class ScriptedDevice
    {
        public readonly List<string> Received = new List<string>();
        readonly Func<string, string> reply;
        readonly FileStream port;

        public ScriptedDevice(string deviceSide, Func<string, string> reply)
        {
            this.reply = reply;
            // With a buffer of one byte, each read and write goes straight to the pseudo-terminal.
            port = new FileStream(deviceSide, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(Run) { IsBackground = true }.Start();
        }

        void Run()
        {
            StringBuilder line = new StringBuilder();
            int previous = -1, b;
            try
            {
                // The loop ends when ReadByte returns -1, or through the IOException caught below
                // once the pseudo-terminal is gone.
                while ((b = port.ReadByte()) >= 0)
                {
                    // A run of spaces gets a single banner, since previous holds the last byte
                    // read.
                    if (b == ' ' && line.Length == 0 && previous != ' ')
                        Send("TorteDex Bootloader v.2.1.0.7\r\n");
                    else if (b == '\n')
                    {
                        lock (Received)
                            Received.Add(line.ToString());
                        Send(reply(line.ToString()));
                        line.Clear();
                    }
                    else if (b != ' ')
                        line.Append((char)b);
                    previous = b;
                }
            }
            catch (IOException) { }
        }

        void Send(string s)
        {
            if (s == null)
                return;
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            port.Write(bytes, 0, bytes.Length);
            // Flushes at once so the program sees the reply without waiting for more output.
            port.Flush();
        }
    }
}
