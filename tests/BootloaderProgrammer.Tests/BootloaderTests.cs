/*
 * Drives the bootloader programmer against serial devices on pseudo-terminals: a device program
 * started for the test, a ScriptedDevice whose replies the test writes, or no device at all. Tests
 * go either through the form, reading its private controls and calling its private handlers by
 * reflection, or straight to Bootloader.LoadRecordStrings and Bootloader.ProgramRecords through
 * the Program helper. Each Pty is disposed at the end of its test, which stops socat and deletes
 * its links. The device program writes every record it receives into an output file, which a test
 * compares with what was sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BootloaderProgrammer.Tests
{
    public class BootloaderTests
    {
        /// <summary>
        /// Record lines that LoadRecordStrings accepts; it returns them without the leading ':'
        /// (see the first test), while the device program writes them to its output file with the
        /// ':', so this array itself is the expected output.
        /// </summary>
        static readonly string[] Records =
        {
            ":10000006000102030405060708090A0B0C0D0E0F72",
            ":020000070102F4",
            ":03010000090807E4",
            ":00000001FF",
        };

        /// <summary>
        /// Reads a private instance field of the form by name; a wrong name makes GetField return
        /// null, and GetValue then throws a NullReferenceException.
        /// </summary>
        static T Field<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Runs a private event handler as the form would on the event, with a null sender and
        /// EventArgs.Empty; an exception from the handler comes back wrapped in a
        /// TargetInvocationException.
        /// </summary>
        static void Call(Form1 form, string handler)
        {
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        static string WriteFile(params string[] lines)
        {
            // GetTempFileName creates an empty file; appending ".vnx" gives a second, new path,
            // and only that one gets the lines.
            string path = Path.GetTempFileName() + ".vnx";
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>The stand-in bootloader device behind a new pseudo-terminal.</summary>
        static Pty DeviceOnPty(string output, string mode = "")
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BootloaderDevice.exe");
            // With a device command, socat joins ProgramSide to that process's standard input and
            // output, and the Pty constructor only waits for the ProgramSide link.
            Pty pty = new Pty(null, "mono " + exe + " " + output + " " + mode);
            // The link can exist before the device program is up, so the half-second pause gives
            // it time to start before a test opens the port.
            Thread.Sleep(500);
            return pty;
        }

        static List<string> Program(string port, List<string> records, List<string> alerts, List<string> status = null)
        {
            // Messages of level 1 go to alerts and every other level to status, or into a
            // discarded list when no status list is passed, in which case null is returned;
            // progress reports are ignored.
            Bootloader.ProgramRecords(port, 115200, 115200, records,
                (s, level) => (level == 1 ? alerts : status ?? new List<string>()).Add(s), p => { });
            return status;
        }

        [Fact]
        public void OpeningAFileKeepsItsValidRecordsAndEnablesProgram()
        {
            // The blank line between the records is dropped on loading, as the expected list below
            // shows.
            string file = WriteFile(Records[0], "", Records[3]);
            Form1 form = new Form1();
            TextBox fileBox = Field<TextBox>(form, "textBoxFile");
            Button program = Field<Button>(form, "buttonProgram");

            // Setting the path alone enables or disables the Program button; no handler is called
            // for it.
            fileBox.Text = file;
            Assert.True(program.Enabled);
            Assert.Equal(new[] { Records[0].Substring(1), Records[3].Substring(1) }, Bootloader.LoadRecordStrings(file));

            fileBox.Text = file + ".missing";
            Assert.False(program.Enabled);
        }

        /// <summary>
        /// Each bad line follows a valid one, so the ArgumentException can only come from the check
        /// named beside it.
        /// </summary>
        [Theory]
        [InlineData(":00000001F")]      // shorter than a record
        [InlineData("X00000001FF")]     // no ':'
        [InlineData(":00010001FE")]     // address on a record that is not data
        [InlineData(":01000000FF")]     // byte count does not match the data
        [InlineData(":00000001FE")]     // checksum
        [InlineData(":0000000GFF")]     // not hex
        public void EveryRecordCheckRejectsTheFile(string bad)
        {
            Assert.Throws<ArgumentException>(() => Bootloader.LoadRecordStrings(WriteFile(":00000001FF", bad)));
        }

        [Fact]
        public void ProgramButtonWritesEveryRecordIntoTheDevice()
        {
            string output = Path.GetTempFileName();
            using (Pty pty = DeviceOnPty(output))
            {
                Form1 form = new Form1();
                ComboBox port = Field<ComboBox>(form, "comboBoxPort");
                Field<TextBox>(form, "textBoxFile").Text = WriteFile(Records);
                // Items.Add returns the new index, so the pseudo-terminal becomes the selected
                // port even though it is not among the machine's ports.
                port.SelectedIndex = port.Items.Add(pty.ProgramSide);

                // The assertions follow right after the handler, so it has to finish the whole
                // programming run before it returns.
                Call(form, "buttonProgram_Click");

                Assert.Equal("All data programmed successfully", form.toolStripStatusLabel1.Text);
                Assert.Equal(100, form.toolStripProgressBar1.Value);
                Assert.Equal(Records, File.ReadAllLines(output));
                Assert.True(Field<Button>(form, "buttonProgram").Enabled);
            }
        }

        [Fact]
        public void ADeviceInFirmwareModeIsSwitchedIntoItsBootloader()
        {
            string output = Path.GetTempFileName();
            List<string> alerts = new List<string>();
            using (Pty pty = DeviceOnPty(output, "--firmware"))
            {
                // The device starts in firmware mode; ProgramRecords takes the records without
                // their ':'.
                List<string> status = Program(pty.ProgramSide, Records.Select(r => r.Substring(1)).ToList(), alerts, new List<string>());

                Assert.Empty(alerts);
                Assert.Contains("Found bootloader version 1.0.0.0", status);
                Assert.Equal("All data programmed successfully", status.Last());
                Assert.Equal(Records, File.ReadAllLines(output));
            }
        }

        [Fact]
        public void WithoutADeviceOrAPortNothingIsProgrammed()
        {
            List<string> alerts = new List<string>();
            // A Pty with no device command joins ProgramSide to a second pseudo-terminal that
            // nothing reads, so no banner ever arrives.
            using (Pty pty = new Pty())
                Program(pty.ProgramSide, new List<string> { "00000001FF" }, alerts);
            Program("/dev/no-such-port", new List<string> { "00000001FF" }, alerts);

            // One alert per run, in run order: the silent line fails to enter the bootloader, and
            // the missing path fails to open.
            Assert.Equal(new[] { "Unable to enter bootloader", "Unable to open port /dev/no-such-port" }, alerts);
        }

        [Fact]
        public void ADeviceErrorABadReplyOrNoReplyResendsTheRecord()
        {
            List<string> alerts = new List<string>();
            int frames = 0;
            using (Pty pty = new Pty())
            {
                // Only $VNBLD lines are answered and frames counts them, so the first record gets,
                // in order, a device error, a reply with a bad checksum, and no reply; from the
                // fourth frame on every frame is acknowledged.
                ScriptedDevice device = new ScriptedDevice(pty.DeviceSide, line =>
                {
                    if (!line.StartsWith("$VNBLD"))
                        return null;
                    switch (++frames)
                    {
                        case 1: return VNUtil.CommandString("VNBLD,03", VNUtil.ChecksumType.CRC_16bit);
                        case 2: return "$VNBLD,00*0000\n";
                        case 3: return null;
                        default: return VNUtil.CommandString("VNBLD,00", VNUtil.ChecksumType.CRC_16bit);
                    }
                });
                // So the first record is sent four times before the second one, and a VNRST
                // follows, as the expected list shows.
                List<string> status = Program(pty.ProgramSide, new List<string> { "0300000000000000", "00000001FF" }, alerts, new List<string>());
                // The device thread stores lines on its own, so the pause gives it time to store
                // the last one before Received is read.
                Thread.Sleep(300);

                Assert.Empty(alerts);
                Assert.Equal(new[]
                {
                    VNUtil.CommandString("VNBLD,0300000000000000", VNUtil.ChecksumType.CRC_16bit).Trim(),
                    VNUtil.CommandString("VNBLD,0300000000000000", VNUtil.ChecksumType.CRC_16bit).Trim(),
                    VNUtil.CommandString("VNBLD,0300000000000000", VNUtil.ChecksumType.CRC_16bit).Trim(),
                    VNUtil.CommandString("VNBLD,0300000000000000", VNUtil.ChecksumType.CRC_16bit).Trim(),
                    VNUtil.CommandString("VNBLD,00000001FF", VNUtil.ChecksumType.CRC_16bit).Trim(),
                    VNUtil.CommandString("VNRST", VNUtil.ChecksumType.CRC_16bit).Trim(),
                }, device.Received.Where(l => l.StartsWith("$VN")));
                Assert.Equal("Program CRC verification succeeded", status[status.Count - 2]);
                Assert.Equal("All data programmed successfully", status.Last());
            }
        }

        [Fact]
        public void ADeviceThatGoesAwayEndsTheRunWithAnAlert()
        {
            List<string> alerts = new List<string>();
            using (Pty pty = new Pty())
            {
                // This device takes lines but never answers; the thread then disposes the Pty in
                // the middle of the run, stopping socat, so the next serial write fails.
                new ScriptedDevice(pty.DeviceSide, line => null);
                new Thread(() => { Thread.Sleep(300); pty.Dispose(); }).Start();
                Program(pty.ProgramSide, new List<string> { "00000001FF" }, alerts);
            }
            // A device that goes away before any banner came, while the firmware rate is tried.
            using (Pty pty = new Pty())
            {
                new Thread(() => { Thread.Sleep(100); pty.Dispose(); }).Start();
                Program(pty.ProgramSide, new List<string> { "00000001FF" }, alerts);
            }

            // Each of the two runs ends with the same single alert.
            Assert.Equal(new[] { "Exception encountered on serial write...aborting", "Exception encountered on serial write...aborting" }, alerts);
        }

        [Fact]
        public void ThePortBoxListsTheMachinesPortsAndKeepsTheChoiceWhenRebuilt()
        {
            Form1 form = new Form1();
            ComboBox port = Field<ComboBox>(form, "comboBoxPort");
            // Baud defaults to 115200, and the port list is the machine's port names sorted by
            // length and then ordinally, so /dev/ttyS2 comes before /dev/ttyS10.
            Assert.Equal("115200", Field<ComboBox>(form, "comboBoxBaud").SelectedItem);
            Assert.Equal(SerialPort.GetPortNames().OrderBy(p => p.Length).ThenBy(p => p, StringComparer.Ordinal), port.Items.Cast<string>());

            // The link goes under /dev with a ttyUSB name and a number from 50 to 98, and the test
            // requires the rebuilt list to include it.
            using (Pty pty = new Pty("/dev/ttyUSB" + new Random().Next(50, 99)))
            {
                // Entering the box rebuilds its list from the current ports, which now include the
                // new link.
                Call(form, "comboBoxPort_MouseEnter");
                Assert.Contains(pty.ProgramSide, port.Items.Cast<string>());
                port.SelectedItem = pty.ProgramSide;
                // A second rebuild must keep the chosen port selected instead of resetting the
                // choice.
                Call(form, "comboBoxPort_MouseEnter");
                Assert.Equal(pty.ProgramSide, port.SelectedItem);
            }
        }
    }
}
