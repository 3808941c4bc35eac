using System.Collections.Generic;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.Data.Raw;
using InsStatusValue = TorteDex.Devices.InsStatus;

// In Program's own namespace, where Program.ShowInsStatus finds it before TorteDex.Devices.InsStatus (the
// status value that GraphicsView and the data import use).
namespace TorteDex.SensorExplorer.ProgramSystem
{
    /// <summary>
    /// The INS status of a VN-200/300: the filter's mode and GPS use, GPS time, and the attitude,
    /// position and velocity it estimates with their uncertainties.
    /// </summary>
    internal class InsStatus : SensorStatusView
    {
        public InsStatus(Sensor sensor, ISensorSystem sensorSystem, IDataSystem dataSystem)
            : base(sensor, sensorSystem, dataSystem, "InsStatus", "GpsTow", "GpsWeek", "YawPitchRoll", "EstimatedPositionLla",
                   "EstimatedVelocityNed", "EstimatedAttitudeUncertainty", "EstimatedPositionUncertainty", "EstimatedVelocityUncertainty")
        {
            ShowStatus();
        }

        protected override IEnumerable<KeyValuePair<string, string>> GetStatusLines()
        {
            var status = Latest("InsStatus") as InsStatusValue;
            var ypr = Latest("YawPitchRoll") as YawPitchRoll;
            var lla = Latest("EstimatedPositionLla") as Vector3;
            var velocity = Latest("EstimatedVelocityNed") as Vector3;

            yield return Line("INS Mode", status == null ? null : ModeText(status.Mode));
            yield return Line("GPS Fix", status == null ? null : status.GpsFix ? "Yes" : "No");
            yield return Line("GPS Heading Used by INS", status == null ? null : status.GpsHeadingIns ? "Yes" : "No");
            yield return Line("GPS Compass", status == null ? null : status.GpsCompass ? "OK" : "Not OK");
            yield return Line("GPS Time", GpsTimeText(Latest("GpsWeek"), Latest("GpsTow")));
            yield return Line("Yaw, Pitch, Roll", ypr == null ? null : string.Format("{0:0.00}°, {1:0.00}°, {2:0.00}°", ypr.Yaw, ypr.Pitch, ypr.Roll));
            yield return Line("Latitude, Longitude", lla == null ? null : string.Format("{0:0.000000}°, {1:0.000000}°", lla.X, lla.Y));
            yield return Line("Altitude", lla == null ? null : string.Format("{0:0.00} m", lla.Z));
            yield return Line("Velocity N, E, D", velocity == null ? null : string.Format("{0:0.00}, {1:0.00}, {2:0.00} m/s", velocity.X, velocity.Y, velocity.Z));
            yield return Line("Attitude Uncertainty", Format(Latest("EstimatedAttitudeUncertainty"), "{0:0.00}°"));
            yield return Line("Position Uncertainty", Format(Latest("EstimatedPositionUncertainty"), "{0:0.00} m"));
            yield return Line("Velocity Uncertainty", Format(Latest("EstimatedVelocityUncertainty"), "{0:0.00} m/s"));
        }

        private static string ModeText(InsStatusValue.InsMode mode)
        {
            switch (mode)
            {
                case InsStatusValue.InsMode.Aligning:
                    return "Aligning";
                case InsStatusValue.InsMode.Tracking:
                    return "Tracking";
                case InsStatusValue.InsMode.LossOfGps:
                    return "GPS lost";
                default:
                    return "Not tracking";
            }
        }
    }
}
