/*
 * Shows a VN-300's GPS compass baseline settings next to live INS status flags. The constructor
 * asks the sensor once, synchronously, for the estimation setting, the baseline and its
 * uncertainty, and those values stay fixed for the view's lifetime. The two live lines come from
 * the latest "InsStatus" value, the name given to the base constructor.
 */
using System;
using System.Collections.Generic;
using TorteDex.Devices;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Systems;

namespace TorteDex.SensorExplorer.Views.Data.Raw
{
    /// <summary>
    /// The GPS compass baseline of a VN-300: whether the sensor estimates it, the baseline (position of
    /// the second antenna relative to the first) and its uncertainty as the sensor holds them, and,
    /// live, whether the GPS compass works and the INS uses its heading.
    /// </summary>
    internal class GpsCompassEstimatedBaseline : SensorStatusView
    {
        private readonly string _estimation;
        private readonly Vector3 _position;
        private readonly Vector3 _uncertainty;

        public GpsCompassEstimatedBaseline(Sensor sensor, ISensorSystem sensorSystem, IDataSystem dataSystem)
            : base(sensor, sensorSystem, dataSystem, "InsStatus")
        {
            var vn300 = sensor.LowLevelAccess as Vn300;
            if (vn300 != null)
            {
                try
                {
                    // Scenario and AHRS aiding are read only because the call returns them
                    // together with the estimation flag.
                    byte scenario, ahrsAiding, estBaseline;
                    vn300.GetInsBasicConfiguration(out scenario, out ahrsAiding, out estBaseline);
                    // Assigning readonly fields through out arguments is allowed here because this
                    // is the constructor. If either call throws, the vectors stay null.
                    vn300.GetGpsCompassBaselineConfiguration(out _position, out _uncertainty);
                    _estimation = estBaseline != 0 ? "On" : "Off";
                }
                catch (Exception ex)
                {
                    // Only timeouts and device errors become a status text; any other exception
                    // leaves the constructor.
                    if (!(ex is TimeoutException || ex is VnDeviceException))
                        throw;
                    _estimation = "Not available: " + ex.Message;
                }
            }
            else
            {
                // With no VN-300, both vectors stay null.
                _estimation = "Only a VN-300 has a GPS compass";
            }
            ShowStatus();
        }

        protected override IEnumerable<KeyValuePair<string, string>> GetStatusLines()
        {
            // The `as` gives null when no InsStatus has arrived yet, and then both live lines get
            // null values.
            var insStatus = Latest("InsStatus") as InsStatus;

            yield return Line("Baseline Estimation", _estimation);
            yield return Line("Baseline", _position == null ? null : string.Format("X {0:0.000} m, Y {1:0.000} m, Z {2:0.000} m", _position.X, _position.Y, _position.Z));
            yield return Line("Baseline Uncertainty", _uncertainty == null ? null : string.Format("X {0:0.000} m, Y {1:0.000} m, Z {2:0.000} m", _uncertainty.X, _uncertainty.Y, _uncertainty.Z));
            yield return Line("GPS Compass", insStatus == null ? null : insStatus.GpsCompass ? "OK" : "Not OK");
            yield return Line("GPS Heading Used by INS", insStatus == null ? null : insStatus.GpsHeadingIns ? "Yes" : "No");
        }
    }
}
