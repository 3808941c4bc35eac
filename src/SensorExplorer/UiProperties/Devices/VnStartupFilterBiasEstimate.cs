/*
 * Holds the startup gyro, accelerometer and pressure bias estimates for a property grid, checked
 * against Vn200 static factory defaults. The two vectors use a 1e-05 tolerance both in their
 * ShouldSerialize methods and in Equals. The scalar pressure bias is compared exactly in both
 * places, so the default checks and equality apply the same rules to every field.
 */
using System.ComponentModel;
using TorteDex.Devices;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnStartupFilterBiasEstimateConverter))]
    class VnStartupFilterBiasEstimate
    {
	    [SortedProperty(0)]
        [DisplayName("Gyro Bias")]
        [Description("Startup gyro bias.")]
        public VectorXyz GyroBias { get; set; }
        public bool ShouldSerializeGyroBias()
        {
            // A new VectorXyz is built from the static default on each call and compared
            // component-wise through AreEqualEnough.
            return !GyroBias.AreEqualEnough(new VectorXyz(Vn200.FactoryDefaultGyroBias), 1e-05);
        }

	    [SortedProperty(1)]
        [DisplayName("Accel Bias")]
        [Description("Startup accel bias.")]
        public VectorXyz AccelBias { get; set; }
        public bool ShouldSerializeAccelBias()
        {
            return !AccelBias.AreEqualEnough(new VectorXyz(Vn200.FactoryDefaultAccelBias), 1e-05);
        }

	    [SortedProperty(2)]
        [DisplayName("Pressure Bias")]
        [Description("Startup pressure bias.")]
        public float PressureBias { get; set; }
        public bool ShouldSerializePressureBias()
        {
            // Exact float equality: any difference from the factory pressure bias, however small,
            // marks the value as changed.
            return (PressureBias != Vn200.FactoryDefaultPressureBias);
        }

        public VnStartupFilterBiasEstimate() {}

        public VnStartupFilterBiasEstimate(VectorXyz gyroBias, VectorXyz accelBias, float pressureBias)
        {
            GyroBias = gyroBias;
            AccelBias = accelBias;
            PressureBias = pressureBias;
        }

		public override bool Equals(object obj)
		{
            if (!(obj is VnStartupFilterBiasEstimate))
            {
                return false;
            }

            VnStartupFilterBiasEstimate other = (VnStartupFilterBiasEstimate)obj;

		    // Both vectors must fall within 1e-05 of the other instance's and the pressure bias
		    // must match exactly; a null obj or another type has already returned false.
		    return GyroBias.AreEqualEnough(other.GyroBias, 1e-05)
                   && AccelBias.AreEqualEnough(other.AccelBias, 1e-05)
                   && (PressureBias == other.PressureBias);
		}
	}
}
