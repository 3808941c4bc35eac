/*
 * A user control that lays out a labelled COM port box and a labelled baud rate box in a
 * two-column table. The port list is filled once, sorted, from the ports the system reports, and
 * the baud list is filled from a fixed set with 115200 selected. Either list can carry an extra
 * "Auto Detect" entry, which the two ...Displayed properties add or remove through ShowAutoDetect.
 * SelectedBaudRate maps that entry to AutoDetectBaudRate in both directions. The port box is
 * editable, so SelectedComPort works on its text rather than on a list item.
 */
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views
{
    /// <summary>
    /// The connection settings of a device on a serial port: the port (one the computer lists, or
    /// any name typed in) and the baud rate, each optionally with an "Auto Detect" choice.
    /// </summary>
    public class SerialPortOptions : UserControl
    {
        /// <summary>The port name and the baud rate value that stand for "Auto Detect".</summary>
        public const string AutoDetect = "Auto Detect";
        /// <summary>
        /// -2 is not a usable baud rate, so it can mark the Auto Detect choice.
        /// </summary>
        public const int AutoDetectBaudRate = -2;

        private static readonly int[] BaudRates = { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };

        private readonly KryptonComboBox _comPort = new KryptonComboBox { Dock = DockStyle.Fill };
        /// <summary>
        /// DropDownList stops the baud box from taking typed text, so its value is a list item or
        /// nothing. The port box above stays editable so that names not in the list can be typed.
        /// </summary>
        private readonly KryptonComboBox _baudRate = new KryptonComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private bool _comPortAutoDetectOptionDisplayed;
        private bool _baudRateAutoDetectOptionDisplayed;

        private readonly TableLayoutPanel _layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };

        public SerialPortOptions()
        {
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow("COM Port", _comPort);
            AddRow("Baud Rate", _baudRate);
            Controls.Add(_layout);

            // The names are sorted as strings, so COM10 comes before COM2. With no ports listed,
            // nothing is selected and the text stays empty.
            _comPort.Items.AddRange(SerialPort.GetPortNames().OrderBy(x => x).Cast<object>().ToArray());
            if (_comPort.Items.Count > 0)
                _comPort.SelectedIndex = 0;
            foreach (var baudRate in BaudRates)
                _baudRate.Items.Add(baudRate);
            // SelectedItem matches by Equals, so this boxed 115200 finds the boxed int item added
            // above.
            _baudRate.SelectedItem = 115200;
        }

        public bool ComPortAutoDetectOptionDisplayed
        {
            get { return _comPortAutoDetectOptionDisplayed; }
            set
            {
                _comPortAutoDetectOptionDisplayed = value;
                ShowAutoDetect(_comPort, AutoDetect, value);
            }
        }

        public bool BaudRateAutoDetectOptionDisplayed
        {
            get { return _baudRateAutoDetectOptionDisplayed; }
            set
            {
                _baudRateAutoDetectOptionDisplayed = value;
                ShowAutoDetect(_baudRate, AutoDetect, value);
            }
        }

        /// <summary>The port name; null (when set) picks the first port listed.</summary>
        public string SelectedComPort
        {
            // This can be any typed name, or empty when no port is listed.
            get { return _comPort.Text; }
            set
            {
                // When no ports are listed, setting null leaves the current text unchanged.
                if (value != null)
                    _comPort.Text = value;
                else if (_comPort.Items.Count > 0)
                    _comPort.SelectedIndex = 0;
            }
        }

        /// <summary>The baud rate; AutoDetectBaudRate for "Auto Detect".</summary>
        public int SelectedBaudRate
        {
            // Both the Auto Detect text and an empty selection (null) fail the int? cast, so both
            // read as -2.
            get { return _baudRate.SelectedItem as int? ?? AutoDetectBaudRate; }
            set
            {
                if (value == AutoDetectBaudRate)
                {
                    // Going through the property records the flag and adds the item, so the
                    // SelectedItem assignment below can find it.
                    BaudRateAutoDetectOptionDisplayed = true;
                    _baudRate.SelectedItem = AutoDetect;
                    return;
                }
                // A rate not in BaudRates, for example 250000, is appended at the end of the list,
                // outside the ascending order, so that it can be selected.
                if (!_baudRate.Items.Contains(value))
                    _baudRate.Items.Add(value);
                _baudRate.SelectedItem = value;
            }
        }

        protected void AddRow(string label, Control control)
        {
            // Every row is a fixed 28 pixels tall.
            _layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            // RowCount is read before it is incremented, so the first call places its label and
            // control in row 0.
            _layout.Controls.Add(new KryptonLabel { Text = label, Anchor = AnchorStyles.Left }, 0, _layout.RowCount);
            _layout.Controls.Add(control, 1, _layout.RowCount);
            _layout.RowCount++;
            // For example, two rows give 2 * 28 + 4 = 60 pixels.
            Height = _layout.RowCount * 28 + 4;
        }

        private static void ShowAutoDetect(ComboBox comboBox, string text, bool displayed)
        {
            // Checking for the entry first means repeated sets with the same value never add a
            // second entry or try to remove one that is absent.
            if (displayed && !comboBox.Items.Contains(text))
                comboBox.Items.Add(text);
            else if (!displayed && comboBox.Items.Contains(text))
                comboBox.Items.Remove(text);
        }
    }
}
