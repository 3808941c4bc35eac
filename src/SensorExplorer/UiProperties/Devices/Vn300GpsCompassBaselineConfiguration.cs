/*
 * Holds a GPS compass baseline, an antenna position and its uncertainty as VectorXyz values, for
 * editing in a property grid. Each ShouldSerialize method follows the System.ComponentModel
 * ShouldSerialize<Property> pattern and returns true when its vector is not within 1e-05 of the
 * matching Vn300 factory default. Equals compares two instances with the tighter 1e-06 tolerance,
 * so a vector can count as default here and still make two instances unequal.
 */
using System.ComponentModel;
using TorteDex.Devices;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(Vn300GpsCompassBaselineConfigurationConverter))]
    class Vn300GpsCompassBaselineConfiguration
    {
        readonly VnDevice _vnDevice;

	    [SortedProperty(0)]
        [DisplayName("Position")]
        [Description("Relative position of GPS antenna.")]
        public VectorXyz Position { get; set; }
        public bool ShouldSerializePosition()
        {
            // The factory default is wrapped in a new VectorXyz on each call so AreEqualEnough can
            // compare it with the edited vector.
            return !Position.AreEqualEnough(new VectorXyz(Vn300.FactoryDefaultGpsCompassBaselineConfigurationPosition), 1e-05);
        }

		[SortedProperty(1)]
		[DisplayName("Uncertainty")]
		[Description("Uncertainty in the position measurement.")]
		public VectorXyz Uncertainty { get; set; }
        public bool ShouldSerializeUncertainty()
        {
            return !Uncertainty.AreEqualEnough(new VectorXyz(Vn300.FactoryDefaultGpsCompassBaselineConfigurationUncertainty), 1e-05);
        }

        public Vn300GpsCompassBaselineConfiguration() {}

        public Vn300GpsCompassBaselineConfiguration(VectorXyz position, VectorXyz uncertainty, VnDevice vnDevice)
        {
            Position = position;
            Uncertainty = uncertainty;
		    _vnDevice = vnDevice;
		}

		public override bool Equals(object obj)
		{
            // A null obj or an object of any other type fails the is test, so Equals returns false
            // instead of throwing on the cast.
            if (!(obj is Vn300GpsCompassBaselineConfiguration))
            {
                return false;
            }

            Vn300GpsCompassBaselineConfiguration other = (Vn300GpsCompassBaselineConfiguration)obj;

		    return Position.AreEqualEnough(other.Position, 1e-06)
                   && Uncertainty.AreEqualEnough(other.Uncertainty, 1e-06);
		}
	}
}
