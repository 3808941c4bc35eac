/*
 * Holds a VN-100 binary output configuration as plain properties so a property grid can edit it,
 * and converts it to and from BinaryOutputConfig. Sync copies a BinaryOutputConfig in, casting
 * each group to a local flags enum, and the one-argument constructor also runs it.
 * ToBinaryOutputConfig casts the edited values back into a new config. Each ShouldSerialize method
 * compares one property with VnDevice.FactoryDefaultBinaryOutputConfig, and Equals compares every
 * setting except OutputGroup.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    /// <summary>
    /// Attaches the converter the component model uses when this object is shown or edited as a
    /// grid value.
    /// </summary>
    [TypeConverter(typeof(Vn100BinaryOutputControlConverter))]
    class Vn100BinaryOutputControl
    {
        /// <summary>
        /// VN-100 async out destination options.
        /// </summary>
        [SortedProperty(0)]
        [DisplayName("Async Mode")]
        [Description("Selects where the binary output data should be sent out.")]
        public int AsyncMode { get; set; }
        /// <summary>
        /// Follows the ShouldSerialize&lt;Property&gt; convention and returns true only when the
        /// value differs from the factory default. The stored int is cast to AsyncModeOption first,
        /// so any int, even one with no named option, is compared by its numeric value.
        /// </summary>
        public bool ShouldSerializeAsyncMode()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.AsyncMode == (BinaryOutputConfig.AsyncModeOption)AsyncMode);
        }

        /// <summary>
        /// Per the description, the message rate is the IMU rate divided by this value, e.g. 800 Hz
        /// / 8 = 100 Hz; as a ushort it spans 0 to 65535.
        /// </summary>
        [SortedProperty(1)]
        [DisplayName("Rate Divisor")]
        [Description("Sets the fixed rate at which the binary message will be sent out. This is a divisor for the IMU Rate which is nominally 800 Hz.")]
        public ushort RateDivisor { get; set; }
        public bool ShouldSerializeRateDivisor()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.RateDivisor == RateDivisor);
        }

        /// <summary>
        /// Read-only in the grid. Sync fills it, but ToBinaryOutputConfig does not copy it back and
        /// Equals does not compare it.
        /// </summary>
        [ReadOnly(true)]
        [DisplayName("Output Group")]
        [Description("The selection of output groups for the binary output register. This does not need to be set by the user and is constructed automatically from configuring the individual output fields below.")]
        [SortedProperty(2)]
        public BinaryOutputConfig.OutputGroupOptions OutputGroup { get; set; }
        public bool ShouldSerializeOutputGroup()
        {
            return !(VnDevice.FactoryDefaultBinaryOutputConfig.OutputGroup == OutputGroup);
        }

        /// <summary>
        /// VN-100 Common output group
        /// </summary>
        [Flags()]
        public enum CommonGroupOptions : int
        {
            /// <summary>
            /// Each member is one bit so the flag editor can combine them. Bits 2, 64 and 128 are
            /// unused here; the VN-200 enum gives them to TimeGps, Position and Velocity. Sync and
            /// ToBinaryOutputConfig convert by numeric value, so each value must stay equal to its
            /// counterpart in BinaryOutputConfig.CommonGroupOptions.
            /// </summary>
            None = 0,
            TimeStartup = 1,
            TimeSyncIn = 4,
            YawPitchRoll = 8,
            Quaternion = 16,
            AngularRate = 32,
            Accel = 256,
            Imu = 512,
            MagPres = 1024,
            DeltaTheta = 2048,
            VpeStatus = 4096,
            SyncInCnt = 8192
        }

        /// <summary>
        /// Common group options.
        /// </summary>
        [DisplayName("Common Group")]
        [Description("Selection of common output data types for binary data output.")]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        [SortedProperty(3)]
        public CommonGroupOptions CommonGroup { get; set; }
        /// <summary>
        /// Both sides are cast to int because the local enum and BinaryOutputConfig's enum are
        /// distinct types that cannot be compared directly.
        /// </summary>
        public bool ShouldSerializeCommonGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.CommonGroup == (int)CommonGroup);
        }

        /// <summary>
        /// VN-100 IMU group flags.
        /// </summary>
        [Flags()]
        public enum ImuGroupOptions : int
        {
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
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        [Description("Selection of IMU output data types for binary data output.")]
        [SortedProperty(4)]
        public ImuGroupOptions ImuGroup { get; set; }
        public bool ShouldSerializeImuGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.ImuGroup == (int)ImuGroup);
        }

        /// <summary>
        /// VN-100 Attitude group flags.
        /// </summary>
        [Flags()]
        public enum AttitudeGroupOptions : int
        {
            None = 0,
            VpeStatus = 1,
            YawPitchRoll = 2,
            Quaternion = 4,
            DCM = 8,
            MagNed = 16,
            AccelNed = 32,
            LinearAccelBody = 64,
            LinearAccelNed = 128,
            YprU = 256
        }

        /// <summary>
        /// Attitude group options.
        /// </summary>
        [SortedProperty(5)]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        [DisplayName("Attitude Group")]
        [Description("Selection of attitude output data types for binary data output.")]
        public AttitudeGroupOptions AttitudeGroup { get; set; }
        public bool ShouldSerializeAttitudeGroup()
        {
            return !((int)VnDevice.FactoryDefaultBinaryOutputConfig.AttitudeGroup == (int)AttitudeGroup);
        }

        /// <summary>
        /// Initializes a new instance of the VN-100 binary output control module.
        /// </summary>
        public Vn100BinaryOutputControl()
        {
        }

        /// <summary>
        /// Initializes a new instance of the VN-100 binary output control module.
        /// </summary>
        public Vn100BinaryOutputControl(BinaryOutputConfig boc)
        {
            // Delegates to Sync so construction and later refreshes fill the properties the same
            // way. boc must not be null, since Sync reads its members.
            Sync(boc);
        }

        /// <summary>
        /// Synchronize the binary output configuration and decompose.
        /// </summary>
        public void Sync(BinaryOutputConfig boc)
        {
            AsyncMode = (int)boc.AsyncMode;
            RateDivisor = boc.RateDivisor;
            OutputGroup = boc.OutputGroup;
            // Enum-to-enum casts keep the numeric value, so a device value of 40 (8 | 32) becomes
            // YawPitchRoll | AngularRate. Bits with no member here are kept rather than dropped.
            CommonGroup = (CommonGroupOptions)boc.CommonGroup;
            ImuGroup = (ImuGroupOptions)boc.ImuGroup;
            AttitudeGroup = (AttitudeGroupOptions)boc.AttitudeGroup;
        }

        /// <summary>
        /// Converts this class to a valid binary output configuration object which can
        /// then be used with the VN-100 device command interface.
        /// </summary>
        public BinaryOutputConfig ToBinaryOutputConfig()
        {
            // Builds a new config on each call. OutputGroup is not set, and AsyncMode is cast back
            // from its int without any range check.
            return new BinaryOutputConfig
            {
                AsyncMode = (BinaryOutputConfig.AsyncModeOption)AsyncMode,
                RateDivisor = RateDivisor,
                CommonGroup = (BinaryOutputConfig.CommonGroupOptions)CommonGroup,
                ImuGroup = (BinaryOutputConfig.ImuGroupOptions)ImuGroup,
                AttitudeGroup = (BinaryOutputConfig.AttitudeGroupOptions)AttitudeGroup
            };
        }

        public override bool Equals(object obj)
        {
            // The is test also makes a null argument return false.
            if (!(obj is Vn100BinaryOutputControl)) return false;

            Vn100BinaryOutputControl binConfig = (Vn100BinaryOutputControl)obj;

            // OutputGroup is left out of this comparison.
            return AsyncMode == binConfig.AsyncMode &&
                   RateDivisor == binConfig.RateDivisor &&
                   CommonGroup == binConfig.CommonGroup &&
                   ImuGroup == binConfig.ImuGroup &&
                   AttitudeGroup == binConfig.AttitudeGroup;
        }
    }
}
