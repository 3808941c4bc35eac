// Stand-in for the maker's CompositeData: one sample of sensor output; a value the message did not
// carry stays null. Units as in Protocol.md (degrees, Gauss, m/s^2, rad/s, C, kPa, m, s, ns).
using System;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;

namespace TorteDex.Devices
{
    public class CompositeData
    {
        public enum GpsFixType : byte { NoFix = 0, TimeOnly = 1, Fix2D = 2, Fix3D = 3 }

        [Flags]
        public enum SensorSaturation : ushort
        {
            None = 0, MagX = 1, MagY = 2, MagZ = 4, AccX = 8, AccY = 16, AccZ = 32,
            GyroX = 64, GyroY = 128, GyroZ = 256, Temp = 512, Pres = 1024
        }

        public Attitude Attitude { get; set; }
        public YawPitchRoll YawPitchRoll { get; set; }
        public Quaternion Quaternion { get; set; }
        public Dcm Dcm { get; set; }
        public Vector3 YawPitchRollUncertainty { get; set; }

        public Vector3 Magnetic { get; set; }
        public Vector3 Acceleration { get; set; }
        public Vector3 AngularRate { get; set; }
        public Vector3 MagneticUncompensated { get; set; }
        public Vector3 AccelerationUncompensated { get; set; }
        public Vector3 AngularUncompensated { get; set; }
        public double? Temperature { get; set; }
        public double? Pressure { get; set; }
        public float? DeltaTime { get; set; }
        public Vector3 DeltaTheta { get; set; }
        public Vector3 DeltaVelocity { get; set; }

        public Vector3 MagneticNed { get; set; }
        public Vector3 AccelerationNed { get; set; }
        public Vector3 LinearAccelerationBody { get; set; }
        public Vector3 LinearAccelerationNed { get; set; }
        public Vector3 MagneticEcef { get; set; }
        public Vector3 AccelerationEcef { get; set; }
        public Vector3 LinearAccelerationEcef { get; set; }

        public ushort? ImuStatus { get; set; }
        public ushort? VpeStatus { get; set; }
        public InsStatus InsStatus { get; set; }
        public SensorSaturation? SensSat { get; set; }

        public ulong? TimeStartup { get; set; }
        public ulong? TimeGps { get; set; }
        public ulong? TimeSyncIn { get; set; }
        public ulong? TimeGpsPps { get; set; }
        public uint? SyncInCount { get; set; }
        public DateTime? UtcTime { get; set; }
        public int? OnboardTimer { get; set; }

        public double? GpsTow { get; set; }
        public ulong? GpsTowNs { get; set; }
        public ushort? GpsWeek { get; set; }
        public GpsFixType? GpsFix { get; set; }
        public byte? GpsNumSats { get; set; }
        public Vector3 GpsPositionLla { get; set; }
        public Vector3 GpsPositionEcef { get; set; }
        public Vector3 GpsVelocityNed { get; set; }
        public Vector3 GpsVelocityEcef { get; set; }
        public Vector3 GpsPositionUncertaintyNed { get; set; }
        public Vector3 GpsPositionAccuracyEcef { get; set; }
        public float? GpsVelocityUncertainty { get; set; }
        public float? GpsTimeUncertainty { get; set; }

        public Location Position { get; set; }
        public Vector3 EstimatedPositionLla { get; set; }
        public Vector3 EstimatedPositionEcef { get; set; }
        public Vector3 EstimatedVelocityBody { get; set; }
        public Vector3 EstimatedVelocityNed { get; set; }
        public Vector3 EstimatedVelocityEcef { get; set; }
        public float? EstimatedAttitudeUncertainty { get; set; }
        public float? EstimatedPositionUncertainty { get; set; }
        public float? EstimatedVelocityUncertainty { get; set; }
    }
}
