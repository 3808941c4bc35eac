/*
 * Wraps the Vector Processing Engine's enable switch and its heading, filtering and tuning modes
 * for editing in a property grid. Equals compares all four values exactly. The ShouldSerialize
 * methods report whether each value differs from its factory default.
 */
using System.ComponentModel;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnVpeBasicControlConverter))]
    class VnVpeBasicControl
    {
        /// <summary>
        /// Only ShouldSerializeHeadingMode reads this field. The other three defaults are read from
        /// the VnDevice type itself, so those methods also work on an instance built without a
        /// device.
        /// </summary>
        private readonly VnDevice _vnDevice;

        /// <summary>
        /// Leaves the device null, so ShouldSerializeHeadingMode needs the five-argument
        /// constructor.
        /// </summary>
        public VnVpeBasicControl()
        {
        }

        public VnVpeBasicControl(bool enabled, VnDevice.HeadingMode headingMode, VnDevice.FilteringMode filteringMode, VnDevice.TuningMode tuningMode, VnDevice vnDevice)
        {
            Enabled = enabled;
            HeadingMode = headingMode;
            FilteringMode = filteringMode;
            TuningMode = tuningMode;

            _vnDevice = vnDevice;
        }

        #region Members

        /// <summary>Equality function - not suitable for the elements to be used in a hashed set or as a key.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is VnVpeBasicControl))
                return false;

            VnVpeBasicControl other = (VnVpeBasicControl)obj;

            // Plain equality on the bool and three enums; no tolerance is involved.
            return (
                (Enabled == other.Enabled) &&
                (HeadingMode == other.HeadingMode) &&
                (FilteringMode == other.FilteringMode) &&
                (TuningMode == other.TuningMode)
                );
        }

        /// <summary>Enable VPE filter</summary>
        [DisplayName("Enabled")]
        [Description("Enables or disables the Vector Processing Engine (VPE).")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 0)]
        public bool Enabled { get; set; }
        public bool ShouldSerializeEnabled()
        {
            // Compared with a default shared through the VnDevice type rather than a device
            // instance.
            return (VnDevice.FactoryDefaultVpeEnabled != Enabled);
        }

        /// <summary>Heading mode</summary>
        [DisplayName("Heading Mode")]
        [Description("Heading mode used by the VPE.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 1)]
        public VnDevice.HeadingMode HeadingMode { get; set; }
        public bool ShouldSerializeHeadingMode()
        {
            // The heading mode default comes from the device instance, unlike the other three
            // values.
            return (_vnDevice.FactoryDefaultVpeHeadingMode != HeadingMode);
        }

        /// <summary>Filtering mode</summary>
        [DisplayName("Filtering Mode")]
        [Description("Filtering mode used by the VPE.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 2)]
        public VnDevice.FilteringMode FilteringMode { get; set; }
        public bool ShouldSerializeFilteringMode()
        {
            return (VnDevice.FactoryDefaultVpeFilteringMode != FilteringMode);
        }

        /// <summary>Tuning mode</summary>
        [DisplayName("Tuning Mode")]
        [Description("Tuning mode used by the VPE.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 3)]
        public VnDevice.TuningMode TuningMode { get; set; }
        public bool ShouldSerializeTuningMode()
        {
            return (VnDevice.FactoryDefaultVpeTuningMode != TuningMode);
        }

        #endregion
    }
}
