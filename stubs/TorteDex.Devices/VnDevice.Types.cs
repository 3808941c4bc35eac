// Stand-in for the value types nested in the maker's VnDevice: the codes of register fields and
// async output types (numbers as in Protocol.md) and the event arguments.
using System;
using System.ComponentModel;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Devices
{
    public partial class VnDevice
    {
        public enum AsyncOutputType
        {
            [Description("Off")] None = 0,
            [Description("Yaw, Pitch, Roll")] Ypr = 1,
            [Description("Quaternion")] Qtn = 2,
            [Description("Direction Cosine Matrix")] Dcm = 3,
            [Description("Magnetic")] Mag = 4,
            [Description("Acceleration")] Acc = 5,
            [Description("Angular Rate")] Gyr = 6,
            [Description("Magnetic, Acceleration, Angular Rate")] MagAccGyr = 7,
            [Description("Yaw, Pitch, Roll, Magnetic, Acceleration, Angular Rate")] YprMagAccGyr = 8,
            [Description("Magnetic, Acceleration, Uncompensated Angular Rate")] CpfMagAccRaw = 9,
            [Description("Magnetic, Temperature, Pressure")] MagPres = 10,
            [Description("Uncompensated IMU, Temperature, Pressure")] ImuMagPres = 11,
            [Description("GPS Solution")] Gps = 12,
            [Description("GPS Solution, Pressure")] GpsPres = 13,
            [Description("INS Solution")] Ins = 14,
            [Description("Binary Output 1")] Binary1 = 15,
            [Description("Binary Output 2")] Binary2 = 16,
            [Description("Binary Output 3")] Binary3 = 17
        }

        public enum ErrorCode
        {
            InvalidChecksum = 1,
            UnknownCommand = 2,
            InvalidRegister = 3,
            InvalidParameter = 4,
            WrongParameterCount = 5,
            ReadOnlyRegister = 6,
            NotEnoughBaudrate = 7
        }

        public enum SyncInMode { Count2 = 0, Adc2 = 1, Async2 = 2, Count = 3, Imu = 4, Async = 5, Adc = 6, GpsPps = 7 }

        public enum SyncInEdge { Rising = 0, Falling = 1 }

        public enum SyncOutMode { None = 0, ImuStart = 1, ImuReady = 2, Vn100_Ahrs = 3, Stereo = 4, GpsPps = 5 }

        public enum SyncOutPolarity { Negative = 0, Positive = 1 }

        public enum CountMode { None = 0, SyncInCount = 1, SyncInTime = 2, SyncOutCount = 3, GpsPPS = 4 }

        public enum StatusMode { Off = 0, VpeStatus = 1, InsStatus = 2 }

        public enum ChecksumMode { Off = 0, Checksum8 = 1, Crc16 = 2 }

        public enum ErrorMode { Ignore = 0, SendError = 1, AsyncOff = 2 }

        public enum ImuFilterMode { NoFiltering = 0, Uncompensated = 1, Compensated = 2, Both = 3 }

        public enum DeltaIntegrationFrame { Body = 0, Ned = 1 }

        public enum DeltaCompensation { None = 0, Bias = 1 }

        public enum HeadingMode { Absolute = 0, Relative = 1, Indoor = 2 }

        public enum FilteringMode { Off = 0, Mode1 = 1 }

        public enum TuningMode { Off = 0, Mode1 = 1 }

        /// <summary>
        /// One is the name some callers give the 3D mode.
        /// </summary>
        public enum MagneticMode { MagOnly2D = 0, MagOnly3D = 1, One = 1 }

        public enum ExternalSensorMode { Internal = 0, External = 1 }

        public enum HsiMode { Off = 0, Run = 1, Reset = 2 }

        /// <summary>
        /// None is the name some callers give Off.
        /// </summary>
        public enum HsiOutput { Off = 0, None = 0, NoOnboard = 1, Body = 2, UseOnboard = 3 }

        public class AsyncDataReceivedEventArgs : EventArgs
        {
            public AsyncDataReceivedEventArgs(CompositeData data)
            {
                Data = data;
            }

            public CompositeData Data { get; private set; }
        }

        public class AsyncErrorReceivedEventArgs : EventArgs
        {
            public AsyncErrorReceivedEventArgs(ErrorCode errorCode)
            {
                ErrorCode = errorCode;
            }

            public ErrorCode ErrorCode { get; private set; }
        }

        /// <summary>
        /// Raised when the magnetometer compensation has been written: C the soft-iron matrix,
        /// B the hard-iron vector.
        /// </summary>
        public class MagHsiSetEventArgs : EventArgs
        {
            public MagHsiSetEventArgs(Matrix c, double[] b)
            {
                C = c;
                B = b;
            }

            public Matrix C { get; private set; }

            public double[] B { get; private set; }
        }
    }
}
