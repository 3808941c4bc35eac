/*
 * Holds the Vn300 INS scenario and the baseline-estimation flag for a property grid. The
 * ShouldSerialize methods report values that differ from their defaults, and Equals compares both
 * fields exactly.
 */
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(Vn300InsBasicConfigurationConverter))]
    class Vn300InsBasicConfiguration
    {
        /// <summary>
        /// The explicit codes matter because ShouldSerializeScenario casts the enum to byte and
        /// compares it with the device's factory default code, so renumbering would change that
        /// check.
        /// </summary>
        public enum ScenarioModes : int
        {
            InsWithBarometricPressure = 1,
            InsWithoutBarometricPressure = 2,
            GpsMovingBaselineDynamic = 3,
            GpsMovingBaselineStatic = 4
        }

		[SortedProperty(0)]
        [DisplayName("Scenario")]
        [Description("INS mode.")]
        public ScenarioModes Scenario { get; set; }
        public bool ShouldSerializeScenario()
        {
            // The cast keeps the codes 1 to 4 unchanged; for example, GpsMovingBaselineStatic is
            // compared as 4.
            return (Vn300.FactoryDefaultScenario != (byte)Scenario);
        }

		[SortedProperty(1)]
		[DisplayName("EstBaseline")]
		[Description("Enables GPS compass baseline estimation by INS.")]
		public bool EstBaseline { get; set; }
		public bool ShouldSerializeEstBaseline()
		{
			// Treats true as the default without consulting any device constant, so only a cleared
			// flag reports a change.
			return !EstBaseline;
		}

		public Vn300InsBasicConfiguration() {}

        public Vn300InsBasicConfiguration(ScenarioModes scenario, bool estBaseline)
        {
            Scenario = scenario;
            EstBaseline = estBaseline;
        }

		public override bool Equals(object obj)
		{
            if (!(obj is Vn300InsBasicConfiguration))
            {
                return false;
            }

            Vn300InsBasicConfiguration other = (Vn300InsBasicConfiguration)obj;

		    return (Scenario == other.Scenario)
		        && (EstBaseline == other.EstBaseline);
		}
	}
}
