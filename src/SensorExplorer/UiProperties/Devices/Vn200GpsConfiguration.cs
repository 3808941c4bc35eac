/*
 * Holds the GPS mode and PPS source as one value for a property grid, which shows it through
 * Vn200GpsConfigurationConverter. Each ShouldSerialize method reports whether its property differs
 * from a fixed default, and Equals compares both fields exactly.
 */
using System.ComponentModel;
using static TorteDex.Devices.Vn200;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	[TypeConverter(typeof(Vn200GpsConfigurationConverter))]
	internal class Vn200GpsConfiguration
	{
		[Description("GPS mode.")]
		[DisplayName("Mode")]
		[SortedProperty(0)]
		public GpsMode Mode { get; set; }

		/// <summary>
		/// The component model finds this method by its ShouldSerialize&lt;Property&gt; name.
		/// Disable counts as the default, so any other mode returns true.
		/// </summary>
		public bool ShouldSerializeMode()
		{
			return GpsMode.Disable != Mode;
		}

		[Description("GPS PPS mode.")]
		[SortedProperty(1)]
		[DisplayName("PPS Source")]
		public GpsPpsSource PpsSource { get; set; }

		public bool ShouldSerializePpsSource()
		{
			return GpsPpsSource.SyncInPositivePulse != PpsSource;
		}

		public Vn200GpsConfiguration()
		{
		}

		public Vn200GpsConfiguration(GpsMode mode, GpsPpsSource ppsSource)
		{
			Mode = mode;
			PpsSource = ppsSource;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Vn200GpsConfiguration))
				return false;
			var temp = (Vn200GpsConfiguration)obj;
			return (Mode == temp.Mode) && (PpsSource == temp.PpsSource);
		}
	}
}
