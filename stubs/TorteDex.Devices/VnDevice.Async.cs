// Stand-in for the maker's device library (TorteDex.Devices), part of VnDevice: the async output messages of Protocol.md parsed into CompositeData.
using System;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.Navigation;

namespace TorteDex.Devices
{
    public partial class VnDevice
    {
        /// <summary>
        /// The fields of the binary output groups (common, time, imu, gps, attitude, ins), each
        /// with its bit and how its values fill CompositeData; in the order they are sent.
        /// </summary>
        private static readonly BinaryField[] BinaryFields =
        {
            new BinaryField(0, 1, (d, r, dev) => d.TimeStartup = r.U()),
            new BinaryField(0, 2, (d, r, dev) => d.TimeGps = r.U()),
            new BinaryField(0, 4, (d, r, dev) => d.TimeSyncIn = r.U()),
            new BinaryField(0, 8, (d, r, dev) => d.YawPitchRoll = r.Ypr()),
            new BinaryField(0, 16, (d, r, dev) => d.Quaternion = new Quaternion(r.D(), r.D(), r.D(), r.D())),
            new BinaryField(0, 32, (d, r, dev) => d.AngularRate = r.V3()),
            new BinaryField(0, 64, (d, r, dev) => SetEstimatedPosition(d, r)),
            new BinaryField(0, 128, (d, r, dev) => d.EstimatedVelocityNed = r.V3()),
            new BinaryField(0, 256, (d, r, dev) => d.Acceleration = r.V3()),
            new BinaryField(0, 512, (d, r, dev) => { d.AccelerationUncompensated = r.V3(); d.AngularUncompensated = r.V3(); }),
            new BinaryField(0, 1024, (d, r, dev) => { d.Magnetic = r.V3(); d.Temperature = r.D(); d.Pressure = r.D(); }),
            new BinaryField(0, 2048, (d, r, dev) => { d.DeltaTime = r.F(); d.DeltaTheta = r.V3(); d.DeltaVelocity = r.V3(); }),
            new BinaryField(0, 4096, (d, r, dev) =>
            {
                if (dev.IsVn100)
                    d.VpeStatus = (ushort)r.I();
                else
                    d.InsStatus = new InsStatus((ushort)r.I());
            }),
            new BinaryField(0, 8192, (d, r, dev) => d.SyncInCount = (uint)r.U()),
            new BinaryField(0, 16384, (d, r, dev) => d.TimeGpsPps = r.U()),

            new BinaryField(1, 1, (d, r, dev) => d.TimeStartup = r.U()),
            new BinaryField(1, 2, (d, r, dev) => d.TimeGps = r.U()),
            new BinaryField(1, 4, (d, r, dev) => d.GpsTowNs = r.U()),
            new BinaryField(1, 8, (d, r, dev) => d.GpsWeek = (ushort)r.I()),
            new BinaryField(1, 16, (d, r, dev) => d.TimeSyncIn = r.U()),
            new BinaryField(1, 32, (d, r, dev) => d.TimeGpsPps = r.U()),
            new BinaryField(1, 64, (d, r, dev) => d.UtcTime = r.Utc()),
            new BinaryField(1, 128, (d, r, dev) => d.SyncInCount = (uint)r.U()),

            new BinaryField(2, 1, (d, r, dev) => d.ImuStatus = (ushort)r.I()),
            new BinaryField(2, 2, (d, r, dev) => d.MagneticUncompensated = r.V3()),
            new BinaryField(2, 4, (d, r, dev) => d.AccelerationUncompensated = r.V3()),
            new BinaryField(2, 8, (d, r, dev) => d.AngularUncompensated = r.V3()),
            new BinaryField(2, 16, (d, r, dev) => d.Temperature = r.D()),
            new BinaryField(2, 32, (d, r, dev) => d.Pressure = r.D()),
            new BinaryField(2, 64, (d, r, dev) => { d.DeltaTime = r.F(); d.DeltaTheta = r.V3(); }),
            new BinaryField(2, 128, (d, r, dev) => d.DeltaVelocity = r.V3()),
            new BinaryField(2, 256, (d, r, dev) => d.Magnetic = r.V3()),
            new BinaryField(2, 512, (d, r, dev) => d.Acceleration = r.V3()),
            new BinaryField(2, 1024, (d, r, dev) => d.AngularRate = r.V3()),
            new BinaryField(2, 2048, (d, r, dev) => d.SensSat = (CompositeData.SensorSaturation)r.I()),

            new BinaryField(3, 1, (d, r, dev) => d.UtcTime = r.Utc()),
            new BinaryField(3, 2, (d, r, dev) => d.GpsTow = r.D()),
            new BinaryField(3, 4, (d, r, dev) => d.GpsWeek = (ushort)r.I()),
            new BinaryField(3, 8, (d, r, dev) => d.GpsNumSats = (byte)r.I()),
            new BinaryField(3, 16, (d, r, dev) => d.GpsFix = (CompositeData.GpsFixType)r.I()),
            new BinaryField(3, 32, (d, r, dev) => d.GpsPositionLla = r.V3()),
            new BinaryField(3, 64, (d, r, dev) => d.GpsPositionEcef = r.V3()),
            new BinaryField(3, 128, (d, r, dev) => d.GpsVelocityNed = r.V3()),
            new BinaryField(3, 256, (d, r, dev) => d.GpsVelocityEcef = r.V3()),
            new BinaryField(3, 512, (d, r, dev) => d.GpsPositionUncertaintyNed = r.V3()),
            new BinaryField(3, 1024, (d, r, dev) => d.GpsVelocityUncertainty = r.F()),
            new BinaryField(3, 2048, (d, r, dev) => d.GpsTimeUncertainty = r.F()),

            new BinaryField(4, 1, (d, r, dev) => d.VpeStatus = (ushort)r.I()),
            new BinaryField(4, 2, (d, r, dev) => d.YawPitchRoll = r.Ypr()),
            new BinaryField(4, 4, (d, r, dev) => d.Quaternion = new Quaternion(r.D(), r.D(), r.D(), r.D())),
            new BinaryField(4, 8, (d, r, dev) => d.Dcm = new Dcm(r.M3())),
            new BinaryField(4, 16, (d, r, dev) => d.MagneticNed = r.V3()),
            new BinaryField(4, 32, (d, r, dev) => d.AccelerationNed = r.V3()),
            new BinaryField(4, 64, (d, r, dev) => d.LinearAccelerationBody = r.V3()),
            new BinaryField(4, 128, (d, r, dev) => d.LinearAccelerationNed = r.V3()),
            new BinaryField(4, 256, (d, r, dev) => d.YawPitchRollUncertainty = r.V3()),

            new BinaryField(5, 1, (d, r, dev) => d.InsStatus = new InsStatus((ushort)r.I())),
            new BinaryField(5, 2, (d, r, dev) => SetEstimatedPosition(d, r)),
            new BinaryField(5, 4, (d, r, dev) => d.EstimatedPositionEcef = r.V3()),
            new BinaryField(5, 8, (d, r, dev) => d.EstimatedVelocityBody = r.V3()),
            new BinaryField(5, 16, (d, r, dev) => d.EstimatedVelocityNed = r.V3()),
            new BinaryField(5, 32, (d, r, dev) => d.EstimatedVelocityEcef = r.V3()),
            new BinaryField(5, 64, (d, r, dev) => d.MagneticEcef = r.V3()),
            new BinaryField(5, 128, (d, r, dev) => d.AccelerationEcef = r.V3()),
            new BinaryField(5, 256, (d, r, dev) => d.LinearAccelerationEcef = r.V3()),
            new BinaryField(5, 512, (d, r, dev) => d.EstimatedPositionUncertainty = r.F()),
            new BinaryField(5, 1024, (d, r, dev) => d.EstimatedVelocityUncertainty = r.F())
        };

        /// <summary>
        /// The sample an async message carries; null for a line that is none.
        /// </summary>
        private CompositeData ParseAsyncMessage(string[] fields)
        {
            var d = new CompositeData();
            var r = new FieldReader(fields, 1);
            switch (fields[0])
            {
                case "VNYPR":
                    d.YawPitchRoll = r.Ypr();
                    break;
                case "VNQTN":
                    d.Quaternion = new Quaternion(r.D(), r.D(), r.D(), r.D());
                    break;
                case "VNDCM":
                    d.Dcm = new Dcm(r.M3());
                    break;
                case "VNMAG":
                    d.Magnetic = r.V3();
                    break;
                case "VNACC":
                    d.Acceleration = r.V3();
                    break;
                case "VNGYR":
                    d.AngularRate = r.V3();
                    break;
                case "VNYMR":
                    d.YawPitchRoll = r.Ypr();
                    goto case "VNMAR";
                case "VNMAR":
                    d.Magnetic = r.V3();
                    d.Acceleration = r.V3();
                    d.AngularRate = r.V3();
                    break;
                case "VNCMR":
                    d.Magnetic = r.V3();
                    d.Acceleration = r.V3();
                    d.AngularUncompensated = r.V3();
                    break;
                case "VNMPR":
                    d.Magnetic = r.V3();
                    d.Temperature = r.D();
                    d.Pressure = r.D();
                    break;
                case "VNIMU":
                    d.MagneticUncompensated = r.V3();
                    d.AccelerationUncompensated = r.V3();
                    d.AngularUncompensated = r.V3();
                    d.Temperature = r.D();
                    d.Pressure = r.D();
                    break;
                case "VNGPS":
                    ReadGpsSolution(d, r);
                    break;
                case "VNGPP":
                    ReadGpsSolution(d, r);
                    d.Pressure = r.D();
                    break;
                case "VNINS":
                    d.GpsTow = r.D();
                    d.GpsWeek = (ushort)r.I();
                    d.InsStatus = new InsStatus((ushort)r.I());
                    d.YawPitchRoll = r.Ypr();
                    SetEstimatedPosition(d, r);
                    d.EstimatedVelocityNed = r.V3();
                    d.EstimatedAttitudeUncertainty = r.F();
                    d.EstimatedPositionUncertainty = r.F();
                    d.EstimatedVelocityUncertainty = r.F();
                    break;
                case "VNBIN":
                    var groups = new int[6];
                    for (int g = 0; g < groups.Length; g++)
                        groups[g] = r.I();
                    foreach (var field in BinaryFields)
                        if ((groups[field.Group] & field.Bit) != 0)
                            field.Read(d, r, this);
                    break;
                default:
                    return null;
            }
            SetAttitude(d);
            return d;
        }

        /// <summary>
        /// The 15 fields of a GPS solution (message VNGPS, register 21).
        /// </summary>
        private static void ReadGpsSolution(CompositeData d, FieldReader r)
        {
            d.GpsTow = r.D();
            d.GpsWeek = (ushort)r.I();
            d.GpsFix = (CompositeData.GpsFixType)r.I();
            d.GpsNumSats = (byte)r.I();
            d.GpsPositionLla = r.V3();
            d.GpsVelocityNed = r.V3();
            d.GpsPositionUncertaintyNed = r.V3();
            d.GpsVelocityUncertainty = r.F();
            d.GpsTimeUncertainty = r.F();
        }

        private static void SetEstimatedPosition(CompositeData d, FieldReader r)
        {
            d.EstimatedPositionLla = r.V3();
            d.Position = Location.CreateFromLla(d.EstimatedPositionLla.X, d.EstimatedPositionLla.Y, d.EstimatedPositionLla.Z);
        }

        /// <summary>
        /// The attitude of a sample that carries one in any form.
        /// </summary>
        private static void SetAttitude(CompositeData d)
        {
            if (d.Quaternion != null)
                d.Attitude = new Attitude(d.Quaternion);
            else if (d.YawPitchRoll != null)
                d.Attitude = new Attitude(MConv.YprToQuat(d.YawPitchRoll));
            else if (d.Dcm != null)
                d.Attitude = new Attitude(MConv.YprToQuat(MConv.DcmToYpr(d.Dcm)));
        }

        private class BinaryField
        {
            public BinaryField(int group, int bit, Action<CompositeData, FieldReader, VnDevice> read)
            {
                Group = group;
                Bit = bit;
                Read = read;
            }

            public int Group { get; private set; }
            public int Bit { get; private set; }
            public Action<CompositeData, FieldReader, VnDevice> Read { get; private set; }
        }
    }
}
