/*
 * A drop-down of the serial numbers that have raw data. When the list passed in is empty, the
 * description says the recording holds none, the combo stays empty and SelectedSerialNumber is
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// Lets the user choose the sensor, by serial number, whose raw data is exported.
    /// </summary>
    internal class RawDataOptionsView : DataExportOptionsView
    {
        private readonly KryptonComboBox _serialNumberList = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public RawDataOptionsView(List<string> rawDataSerialNumbers)
            : base(rawDataSerialNumbers.Count > 0
                       ? "The bytes a sensor sent during the recording, as they came. Sensor serial number:"
                       : "This recording holds no raw sensor data.")
        {
            AddBelow(_serialNumberList);
            // Items keep the caller's order, and the first is selected when any exist.
            _serialNumberList.Items.AddRange(rawDataSerialNumbers.Cast<object>().ToArray());
            if (_serialNumberList.Items.Count > 0)
                _serialNumberList.SelectedIndex = 0;
        }

        public string SelectedSerialNumber
        {
            // Null when nothing is selected, which happens only when no serial numbers were given.
            get { return _serialNumberList.SelectedItem as string; }
        }
    }
}
