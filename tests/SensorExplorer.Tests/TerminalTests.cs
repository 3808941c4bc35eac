/*
 * Drives the terminal view through the explorer test harness. One test sends a command to a
 * simulated sensor and waits for the reply and the sent line to appear in the read-only display.
 * The other feeds thousands of lines straight into the view and checks that only a bounded, newest
 * part is shown.
 */
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Terminal;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class TerminalTests
    {
        [Fact]
        public void TheSensorsTerminalShowsTheReplyToARegisterRead()
        {
            // The using blocks are nested, so the explorer is disposed before the simulated
            // device.
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer())
            {
                ConnectTests.Connect(se, device.ProgramSide);
                se.Menu("Terminal");
                var terminal = Explorer.Controls<TerminalView>().Single();
                // The command box and the display are told apart only by ReadOnly.
                var command = Explorer.Inside<TextBox>(terminal, t => !t.ReadOnly);
                var display = Explorer.Inside<TextBox>(terminal, t => t.ReadOnly);

                command.Text = "VNRRG,5";
                RecordingTests.Click(command.Parent, "Send");

                // The reply arrives asynchronously, so it is awaited with Pump; the sent line is
                // then checked without waiting.
                Assert.True(Explorer.Pump(() => display.Text.Contains("<< $VNRRG,5,1.1.0.0*")));
                Assert.Contains(">> $VNRRG,5*", display.Text);
            }
        }

        [Fact]
        public void MoreLinesThanTheDisplayKeepsAreShownAsTheNewestOnes()
        {
            using (var se = new Explorer())
            {
                se.Menu("Terminal");
                var terminal = Explorer.Controls<TerminalView>().Single();
                var display = Explorer.Inside<TextBox>(terminal, t => t.ReadOnly);
                // Each line is 29 to 32 characters, so 3000 lines come to about 90,000 characters
                // before line breaks, more than the 50,000 the assert below allows.
                var lines = Enumerable.Range(0, 3000).Select(i => "<< line " + i + new string('.', 20)).ToList();

                terminal.AppendLines(System.DateTime.Now, lines);

                Assert.True(Explorer.Pump(() => display.TextLength > 0));
                Assert.InRange(display.TextLength, 1, 50000);
                // The text must end with the last line and its newline, so the view must keep the
                // newest line whole.
                Assert.EndsWith(lines.Last() + System.Environment.NewLine, display.Text);
            }
        }
    }
}
