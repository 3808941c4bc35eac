/*
 * Holds reference-model settings for a property grid: switches for the magnetic and gravity
 * models, a recalculation threshold, a decimal reference year and a latitude/longitude/altitude
 * vector. Every default check reads its factory value from the VnDevice given to the constructor,
 * which ties both the edited values and the defaults to that one device. The scalar values are
 * compared exactly, while the position vector uses 1e-05 against its default and 1e-06 in Equals.
 */
using System.ComponentModel;
using TorteDex.Devices;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnReferenceVectorConfigurationConverter))]
    class VnReferenceVectorConfiguration
    {
        /// <summary>
        /// Source of all five factory defaults; being readonly, it can only be set by the
        /// six-argument constructor.
        /// </summary>
        readonly VnDevice _vnDevice;

	    [SortedProperty(0)]
        [DisplayName("Use Magnetic Model")]
        [Description("Configures whether the onboard magnetic model is used or not.")]
        public bool UseMagModel { get; set; }
        public bool ShouldSerializeUseMagModel()
        {
            return (UseMagModel != _vnDevice.FactoryDefaultUseMagModel);
        }

	    [SortedProperty(1)]
        [DisplayName("Use Gravity Model")]
        [Description("Configures whether the onboard gravity model is used or not.")]
        public bool UseGravityModel { get; set; }
        public bool ShouldSerializeUseGravityModel()
        {
            return (UseGravityModel != _vnDevice.FactoryDefaultUseGravityModel);
        }

		[SortedProperty(2)]
		[DisplayName("Recalc Threshold")]
		[Description("Maximum distance traveled before magnetic and gravity models are recalculated for the new position.")]
		public uint RecalcThreshold { get; set; }
        public bool ShouldSerializeRecalcThreshold()
        {
            return (RecalcThreshold != _vnDevice.FactoryDefaultRecalcThreshold);
        }

	    [SortedProperty(3)]
        [DisplayName("Year")]
        [Description("The reference date expressed as a decimal year.")]
        public float Year { get; set; }
        public bool ShouldSerializeYear()
        {
            // This is an exact float comparison, so a year that differs from the default only in
            // its lowest bits, for example after a round trip through another format, still counts
            // as changed.
            return (Year != _vnDevice.FactoryDefaultYear);
        }

	    [SortedProperty(4)]
        [DisplayName("Latitude, Longitude, Altitude")]
        [Description("The reference latitude, longitude and altitude.")]
        public VectorXyz LatitudeLongitudeAltitude { get; set; }
        public bool ShouldSerializeLatitudeLongitudeAltitude()
        {
            // The device default is wrapped in a new VectorXyz on each call, and all three
            // components are judged together within 1e-05.
            return !LatitudeLongitudeAltitude.AreEqualEnough(new VectorXyz(_vnDevice.FactoryDefaultLatitudeLongitudeAltitude), 1e-05);
        }

		public VnReferenceVectorConfiguration() {}

		public VnReferenceVectorConfiguration(bool useMagModel, bool useGravityModel, uint recalcThreshold, float year, VectorXyz latitudeLongitudeAltitude, VnDevice vnDevice)
		{
		    UseMagModel = useMagModel;
            UseGravityModel = useGravityModel;
            RecalcThreshold = recalcThreshold;
            Year = year;
            LatitudeLongitudeAltitude = latitudeLongitudeAltitude;
		    _vnDevice = vnDevice;
		}

		public override bool Equals(object obj)
		{
            if (!(obj is VnReferenceVectorConfiguration))
            {
                return false;
            }

            VnReferenceVectorConfiguration other = (VnReferenceVectorConfiguration)obj;

		    // The booleans, the threshold and the year must match exactly. Only the position
		    // vector gets a tolerance, 1e-06, which is tighter than the 1e-05 used by
		    // ShouldSerializeLatitudeLongitudeAltitude.
		    return (UseMagModel == other.UseMagModel)
		           && (UseGravityModel == other.UseGravityModel)
		           && (RecalcThreshold == other.RecalcThreshold)
		           && (Year == other.Year)
		           && LatitudeLongitudeAltitude.AreEqualEnough(other.LatitudeLongitudeAltitude, 1e-06);
		}
	}
}
