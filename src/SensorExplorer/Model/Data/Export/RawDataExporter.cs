using System;
using System.IO;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes the bytes that one sensor sent while the data set was recorded, as they came.
    /// </summary>
    internal class RawDataExporter : IDataExporter
    {
        public string FileFilter
        {
            get { return "Raw Sensor Data (*.bin)|*.bin|All Files (*.*)|*.*"; }
        }

        public void LoadOptions(IDataSet data, Control optionsView)
        {
        }

        public void Export(IDataSet data, Control optionsView, string fileName)
        {
            var serialNumber = ((RawDataOptionsView)optionsView).SelectedSerialNumber;
            if (serialNumber == null)
                throw new InvalidOperationException("The recording holds no raw sensor data.");

            File.WriteAllBytes(fileName, data.ReadRawSensorData(serialNumber));
        }
    }
}
