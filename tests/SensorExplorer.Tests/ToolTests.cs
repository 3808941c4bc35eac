/*
 * Exercises two tool windows opened from the menu. The CRC calculator is checked to give the same
 * result with and without the dollar sign and asterisk around a command, and N/A for empty input.
 * The calibration-parameters tool is checked to report an error, and no success, when the
 * simulated sensor does not answer its read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Windows;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class ToolTests
    {
        [Fact]
        public void TheCrcCalculatorShowsTheCrcOfACommandWithOrWithoutItsFrame()
        {
            using (var se = new Explorer())
            {
                se.Menu("CRC Calculator");
                var calculator = Explorer.Controls<CrcCalculator>().Single();
                var command = calculator.Controls.Find("_txtCommand", true).Single();
                var crc = calculator.Controls.Find("_lblComputedCrc", true).Single();

                // The label is read right after Text is set, with no button pressed, so the
                // calculator must recompute on every text change.
                command.Text = "123456789";
                Assert.Equal("0x31C3", crc.Text);
                command.Text = "$123456789*";
                Assert.Equal("0x31C3", crc.Text);
                // An empty command must show N/A rather than a value.
                command.Text = "";
                Assert.Equal("N/A", crc.Text);
            }
        }

        [Fact]
        public void AReadOfCalibrationParametersThatTheSensorDoesNotAnswerIsReportedAsFailed()
        {
            using (var device = ConnectTests.SensorOnPty("VN-100"))
            using (var se = new Explorer())
            {
                var sensor = ConnectTests.Connect(se, device.ProgramSide);
                // With the device held and the response timeout set to zero, the read below is
                // expected to fail without waiting.
                device.Hold();
                ((VnDevice)sensor.LowLevelAccess).ResponseTimeout = 0;
                bool clicked = false;
                // The handler gets each form that appears: any form other than the tool, such as a
                // message box, is closed, and the tool's read button is clicked only the first
                // time the tool is seen.
                var seen = Explorer.Answering(() => se.Menu("Calibration Parameters..."), f =>
                {
                    if (!(f is CalibrationParametersTool))
                        f.Close();
                    else if (!clicked)
                    {
                        // Setting the flag first stops a second click if the handler sees the tool
                        // form again.
                        clicked = true;
                        // after this answer, so that the message boxes the clicks open are answered too
                        f.BeginInvoke((Action)(() =>
                        {
                            ((Button)f.Controls.Find("_btnReadCalibrationParameters", true).Single()).PerformClick();
                            f.Close();
                        }));
                    }
                });
                // The failure must show up as Error, and no Success may appear among what was
                // seen.
                Assert.Contains("Error", seen);
                Assert.DoesNotContain("Success", seen);
            }
        }
    }
}
