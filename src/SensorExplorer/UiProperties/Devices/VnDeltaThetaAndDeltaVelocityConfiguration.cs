/*
 * Groups the integration frame and the gyro and accel compensation choices into one property-grid
 * value shown through VnDeltaThetaAndDeltaVelocityConfigurationConverter. Each ShouldSerialize
 * method compares its property with the matching VnDevice.FactoryDefault value, so only settings
 * changed from the factory defaults report as needing to be kept. Equals treats two instances as
 * equal only when all three settings match.
 */
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	[TypeConverter(typeof(VnDeltaThetaAndDeltaVelocityConfigurationConverter))]
	internal class VnDeltaThetaAndDeltaVelocityConfiguration
	{
		[SortedProperty(0)]
		[DisplayName("Integration Frame")]
		[Description("Output frame for delta velocity quantities.")]
		public VnDevice.DeltaIntegrationFrame IntegrationFrame { get; set; }

		/// <summary>
		/// Returning true marks the value as changed from the factory default. The pattern is
		/// matched by the name ShouldSerialize plus the property name, so renaming one side breaks
		/// the link.
		/// </summary>
		public bool ShouldSerializeIntegrationFrame()
		{
			return VnDevice.FactoryDefaultIntegrationFrame != IntegrationFrame;
		}

		[DisplayName("Gyro Compensation")]
		[SortedProperty(1)]
		[Description("Compensation to apply to angular rate.")]
		public VnDevice.DeltaCompensation GyroCompensation { get; set; }

		public bool ShouldSerializeGyroCompensation()
		{
			return VnDevice.FactoryDefaultGyroCompensation != GyroCompensation;
		}

		[DisplayName("Accel Compensation")]
		[SortedProperty(2)]
		[Description("Compensation to apply to acceleration.")]
		public VnDevice.DeltaCompensation AccelCompensation { get; set; }

		public bool ShouldSerializeAccelCompensation()
		{
			return VnDevice.FactoryDefaultAccelCompensation != AccelCompensation;
		}

		public VnDeltaThetaAndDeltaVelocityConfiguration()
		{
		}

		/// <summary>
		/// Parameters follow the SortedProperty display order, 0 to 2, and are stored without
		/// checks.
		/// </summary>
		public VnDeltaThetaAndDeltaVelocityConfiguration(VnDevice.DeltaIntegrationFrame integrationFrame, VnDevice.DeltaCompensation gyroCompensation, VnDevice.DeltaCompensation accelCompensation)
		{
			IntegrationFrame = integrationFrame;
			GyroCompensation = gyroCompensation;
			AccelCompensation = accelCompensation;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is VnDeltaThetaAndDeltaVelocityConfiguration))
				return false;
			var temp = (VnDeltaThetaAndDeltaVelocityConfiguration)obj;
			return (IntegrationFrame == temp.IntegrationFrame) && (GyroCompensation == temp.GyroCompensation) && (AccelCompensation == temp.AccelCompensation);
		}
	}
}
