/*
 * Holds the IMU rate, navigation divisor, and Kalman filter target and minimum rates as one
 * property-grid value shown through VnImuRateConfigurationControlConverter. Each ShouldSerialize
 * method compares one property with its VnDevice factory default, and Equals requires all four to
 * match.
 */
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	[TypeConverter(typeof(VnImuRateConfigurationControlConverter))]
	internal class VnImuRateConfigurationControl
	{
		[SortedProperty(0)]
		[Description("The update rate for the IMU subsystem.")]
		[DisplayName("IMU Rate")]
		public ushort ImuRate { get; set; }
		public bool ShouldSerializeImuRate() { return VnDevice.FactoryDefaultImuRate != ImuRate; }

		[SortedProperty(1)]
		[Description("Sets the update rate for the NavState subsystem relative to the rate of the IMU subsystem, expressed as a divisor.")]
		[DisplayName("Nav Divisor")]
		public ushort NavDivisor { get; set; }
		public bool ShouldSerializeNavDivisor() { return VnDevice.FactoryDefaultNavDivisor != NavDivisor; }

		[SortedProperty(2)]
		[Description("The target rate (in Hz) for the AHRS & INS Kalman filters.")]
		[DisplayName("Filter Target Rate")]
		public float FilterTargetRate { get; set; }
		/// <summary>
		/// The float rates are compared with their defaults using exact !=, so a value that differs
		/// only in its last bits counts as changed.
		/// </summary>
		public bool ShouldSerializeFilterTargetRate() { return VnDevice.FactoryDefaultFilterTargetRate != FilterTargetRate; }

		[DisplayName("Filter Min Rate")]
		[SortedProperty(3)]
		[Description("The minimum allowed rate (in Hz) for the AHRS & INS Kalman filters.")]
		public float FilterMinRate { get; set; }
		public bool ShouldSerializeFilterMinRate() { return VnDevice.FactoryDefaultFilterMinRate != FilterMinRate; }

		public VnImuRateConfigurationControl()
		{
		}

		/// <summary>
		/// Arguments are stored as given. Nothing here checks that FilterMinRate stays at or below
		/// FilterTargetRate, or that NavDivisor is nonzero.
		/// </summary>
		public VnImuRateConfigurationControl(ushort imuRate, ushort navDivisor, float filterTargetRate, float filterMinRate)
		{
			ImuRate = imuRate;
			NavDivisor = navDivisor;
			FilterTargetRate = filterTargetRate;
			FilterMinRate = filterMinRate;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is VnImuRateConfigurationControl))
				return false;
			var temp = (VnImuRateConfigurationControl)obj;
			// Integer and float fields alike use ==, so the float rates must match exactly.
			return (ImuRate == temp.ImuRate) && (NavDivisor == temp.NavDivisor) && (FilterTargetRate == temp.FilterTargetRate) && (FilterMinRate == temp.FilterMinRate);
		}
	}
}
