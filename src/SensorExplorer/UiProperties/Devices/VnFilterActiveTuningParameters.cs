/*
 * Wraps the four disturbance-related attitude filter values of a VnDevice so a property grid can
 * show and edit them. Each property has a ShouldSerialize companion. Under the ComponentModel
 * convention, that method tells whether the value differs from its default. Here the default is
 * read from the device passed to the five-argument constructor. Equals compares all four floats
 * within a small tolerance, so edited values can be told apart from the ones first loaded.
 */
using System.ComponentModel;
using TorteDex.Devices;
using TorteDex.Maths;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnFilterActiveTuningParametersConverter))]
    class VnFilterActiveTuningParameters
    {
        /// <summary>
        /// Source of the factory defaults. It stays null when the parameterless constructor is
        /// used, so only instances built with a device can answer the ShouldSerialize methods.
        /// </summary>
        private readonly VnDevice _vnDevice;

        /// <summary>
        /// Leaves all four values at 0 and no device attached.
        /// </summary>
        public VnFilterActiveTuningParameters()
        {
        }

        public VnFilterActiveTuningParameters(float magDistGain, float accelDistGain, float magDistMem, float accelDistMem, VnDevice vnDevice)
        {
            MagneticDisturbanceGain = magDistGain;
            AccelerationDisturbanceGain = accelDistGain;
            MagneticDisturbanceMemory = magDistMem;
            AccelerationDisturbanceMemory = accelDistMem;
            _vnDevice = vnDevice;
        }

        #region Members

        /// <summary>Equality function - not suitable for the elements to be used in a hashed set or as a key because of the double values.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is VnFilterActiveTuningParameters))
                return false;

            VnFilterActiveTuningParameters other = (VnFilterActiveTuningParameters)obj;

            // Absolute tolerance handed to MathUtil.IsSame for every field; a single mismatch
            // makes the whole comparison false.
            const double tol = 0.0000001;
            return (
                    (MathUtil.IsSame(MagneticDisturbanceGain, other.MagneticDisturbanceGain, tol)) &&
                    (MathUtil.IsSame(AccelerationDisturbanceGain, other.AccelerationDisturbanceGain, tol)) &&
                    (MathUtil.IsSame(MagneticDisturbanceMemory, other.MagneticDisturbanceMemory, tol)) &&
                    (MathUtil.IsSame(AccelerationDisturbanceMemory, other.AccelerationDisturbanceMemory, tol)));
        }

        /// <summary>Magn disturbance gain.</summary>
        [DisplayName("Magnetic Disturbance Gain")]
        [Description("Disturbance gain for the magnetic measurements.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 0)]
        public float MagneticDisturbanceGain { get; set; }
        public bool ShouldSerializeMagneticDisturbanceGain()
        {
            // The gains use an exact float comparison, unlike the memory values below. Any
            // difference from the factory gain, however small, marks the value as changed.
            return (MagneticDisturbanceGain != _vnDevice.FactoryDefaultMagGain);
        }

        /// <summary>Accell disturbance gain.</summary>
        [DisplayName("Acceleration Disturbance Gain")]
        [Description("Disturbance gain for the accelerometer measurements.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 1)]
        public float AccelerationDisturbanceGain { get; set; }
        public bool ShouldSerializeAccelerationDisturbanceGain()
        {
            return (AccelerationDisturbanceGain != _vnDevice.FactoryDefaultAccGain);
        }

        /// <summary>Magnetic disturbance memory.</summary>
        [DisplayName("Magnetic Disturbance Memory")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 2)]
        [Description("Specifies how long magnetic disturbances are remembered by the filter.")]
        public float MagneticDisturbanceMemory { get; set; }
        public bool ShouldSerializeMagneticDisturbanceMemory()
        {
            // Compared within 0.0001 rather than exactly, so a value slightly off the factory
            // memory still counts as default.
            return (!MathUtil.IsSame(MagneticDisturbanceMemory, _vnDevice.FactoryDefaultMagMemory, 0.0001));
        }

        /// <summary>Accelerometer disturbance memory.</summary>
        [DisplayName("Acceleration Disturbance Memory")]
        [Description("Specifies how long acceleration disturbances are remembered by the filter.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 3)]
        public float AccelerationDisturbanceMemory { get; set; }
        public bool ShouldSerializeAccelerationDisturbanceMemory()
        {
            // Uses 0.00001, ten times tighter than the magnetic memory check above.
            return (!MathUtil.IsSame(AccelerationDisturbanceMemory, _vnDevice.FactoryDefaultAccMemory, 0.00001));
        }

        #endregion
    }
}
