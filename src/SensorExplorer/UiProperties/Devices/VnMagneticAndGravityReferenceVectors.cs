/*
 * Holds the magnetic and gravity reference vectors for a property grid. The magnetic default comes
 * from the VnDevice instance passed to the constructor, while the gravity default is a static
 * VnDevice constant, so only the magnetic check depends on that device. The default checks and
 * Equals both use 0.001 for the magnetic vector and 0.0001 for gravity.
 */
using System.ComponentModel;
using TorteDex.Devices;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnMagneticAndGravityReferenceVectorsConverter))]
    class VnMagneticAndGravityReferenceVectors
    {
        /// <summary>
        /// Supplies the device-specific magnetic default and is assigned only by the three-argument
        /// constructor.
        /// </summary>
        VnDevice _vnDevice;

	    [SortedProperty(0)]
        [DisplayName("Magnetic Reference")]
        [Description("Magnetic reference vector.")]
        public VectorXyz MagRef { get; set; }
        public bool ShouldSerializeMagRef()
        {
            return !MagRef.AreEqualEnough(new VectorXyz(_vnDevice.FactoryDefaultMagneticReferenceVector), 0.001);
        }
 
	    [SortedProperty(1)]
        [DisplayName("Gravity Reference")]
        [Description("Gravity reference vector.")]
        public VectorXyz AccRef { get; set; }
        public bool ShouldSerializeAccRef()
        {
            // Reads a static constant, so this check works the same whichever device the instance
            // was built with.
            return !AccRef.AreEqualEnough(new VectorXyz(VnDevice.FactoryDefaultGravityReferenceVector), 0.0001);
        }

        public VnMagneticAndGravityReferenceVectors() {}

        public VnMagneticAndGravityReferenceVectors(VectorXyz magRef, VectorXyz accRef, VnDevice vnDevice)
        {
            MagRef = magRef;
            AccRef = accRef;
            _vnDevice = vnDevice;
        }

        public override bool Equals(object obj)
		{
            if (!(obj is VnMagneticAndGravityReferenceVectors))
            {
                return false;
            }

            VnMagneticAndGravityReferenceVectors other = (VnMagneticAndGravityReferenceVectors)obj;

		    // Uses the same per-vector tolerances as the two default checks above.
		    return MagRef.AreEqualEnough(other.MagRef, 0.001)
                   && AccRef.AreEqualEnough(other.AccRef, 0.0001);
		}
	}
}
