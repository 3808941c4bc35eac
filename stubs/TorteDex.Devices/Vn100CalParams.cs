// Stand-ins for the maker's Vn100CalParams and Vn100CalibrationParametersFile: a VN-100's factory
// calibration parameters (register 100 of Protocol.md) with its model and hardware revision, and
// their file: "ModelNumber=...", "HardwareVersion=..." and then one parameter per line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorteDex.Devices
{
    public class Vn100CalParams
    {
        public string Model { get; set; }
        public int HardwareVersion { get; set; }
        public double[] CalibrationParameters { get; set; }
    }

    public class Vn100CalibrationParametersFile
    {
        public string ModelNumber { get; set; }
        public int HardwareVersion { get; set; }
        public double[] CalibrationParameters { get; set; }

        public void Save(string fileName)
        {
            var lines = new List<string> { "ModelNumber=" + ModelNumber, "HardwareVersion=" + HardwareVersion.ToString(CultureInfo.InvariantCulture) };
            lines.AddRange(CalibrationParameters.Select(p => p.ToString("R", CultureInfo.InvariantCulture)));
            File.WriteAllLines(fileName, lines);
        }

        /// <summary>
        /// False if the file is not a calibration parameters file.
        /// </summary>
        public bool Load(string fileName)
        {
            string[] lines = File.ReadAllLines(fileName);
            int hardwareVersion;
            var parameters = new double[Math.Max(0, lines.Length - 2)];
            if (lines.Length < 2 || !lines[0].StartsWith("ModelNumber=") || !lines[1].StartsWith("HardwareVersion=")
                || !int.TryParse(lines[1].Substring("HardwareVersion=".Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out hardwareVersion))
                return false;
            for (int i = 0; i < parameters.Length; i++)
                if (!double.TryParse(lines[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out parameters[i]))
                    return false;
            ModelNumber = lines[0].Substring("ModelNumber=".Length);
            HardwareVersion = hardwareVersion;
            CalibrationParameters = parameters;
            return true;
        }
    }
}
