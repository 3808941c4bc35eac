/*
 * Bundles ten IMU filtering settings into one value for a property grid: a window size and a
 * filter mode for each of the magnetometer, accelerometer, gyro, temperature and pressure
 * channels. SortedProperty fixes the display order 0 to 9. That is the same order the constructor
 * takes its arguments and VnImuFilteringConfigurationConverter writes and reads its text form.
 * Each ShouldSerialize method compares one property with its VnDevice factory default, and Equals
 * requires all ten to match exactly.
 */
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	/// <summary>
	/// The converter turns an instance into pipe-separated text and back by position. Adding,
	/// removing or reordering a property here therefore means changing the converter's format
	/// string and parse sequence, the constructor and Equals together.
	/// </summary>
	[TypeConverter(typeof(VnImuFilteringConfigurationConverter))]
	internal class VnImuFilteringConfiguration
	{
		/// <summary>
		/// Window sizes are ushort, so they range from 0 to 65535. The converter's ushort.Parse
		/// rejects text outside that range.
		/// </summary>
		[SortedProperty(0)]
		[DisplayName("Mag Window Size")]
		[Description("Number of previous measurements averaged for magnetic measurements.")]
		public ushort MagWindowSize { get; set; }
        /// <summary>
        /// A true result marks the property as changed from the factory default. The method is
        /// matched by the name ShouldSerialize plus the property name, so each method must keep its
        /// property's exact name.
        /// </summary>
        public bool ShouldSerializeMagWindowSize() { return VnDevice.FactoryDefaultMagWindowSize != MagWindowSize; }

		[DisplayName("Accel Window Size")]
		[SortedProperty(1)]
		[Description("Number of previous measurements averaged for acceleration measurements.")]
		public ushort AccelWindowSize { get; set; }
        public bool ShouldSerializeAccelWindowSize() { return VnDevice.FactoryDefaultAccelWindowSize != AccelWindowSize; }

		[DisplayName("Gyro Window Size")]
		[SortedProperty(2)]
		[Description("Number of previous measurements averaged for gyro measurements.")]
		public ushort GyroWindowSize { get; set; }
        public bool ShouldSerializeGyroWindowSize() { return VnDevice.FactoryDefaultGyroWindowSize != GyroWindowSize; }

		[DisplayName("Temp Window Size")]
		[SortedProperty(3)]
		[Description("Number of previous measurements averaged for temperature measurements.")]
		public ushort TempWindowSize { get; set; }
        public bool ShouldSerializeTempWindowSize() { return VnDevice.FactoryDefaultTempWindowSize != TempWindowSize; }

		[DisplayName("Pres Window Size")]
		[SortedProperty(4)]
		[Description("Number of previous measurements averaged for pressure measurements.")]
		public ushort PresWindowSize { get; set; }
        public bool ShouldSerializePresWindowSize() { return VnDevice.FactoryDefaultPresWindowSize != PresWindowSize; }

		/// <summary>
		/// The five filter modes follow the five window sizes and all share the enum type
		/// VnDevice.ImuFilterMode.
		/// </summary>
		[DisplayName("Mag Filter Mode")]
		[SortedProperty(5)]
		[Description("Filtering mode for magnetic measurements.")]
		public VnDevice.ImuFilterMode MagFilterMode { get; set; }
        public bool ShouldSerializeMagFilterMode() { return VnDevice.FactoryDefaultMagFilterMode != MagFilterMode; }

		[DisplayName("Accel Filter Mode")]
		[SortedProperty(6)]
		[Description("Filtering mode for acceleration measurements.")]
		public VnDevice.ImuFilterMode AccelFilterMode { get; set; }
        public bool ShouldSerializeAccelFilterMode() { return VnDevice.FactoryDefaultAccelFilterMode != AccelFilterMode; }

		[DisplayName("Gyro Filter Mode")]
		[SortedProperty(7)]
		[Description("Filtering mode for gyro measurements.")]
		public VnDevice.ImuFilterMode GyroFilterMode { get; set; }
        public bool ShouldSerializeGyroFilterMode() { return VnDevice.FactoryDefaultGyroFilterMode != GyroFilterMode; }

		[DisplayName("Temp Filter Mode")]
		[SortedProperty(8)]
		[Description("Filtering mode for temperature measurements.")]
		public VnDevice.ImuFilterMode TempFilterMode { get; set; }
        public bool ShouldSerializeTempFilterMode() { return VnDevice.FactoryDefaultTempFilterMode != TempFilterMode; }

		[DisplayName("Pres Filter Mode")]
		[SortedProperty(9)]
		[Description("Filtering mode for pressure measurements.")]
		public VnDevice.ImuFilterMode PresFilterMode { get; set; }
        public bool ShouldSerializePresFilterMode() { return VnDevice.FactoryDefaultPresFilterMode != PresFilterMode; }

		public VnImuFilteringConfiguration()
		{
		}

		/// <summary>
		/// Arguments are assigned one to one in display order, and no range or consistency check is
		/// made.
		/// </summary>
		public VnImuFilteringConfiguration(ushort magWindowSize, ushort accelWindowSize, ushort gyroWindowSize, ushort tempWindowSize, ushort presWindowSize, VnDevice.ImuFilterMode magFilterMode, VnDevice.ImuFilterMode accelFilterMode, VnDevice.ImuFilterMode gyroFilterMode, VnDevice.ImuFilterMode tempFilterMode, VnDevice.ImuFilterMode presFilterMode)
		{
			MagWindowSize = magWindowSize;
			AccelWindowSize = accelWindowSize;
			GyroWindowSize = gyroWindowSize;
			TempWindowSize = tempWindowSize;
			PresWindowSize = presWindowSize;
			MagFilterMode = magFilterMode;
			AccelFilterMode = accelFilterMode;
			GyroFilterMode = gyroFilterMode;
			TempFilterMode = tempFilterMode;
			PresFilterMode = presFilterMode;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is VnImuFilteringConfiguration))
				return false;
			var other = (VnImuFilteringConfiguration)obj;
			// All ten fields are compared with ==, the window sizes as numbers and the modes as
			// enum values.
			return (MagWindowSize == other.MagWindowSize) && (AccelWindowSize == other.AccelWindowSize) && (GyroWindowSize == other.GyroWindowSize) && (TempWindowSize == other.TempWindowSize) && (PresWindowSize == other.PresWindowSize) && (MagFilterMode == other.MagFilterMode) && (AccelFilterMode == other.AccelFilterMode) && (GyroFilterMode == other.GyroFilterMode) && (TempFilterMode == other.TempFilterMode) && (PresFilterMode == other.PresFilterMode);
		}
	}
}
