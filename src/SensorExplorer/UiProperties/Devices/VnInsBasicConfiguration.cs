/*
 * Holds the INS scenario and the AHRS aiding flag for a property grid, checked against Vn200
 * static factory defaults. The ShouldSerialize methods report departures from those defaults, and
 * Equals compares both fields exactly.
 */
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnInsBasicConfigurationConverter))]
    class VnInsBasicConfiguration
    {
        /// <summary>
        /// Codes 0 to 2 are compared as bytes with Vn200.FactoryDefaultScenario, so they must stay
        /// in step with the device's scenario codes.
        /// </summary>
        public enum ScenarioModes : int
        {
            Ahrs = 0,
            InsWithBarometricPressure = 1,
            InsWithoutBarometricPressure = 2
        }

	    [SortedProperty(0)]
        [DisplayName("Scenario")]
        [Description("INS mode.")]
        public ScenarioModes Scenario { get; set; }
        public bool ShouldSerializeScenario()
        {
            return (Vn200.FactoryDefaultScenario != (byte)Scenario);
        }

	    [SortedProperty(1)]
        [DisplayName("AHRS Aiding")]
        [Description("Enables AHRS attitude aiding.")]
        public bool AhrsAiding { get; set; }
        public bool ShouldSerializeAhrsAiding()
        {
            // The flag is mapped to 1 or 0 before the comparison; for example, if the factory
            // default is 1, clearing AhrsAiding gives 0 and reports a change.
            return (Vn200.FactoryDefaultAhrsAiding != (AhrsAiding ? 1 : 0));
        }

        public VnInsBasicConfiguration() {}

        public VnInsBasicConfiguration(ScenarioModes scenario, bool ahrsAiding)
        {
            Scenario = scenario;
            AhrsAiding = ahrsAiding;
        }

        public override bool Equals(object obj)
		{
            if (!(obj is VnInsBasicConfiguration))
            {
                return false;
            }

            VnInsBasicConfiguration other = (VnInsBasicConfiguration)obj;

		    return (Scenario == other.Scenario)
		        && (AhrsAiding == other.AhrsAiding);
		}
	}
}
