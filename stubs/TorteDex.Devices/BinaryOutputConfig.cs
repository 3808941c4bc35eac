// Stand-in for the maker's BinaryOutputConfig: the content of a binary output register
// (registers 11-13 of Protocol.md). The group flags are the bits of the VNBIN message.
using System;

namespace TorteDex.Devices
{
    public class BinaryOutputConfig
    {
        public enum AsyncModeOption { None = 0, Serial1 = 1, Serial2 = 2, Both = 3 }

        [Flags]
        public enum OutputGroupOptions { None = 0, Common = 1, Time = 2, Imu = 4, Gps = 8, Attitude = 16, Ins = 32 }

        /// <summary>
        /// 4096 is VpeStatus on a VN-100 and InsStatus on a VN-200 or VN-300.
        /// </summary>
        [Flags]
        public enum CommonGroupOptions
        {
            None = 0, TimeStartup = 1, TimeGps = 2, TimeSyncIn = 4, YawPitchRoll = 8, Quaternion = 16, AngularRate = 32,
            Position = 64, Velocity = 128, Accel = 256, Imu = 512, MagPres = 1024, DeltaTheta = 2048, InsStatus = 4096,
            SyncInCnt = 8192, TimeGpsPps = 16384
        }

        [Flags]
        public enum TimeGroupOptions
        {
            None = 0, TimeStartup = 1, TimeGps = 2, GpsTow = 4, GpsWeek = 8, TimeSyncIn = 16, TimeGpsPps = 32, TimeUtc = 64,
            SyncInCnt = 128
        }

        [Flags]
        public enum ImuGroupOptions
        {
            None = 0, ImuStatus = 1, UncompMag = 2, UncompAccel = 4, UncompGyro = 8, Temp = 16, Pres = 32, DeltaTheta = 64,
            DeltaV = 128, Mag = 256, Accel = 512, AngularRate = 1024, SensSat = 2048
        }

        [Flags]
        public enum GpsGroupOptions
        {
            None = 0, Utc = 1, Tow = 2, Week = 4, NumSats = 8, Fix = 16, PosLla = 32, PosEcef = 64, VelNed = 128,
            VelEcef = 256, PosU = 512, VelU = 1024, TimeU = 2048
        }

        [Flags]
        public enum AttitudeGroupOptions
        {
            None = 0, VpeStatus = 1, YawPitchRoll = 2, Quaternion = 4, Dcm = 8, MagNed = 16, AccelNed = 32,
            LinearAccelBody = 64, LinearAccelNed = 128, YprU = 256
        }

        [Flags]
        public enum InsGroupOptions
        {
            None = 0, InsStatus = 1, PosLla = 2, PosEcef = 4, VelBody = 8, VelNed = 16, VelEcef = 32, MagEcef = 64,
            AccelEcef = 128, LinearAccelEcef = 256, PosU = 512, VelU = 1024
        }

        public AsyncModeOption AsyncMode { get; set; }

        /// <summary>
        /// Divisor of the 800 Hz IMU rate.
        /// </summary>
        public ushort RateDivisor { get; set; }

        public CommonGroupOptions CommonGroup { get; set; }
        public TimeGroupOptions TimeGroup { get; set; }
        public ImuGroupOptions ImuGroup { get; set; }
        public GpsGroupOptions GpsGroup { get; set; }
        public AttitudeGroupOptions AttitudeGroup { get; set; }
        public InsGroupOptions InsGroup { get; set; }

        /// <summary>
        /// The groups that have a field selected.
        /// </summary>
        public OutputGroupOptions OutputGroup
        {
            get
            {
                return (CommonGroup != 0 ? OutputGroupOptions.Common : 0) | (TimeGroup != 0 ? OutputGroupOptions.Time : 0)
                    | (ImuGroup != 0 ? OutputGroupOptions.Imu : 0) | (GpsGroup != 0 ? OutputGroupOptions.Gps : 0)
                    | (AttitudeGroup != 0 ? OutputGroupOptions.Attitude : 0) | (InsGroup != 0 ? OutputGroupOptions.Ins : 0);
            }
        }
    }
}
