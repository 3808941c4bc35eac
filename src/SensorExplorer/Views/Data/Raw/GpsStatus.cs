/*
 * Turns a sensor's latest GPS values into readable status lines. The value names passed to the
 * base constructor are the ones read back through Latest in GetStatusLines. Each line is derived
 * from them: hemisphere letters from signs, ground speed and course from the NED velocity, and
 * accuracies in metres or seconds.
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
    /// The GPS status of a sensor in plain terms: fix, satellites, GPS time, position, ground speed
    /// and course, and the accuracies the sensor reports.
    /// </summary>
    internal class GpsStatus : SensorStatusView
    {
        public GpsStatus(Sensor sensor, ISensorSystem sensorSystem, IDataSystem dataSystem)
            : base(sensor, sensorSystem, dataSystem, "GpsFix", "NumberOfSatellites", "GpsTow", "GpsWeek", "GpsPositionLla",
                   "GpsVelocityNed", "GpsPositionUncertainty", "GpsVelocityUncertainty", "GpsTimeUncertainty")
        {
            ShowStatus();
        }

        protected override IEnumerable<KeyValuePair<string, string>> GetStatusLines()
        {
            var fix = Latest("GpsFix");
            var lla = Latest("GpsPositionLla") as Vector3;
            var velocity = Latest("GpsVelocityNed") as Vector3;
            var positionUncertainty = Latest("GpsPositionUncertainty") as Vector3;
            var velocityUncertainty = Latest("GpsVelocityUncertainty");
            var timeUncertainty = Latest("GpsTimeUncertainty");

            // Convert.ToByte accepts whatever boxed integer type the fix arrives as before it is
            // cast to the enum.
            yield return Line("Fix", fix == null ? null : FixText((CompositeData.GpsFixType)Convert.ToByte(fix)));
            yield return Line("Satellites", Format(Latest("NumberOfSatellites"), "{0}"));
            yield return Line("GPS Time", GpsTimeText(Latest("GpsWeek"), Latest("GpsTow")));
            // The sign of the latitude picks the hemisphere: -33.5 gives "33.500000° S".
            yield return Line("Latitude", lla == null ? null : string.Format("{0:0.000000}° {1}", Math.Abs(lla.X), lla.X < 0 ? "S" : "N"));
            yield return Line("Longitude", lla == null ? null : string.Format("{0:0.000000}° {1}", Math.Abs(lla.Y), lla.Y < 0 ? "W" : "E"));
            yield return Line("Altitude", lla == null ? null : string.Format("{0:0.00} m", lla.Z));
            // Horizontal speed comes from the north and east components only: N 3, E 4 gives "5.00
            // m/s".
            yield return Line("Ground Speed", velocity == null ? null : string.Format("{0:0.00} m/s", Math.Sqrt(velocity.X * velocity.X + velocity.Y * velocity.Y)));
            // Atan2(east, north) gives a bearing clockwise from north between -180 and 180. Adding
            // 360 and taking the remainder moves it into 0 to 360: N 0, E -1 gives -90, then
            // "270.0°".
            yield return Line("Course", velocity == null ? null : string.Format("{0:0.0}°", (Math.Atan2(velocity.Y, velocity.X) * 180 / Math.PI + 360) % 360));
            // NED velocity is positive downward, so it is negated to report upward speed.
            yield return Line("Vertical Speed", velocity == null ? null : string.Format("{0:0.00} m/s up", -velocity.Z));
            yield return Line("Position Accuracy", positionUncertainty == null ? null
                : string.Format("N {0:0.00} m, E {1:0.00} m, D {2:0.00} m", positionUncertainty.X, positionUncertainty.Y, positionUncertainty.Z));
            yield return Line("Speed Accuracy", Format(velocityUncertainty, "{0:0.00} m/s"));
            yield return Line("Time Accuracy", Format(timeUncertainty, "{0:0.000000000} s"));
        }

        /// <summary>
        /// The default branch covers no fix and any value the enum does not name.
        /// </summary>
        private static string FixText(CompositeData.GpsFixType fix)
        {
            switch (fix)
            {
                case CompositeData.GpsFixType.TimeOnly:
                    return "Time only";
                case CompositeData.GpsFixType.Fix2D:
                    return "2D";
                case CompositeData.GpsFixType.Fix3D:
                    return "3D";
                default:
                    return "No fix";
            }
        }
    }
}
