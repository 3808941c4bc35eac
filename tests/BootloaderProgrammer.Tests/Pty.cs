using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace BootloaderProgrammer.Tests
{
    /// <summary>
    /// A pseudo-terminal made by socat: the program opens ProgramSide. Its other end is either the
    /// standard input and output of deviceCommand, or a second pseudo-terminal, DeviceSide, in raw
    /// mode. Opening ProgramSide through SerialPort needs ptyshim.so preloaded.
    /// </summary>
    sealed class Pty : IDisposable
    {
        public readonly string ProgramSide;
        public readonly string DeviceSide;
        readonly Process socat;

        public Pty(string programSide = null, string deviceCommand = null)
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            ProgramSide = programSide ?? Path.Combine(Path.GetTempPath(), "pty-program-" + id);
            DeviceSide = Path.Combine(Path.GetTempPath(), "pty-device-" + id);
            string other = deviceCommand == null ? "pty,raw,echo=0,link=" + DeviceSide : "EXEC:\"" + deviceCommand + "\"";
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + ProgramSide + " " + other) { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(ProgramSide) && (deviceCommand != null || File.Exists(DeviceSide))); i++)
                Thread.Sleep(50);
            if (deviceCommand == null)
                Process.Start(new ProcessStartInfo("stty", "-F " + DeviceSide + " raw -echo") { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>Holds the line: socat is stopped, so nothing passes either way until Dispose.</summary>
        public void Hold()
        {
            Process.Start(new ProcessStartInfo("kill", "-STOP " + socat.Id) { UseShellExecute = false }).WaitForExit();
        }

        public void Dispose()
        {
            if (!socat.HasExited)
                socat.Kill();
            socat.WaitForExit();
            File.Delete(ProgramSide);
            File.Delete(DeviceSide);
        }
    }
}
