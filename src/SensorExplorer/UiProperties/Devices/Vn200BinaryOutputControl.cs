/*
 * Holds a VN-200 binary output configuration as editable grid properties and converts it to and
 * from BinaryOutputConfig. Beside the groups of the VN-100 control, it adds Time, GPS and INS
 * groups. Sync copies a config in, and the one-argument constructor also runs it.
 * ToBinaryOutputConfig builds a fresh config from the edited values. Each ShouldSerialize method
 * checks one property against VnDevice.FactoryDefaultBinaryOutputConfig, and Equals compares all
 * settings but OutputGroup.
 */
using System;
using System.Linq;
using TorteDex.Devices;
using System.ComponentModel;
using System.Drawing.Design;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    /// <summary>
    /// Rendering and parsing of this object as a grid value go through the named converter.
    /// </summary>
    [TypeConverter(typeof(Vn200BinaryOutputControlConverter))]
    class Vn200BinaryOutputControl
    {
        /// <summary>
        /// VN-200 async out destination options.
        /// </summary>
        [DisplayName("Async Mode")]
        [SortedProperty(0)]
        [Description("Selects where the binary output data should be sent out.")]
        public int AsyncMode { get; set; }
        /// <summary>
        /// Returns true only when the mode differs from the factory default. The stored int is cast
        /// to AsyncModeOption first, so the comparison is by numeric value.
        /// </summary>
        public bool ShouldSerializeAsyncMode()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.AsyncMode == (BinaryOutputConfig.AsyncModeOption)AsyncMode);
        }

        /// <summary>
        /// With the nominal 800 Hz IMU rate named in the description, a divisor of 4 gives 200 Hz
        /// and a divisor of 800 gives 1 Hz.
        /// </summary>
        [DisplayName("Rate Divisor")]
        [Description("Sets the fixed rate at which the binary message will be sent out. This is a divisor for the IMU Rate which is nominally 800 Hz.")]
        [SortedProperty(1)]
        public ushort RateDivisor { get; set; }
        public bool ShouldSerializeRateDivisor()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.RateDivisor == RateDivisor);
        }

        /// <summary>
        /// Shown read-only. Sync sets it, yet neither ToBinaryOutputConfig nor Equals uses it.
        /// </summary>
        [SortedProperty(2)]
        [ReadOnly(true)]
        [DisplayName("Output Group")]
        [Description("The selection of output groups for the binary output register. This does not need to be set by the user and is constructed automatically from configuring the individual output fields below.")]
        public BinaryOutputConfig.OutputGroupOptions OutputGroup { get; set; }
        public bool ShouldSerializeOutputGroup()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.OutputGroup == OutputGroup);
        }


        /// <summary>
        /// VN-200 Common output group
        /// </summary>
        [Flags()]
        public enum CommonGroupOptions : int
        {
            /// <summary>
            /// Fifteen single-bit flags from 1 to 16384. Sync and ToBinaryOutputConfig convert by
            /// numeric value, so each must match the value in
            /// BinaryOutputConfig.CommonGroupOptions. For example, Ypr | Position = 8 | 64 = 72
            /// crosses over as 72.
            /// </summary>
            None = 0,
            TimeStartup = 1,
            TimeGps = 2,
            TimeSyncIn = 4,
            Ypr = 8,
            Qtn = 16,
            AngularRate = 32,
            Position = 64,
            Velocity = 128,
            Accel = 256,
            Imu = 512,
            MagPres = 1024,
            DeltaTheta = 2048,
            InsStatus = 4096,
            SyncInCnt = 8192,
            TimeGpsPps = 16384
        }

        /// <summary>
        /// Common group options.
        /// </summary>
        [DisplayName("Common Group")]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        [Description("Selection of common output data types for binary data output.")]
        [SortedProperty(3)]
        public CommonGroupOptions CommonGroup { get; set; }
        /// <summary>
        /// Compared as ints because the two enum types differ. A selection equal to the default,
        /// such as None against None, yields false.
        /// </summary>
        public bool ShouldSerializeCommonGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.CommonGroup == (int)CommonGroup);
        }

        /// <summary>
        /// VN-200 Time group. 
        /// </summary>
        [DisplayName("Time Group")]
        [Description("Selection of time output data types for binary data output.")]
        [SortedProperty(4)]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        public BinaryOutputConfig.TimeGroupOptions TimeGroup { get; set; }
        /// <summary>
        /// TimeGroup uses BinaryOutputConfig's own enum type, so unlike the other groups it needs
        /// no cast here, in Sync or in ToBinaryOutputConfig.
        /// </summary>
        public bool ShouldSerializeTimeGroup()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.TimeGroup == TimeGroup);
        }

        /// <summary>
        /// VN-200 IMU group flags.
        /// </summary>
        [Flags()]
        public enum ImuGroupOptions : int
        {
            /// <summary>
            /// Same twelve flags and values as the VN-100 IMU enum, 1 through 2048 with no gaps.
            /// </summary>
            None = 0,
            ImuStatus = 1,
            UncompMag = 2,
            UncompAccel = 4,
            UncompGyro = 8,
            Temp = 16,
            Pres = 32,
            DeltaTheta = 64,
            DeltaV = 128,
            Mag = 256,
            Accel = 512,
            AngularRate = 1024,
            SensSat = 2048
        }

        /// <summary>
        /// IMU group options.
        /// </summary>
        [DisplayName("IMU Group")]
        [Description("Selection of IMU output data types for binary data output.")]
        [SortedProperty(5)]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        public ImuGroupOptions ImuGroup { get; set; }
        public bool ShouldSerializeImuGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.ImuGroup == (int)ImuGroup);
        }

        /// <summary>
        /// VN-200 GPS group flags.
        /// </summary>
        [Flags()]
        public enum GpsGroupOptions : int
        {
            /// <summary>
            /// GPS flags 1 to 2048 with no gaps, converted by value to
            /// BinaryOutputConfig.GpsGroupOptions.
            /// </summary>
            None = 0,
            Utc = 1,
            Tow = 2,
            Week = 4,
            NumSats = 8,
            Fix = 16,
            PosLla = 32,
            PosEcef = 64,
            VelNed = 128,
            VelEcef = 256,
            PosU = 512,
            VelU = 1024,
            TimeU = 2048
        }

        /// <summary>
        /// GPS group options.
        /// </summary>
        [DisplayName("GPS Group")]
        [Description("Selection of GPS output data types for binary data output.")]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        [SortedProperty(6)]
        public GpsGroupOptions GpsGroup { get; set; }
        public bool ShouldSerializeGpsGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.GpsGroup == (int)GpsGroup);
        }

        /// <summary>
        /// VN-200 Attitude group flags.
        /// </summary>
        [Flags()]
        public enum AttitudeGroupOptions : int
        {
            /// <summary>
            /// Same bit values as the VN-100 attitude enum, with shorter names (Ypr, Qtn, Dcm).
            /// </summary>
            None = 0,
            VpeStatus = 1,
            Ypr = 2,
            Qtn = 4,
            Dcm = 8,
            MagNed = 16,
            AccelNed = 32,
            LinearAccelBody = 64,
            LinearAccelNed = 128,
            YprU = 256
        }

        /// <summary>
        /// Attitude group options.
        /// </summary>
        [DisplayName("Attitude Group")]
        [Description("Selection of attitude output data types for binary data output.")]
        [SortedProperty(7)]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        public AttitudeGroupOptions AttitudeGroup { get; set; }
        public bool ShouldSerializeAttitudeGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.AttitudeGroup == (int)AttitudeGroup);
        }

        /// <summary>
        /// VN-200 INS group flags.
        /// </summary>
        [Flags()]
        public enum InsGroupOptions : int
        {
            /// <summary>
            /// Eleven INS flags from 1 to 1024, carried to BinaryOutputConfig.InsGroupOptions by
            /// numeric cast.
            /// </summary>
            None = 0,
            InsStatus = 1,
            PosLla = 2,
            PosEcef = 4,
            VelBody = 8,
            VelNed = 16,
            VelEcef = 32,
            MagEcef = 64,
            AccelEcef = 128,
            LinearAccelEcef = 256,
            PosU = 512,
            VelU = 1024
        }

        /// <summary>
        /// INS group options.
        /// </summary>
        [DisplayName("INS Group")]
        [Description("Selection of INS output data types for binary data output.")]
        [SortedProperty(8)]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        public InsGroupOptions InsGroup { get; set; }
        public bool ShouldSerializeInsGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.InsGroup == (int)InsGroup);
        }

        /// <summary>
        /// Initializes a new instance of the VN-200 binary output control module.
        /// </summary>
        public Vn200BinaryOutputControl()
        {
        }

        /// <summary>
        /// Initializes a new instance of the VN-200 binary output control module.
        /// </summary>
        public Vn200BinaryOutputControl(BinaryOutputConfig boc)
        {
            // Sync does all the copying. A null boc fails there on the first member read.
            Sync(boc);
        }

        /// <summary>
        /// Synchronize the binary output configuration and decompose.
        /// </summary>
        public void Sync(BinaryOutputConfig boc)
        {
            // Copies every group, including the read-only OutputGroup. Local enums are filled by
            // casting, which keeps bits that have no named member.
            AsyncMode = (int)boc.AsyncMode;
            RateDivisor = boc.RateDivisor;
            OutputGroup = boc.OutputGroup;
            CommonGroup = (CommonGroupOptions)boc.CommonGroup;
            TimeGroup = boc.TimeGroup;
            ImuGroup = (ImuGroupOptions)boc.ImuGroup;
            GpsGroup = (GpsGroupOptions)boc.GpsGroup;
            AttitudeGroup = (AttitudeGroupOptions)boc.AttitudeGroup;
            InsGroup = (InsGroupOptions)boc.InsGroup;
        }

        /// <summary>
        /// Converts this class to a valid binary output configuration object which can
        /// then be used with the VN-200 device command interface.
        /// </summary>
        public BinaryOutputConfig ToBinaryOutputConfig()
        {
            // OutputGroup is not assigned in the initializer, so the returned config keeps
            // whatever value BinaryOutputConfig's construction leaves in it.
            return new BinaryOutputConfig
            {
                AsyncMode = (BinaryOutputConfig.AsyncModeOption)AsyncMode,
                RateDivisor = RateDivisor,
                CommonGroup = (BinaryOutputConfig.CommonGroupOptions)CommonGroup,
                TimeGroup = TimeGroup,
                ImuGroup = (BinaryOutputConfig.ImuGroupOptions)ImuGroup,
                GpsGroup = (BinaryOutputConfig.GpsGroupOptions)GpsGroup,
                AttitudeGroup = (BinaryOutputConfig.AttitudeGroupOptions)AttitudeGroup,
                InsGroup = (BinaryOutputConfig.InsGroupOptions)InsGroup
            };
        }

        public override bool Equals(object obj)
        {
            // A null argument, or any object that is not a Vn200BinaryOutputControl, returns
            // false; a Vn100BinaryOutputControl never equals this type.
            if (!(obj is Vn200BinaryOutputControl)) return false;

            Vn200BinaryOutputControl binConfig = (Vn200BinaryOutputControl)obj;

            // Eight settings are compared, and OutputGroup is not among them, so two controls that
            // differ only there are equal.
            return AsyncMode == binConfig.AsyncMode &&
                   RateDivisor == binConfig.RateDivisor &&
                   CommonGroup == binConfig.CommonGroup &&
                   TimeGroup == binConfig.TimeGroup &&
                   ImuGroup == binConfig.ImuGroup &&
                   GpsGroup == binConfig.GpsGroup &&
                   AttitudeGroup == binConfig.AttitudeGroup &&
                   InsGroup == binConfig.InsGroup;
        }
    }
}
