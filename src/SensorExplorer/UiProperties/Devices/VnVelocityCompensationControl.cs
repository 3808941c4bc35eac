/*
 * Holds the velocity compensation mode and two tuning values for a property grid, and each
 * ShouldSerialize method checks one property against a Vn100 static factory default. Unlike the
 * vector-based settings, every comparison here is exact, in the default checks and in Equals
 * alike, with no tolerance.
 */
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnVelocityCompensationControlConverter))]
    class VnVelocityCompensationControl
    {
	    [SortedProperty(0)]
        [DisplayName("Mode")]
        [Description("Selects the type of velocity compensation performed by the VPE.")]
        public Vn100.VelocityCompenstationMode Mode { get; set; }
        public bool ShouldSerializeMode()
        {
            // The mode is an enum declared on Vn100, so it is compared directly with the factory
            // value without any cast.
            return (Vn100.FactoryDefaultVelocityCompensationControlMode != Mode);
        }

	    [SortedProperty(1)]
        [DisplayName("Velocity Tuning")]
        [Description("Tuning parameter for the velocity measurement.")]
        public float VelocityTuning { get; set; }
        public bool ShouldSerializeVelocityTuning()
        {
            // Exact float comparison: a tuning value very close to the default, such as 0.1000001
            // against 0.1, still reports a change.
            return (Vn100.FactoryDefaultVelocityTuning != VelocityTuning);
        }

	    [SortedProperty(2)]
        [DisplayName("Rate Tuning")]
        [Description("Tuning parameter for the angular rate measurement.")]
        public float RateTuning { get; set; }
        public bool ShouldSerializeRateTuning()
        {
            return (Vn100.FactoryDefaultRateTuning != RateTuning);
        }

		public VnVelocityCompensationControl() {}

        public VnVelocityCompensationControl(Vn100.VelocityCompenstationMode mode, float velocityTuning, float rateTuning)
        {
            Mode = mode;
            VelocityTuning = velocityTuning;
            RateTuning = rateTuning;
        }

        public override bool Equals(object obj)
		{
            if (!(obj is VnVelocityCompensationControl))
            {
                return false;
            }

            VnVelocityCompensationControl other = (VnVelocityCompensationControl)obj;

            // All three fields must match exactly; the is test above returns false for null or
            // another type before any field is read.
            return (Mode == other.Mode)
                   && (VelocityTuning == other.VelocityTuning)
                   && (RateTuning == other.RateTuning);
        }
	}
}
