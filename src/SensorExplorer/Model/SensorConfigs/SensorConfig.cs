using System;
using System.IO;
using TorteDex.Devices;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.SensorExplorer.Model.SensorConfigs
{
    /// <summary>
    /// Writes a device's identity and main settings to a text file, one "name = value" a line.
    /// </summary>
    public static class SensorConfig
    {
        /// <param name="reportProgress">Told the name of each setting as it is read; may be null.</param>
        public static void SaveSensorConfiguration(VnDevice device, string fileName, Action<string> reportProgress)
        {
            // The magnetometer compensation is read once, up front, before the file is opened. The
            // lambdas below only return the matrix and vector already read.
            Matrix softIron;
            Vector hardIron;
            device.GetMagnetometerCompensation(out softIron, out hardIron);
            // The other settings are read lazily, one by one, as the loop reaches them. Progress
            // for each name is therefore reported just before its read.
            var settings = new[]
            {
                Tuple.Create<string, Func<object>>("Model", () => device.GetModelNumber()),
                Tuple.Create<string, Func<object>>("SerialNumber", () => device.GetSerialNumber()),
                Tuple.Create<string, Func<object>>("FirmwareVersion", () => device.GetFirmwareVersion()),
                Tuple.Create<string, Func<object>>("SerialBaudrate", () => device.GetSerialBaudrate()),
                Tuple.Create<string, Func<object>>("AsyncDataOutputType", () => device.GetAsyncDataOutputType()),
                Tuple.Create<string, Func<object>>("AsyncDataOutputFrequency", () => device.GetAsyncDataOutputFrequency()),
                Tuple.Create<string, Func<object>>("ReferenceFrameRotation", () => device.GetReferenceFrameRotation()),
                Tuple.Create<string, Func<object>>("MagnetometerCompensationC", () => softIron),
                Tuple.Create<string, Func<object>>("MagnetometerCompensationB", () => hardIron)
            };
            // StreamWriter creates the file or overwrites an existing one. If a read throws, using
            // still closes the file, leaving the lines written so far.
            using (var writer = new StreamWriter(fileName))
            {
                foreach (var setting in settings)
                {
                    if (reportProgress != null)
                        reportProgress(setting.Item1);
                    // The value is written with its ToString through the format string. For
                    // example, the model line appears as "Model = " followed by the returned
                    // value.
                    writer.WriteLine("{0} = {1}", setting.Item1, setting.Item2());
                }
            }
        }
    }
}
