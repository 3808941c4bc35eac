/*
 * Lets the user type an ASCII command and see or copy its checksum. Each text change recomputes
 * the checksum with the shared VnAsciiPacket and shows it with a 0x prefix, or N/A when empty.
 * Copy wraps the text in $ and * where they are missing, appends the checksum and puts the result
 * on the clipboard.
 */
#region

using System;
using System.Text;
using System.Windows.Forms;
using TorteDex.Communication;

#endregion

namespace TorteDex.SensorExplorer.Windows
{
    public partial class CrcCalculator : UserControl
    {
        private readonly VnAsciiPacket _vnAsciiPacket = new VnAsciiPacket();
        public CrcCalculator()
        {
            InitializeComponent();
        }

        private void BtnCopyCommandClick(object sender, EventArgs e)
        {
            var textEntered = _txtCommand.Text;
            if (textEntered == string.Empty)
            {
                return;
            }
            // The checksum is computed on the text exactly as typed, before any $ or * is added.
            // Example: "VNRRG,01" is copied as "$VNRRG,01*" followed by the checksum.
            var crc = _vnAsciiPacket.ComputeChecksumString(textEntered);
            var fullCommand = new StringBuilder();
            if (textEntered[0] != '$')
            {
                fullCommand.Append("$");
            }
            fullCommand.Append(textEntered);
            if (textEntered[textEntered.Length - 1] != '*')
            {
                fullCommand.Append('*');
            }
            fullCommand.Append(crc);
            Clipboard.SetText(fullCommand.ToString());
        }

        private void BtnClearTextClick(object sender, EventArgs e)
        {
            _txtCommand.Clear();
        }

        private void TxtCommandTextChanged(object sender, EventArgs e)
        {
            var textEntered = _txtCommand.Text;
            if (textEntered == string.Empty)
            {
                _lblComputedCrc.Text = "N/A";
                return;
            }
            var crc = _vnAsciiPacket.ComputeChecksumString(textEntered);
            _lblComputedCrc.Text = "0x" + crc;
        }
    }
}
