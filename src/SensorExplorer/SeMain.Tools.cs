using System.Linq;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Windows;

namespace TorteDex.SensorExplorer
{
    /// <summary>
    /// The tools that the workspace's tool actions start (ProcessToolAction), each on the selected
    /// TorteDex sensor.
    /// </summary>
    internal partial class SeMain
    {
        private void PerformHsIronCalWizard()
        {
            var sensor = SelectedTorteDexSensor("Hard/Soft Iron Calibration");
            if (sensor != null)
                _program.PerformHardSoftIronCalibration(sensor);
        }

        /// <summary>
        /// There is no filter tuning wizard: the sensor's filter (VPE) tuning is edited in its item
        /// properties, which selecting the sensor shows.
        /// </summary>
        private void PerformKalmanFilterTuningWizard()
        {
            var sensor = SelectedTorteDexSensor("Filter Tuning");
            if (sensor != null)
                _programElementsRepository.RequestChangePrimarySelectedElement(sensor);
        }

        private void DisplayCalibrationParametersTool()
        {
            var sensor = SelectedTorteDexSensor("Calibration Parameters Tool");
            if (sensor == null)
                return;

            var vn100 = sensor.LowLevelAccess as Vn100;
            if (vn100 == null)
            {
                ErrorSystem.ErrorSystem.AlertUser("Calibration Parameters Tool", "The calibration parameters tool works with a VN-100 only.");
                return;
            }
            _program.DisplayDialog(new CalibrationParametersTool(vn100));
        }

        /// <summary>
        /// The selected sensor, or else the only TorteDex sensor connected; null (and the user
        /// told) when there is none.
        /// </summary>
        private Sensor SelectedTorteDexSensor(string toolName)
        {
            var sensor = _programElementsRepository.PrimarySelectedElement as Sensor;
            if (sensor == null)
            {
                var sensors = _programElementsRepository.RetrieveElementList(Model.Common.SensorTypeId).Cast<Sensor>()
                    .Where(x => x.LowLevelAccess is VnDevice).ToList();
                if (sensors.Count == 1)
                    sensor = sensors[0];
            }
            if (sensor == null || !(sensor.LowLevelAccess is VnDevice))
            {
                ErrorSystem.ErrorSystem.AlertUser(toolName, "Select a connected TorteDex sensor first.");
                return null;
            }
            return sensor;
        }
    }
}
