using System.Linq;
using System.Windows.Forms;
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

                command.Text = "123456789";
                Assert.Equal("0x31C3", crc.Text);
                command.Text = "$123456789*";
                Assert.Equal("0x31C3", crc.Text);
                command.Text = "";
                Assert.Equal("N/A", crc.Text);
            }
        }
    }
}
