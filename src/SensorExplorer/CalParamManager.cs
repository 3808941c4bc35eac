using System;
using System.IO;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer
{
    /// <summary>
    /// Provides interface to read and write cal params to a <see cref="Vn100"/>.
    /// </summary>
    internal class CalParamManager
    {
        private const int DefaultHardwareRevision = 4;
        private const string CalParamHotSaveSubDirectoryName = "CalParams";

        private static string CalParamsHotSaveDirectory
        {
            get { return AppUtils.GetHotSaveFolder(CalParamHotSaveSubDirectoryName); }
        }

        public static Vn100CalParams ReadCalibrationParameters(Vn100 vn100)
        {
            // Check if connected
            if (!vn100.IsConnected)
            {
                throw new InvalidOperationException("Provided Vn100 object is not connected.");
            }

            var vn100CalParams = new Vn100CalParams();

            // Read model number of the sensor
            vn100CalParams.Model = vn100.GetModelNumber();

            // There are several models of the VN-100 that don't even have hardware revision. Therefore we will just ignore it if it times out.
            try
            {
                vn100CalParams.HardwareVersion = vn100.GetHardwareRevision();
            }
            catch (Exception)
            {
                vn100CalParams.HardwareVersion = DefaultHardwareRevision;
            }

            vn100CalParams.CalibrationParameters = vn100.GetAllCalibrationParameters();

            return vn100CalParams;
        }

        public static void WriteCalibrationParameters(Vn100 vn100, Vn100CalParams calParams)
        {
            // Check if connected
            if (!vn100.IsConnected)
            {
                throw new InvalidOperationException("Provided Vn100 object is not connected.");
            }
        }

        public static void HotSaveCalibrationParameters(Vn100CalParams calParams)
        {
            var fileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".calparams";

            var fullPath = AppUtils.GetAbsolutePath(Path.Combine(CalParamsHotSaveDirectory, fileName));

            var calParamFile = new Vn100CalibrationParametersFile
            {
                CalibrationParameters = calParams.CalibrationParameters,
                ModelNumber = calParams.Model,
                HardwareVersion = calParams.HardwareVersion
            };

            calParamFile.Save(fullPath);
        }
    }
}
