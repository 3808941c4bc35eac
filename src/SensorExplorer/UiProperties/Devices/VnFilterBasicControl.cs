/*
 * Presents the attitude filter's basic control settings as one expandable property-grid entry: the
 * magnetic mode, three external sensor modes and a gyroscope rate limit. The entry can also be
 * converted to and from a single text line. The ShouldSerialize methods compare each value against
 * the factory defaults of the VnDevice given to the full constructor, so the grid can tell edited
 * values from defaults. Equals compares the modes exactly and the gyro limit per axis within a
 * tolerance. The converter writes the five values as text separated by vertical bars and parses
 * them back in the same order.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using TorteDex.Devices;
using TorteDex.Maths;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnFilterBasicControlConverter))]
    class VnFilterBasicControl
    {
        /// <summary>
        /// Specify the maximum permitted difference between gyro limits so that an update request is not sent. Otherwise, taking
        /// the textbox value (in deg/s) and multiplying by pi/180 will result in a value which can show up as a unique value even
        /// though the difference is small. I.e. just by opening the gui and saving the sensor values, the filter control is sent.
        /// </summary>
        public const double MaxDifferenceForGyroLimits = 0.001;

        /// <summary>
        /// Read only by the ShouldSerialize methods. It is null after the parameterless
        /// constructor, which ConvertFrom uses, so such instances cannot answer ShouldSerialize.
        /// </summary>
        private readonly VnDevice _vnDevice;

        public VnFilterBasicControl() { }
        public VnFilterBasicControl(VnDevice.MagneticMode magneticMode, VnDevice.ExternalSensorMode externalMagnetometerMode, VnDevice.ExternalSensorMode externalAccelerometerMode, VnDevice.ExternalSensorMode externalGyroscopeMode, Maths.VectorXyz gyroscopeLimit, VnDevice vnDevice)
        {
            _vnDevice = vnDevice;
            MagneticMode = magneticMode;
            ExternalMagnetometerMode = externalMagnetometerMode;
            ExternalAccelerometerMode = externalAccelerometerMode;
            ExternalGyroscopeMode = externalGyroscopeMode;
            GyroscopeLimit = gyroscopeLimit;
        }

        #region Members

        /// <summary>Equality function - not suitable for the elements to be used in a hashed set or as a key.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is VnFilterBasicControl))
                return false;

            VnFilterBasicControl other = (VnFilterBasicControl)obj;

            // All four modes must match exactly. The gyro limit axes are then compared with the
            // tolerance taken from this instance's GyroscopeLimit, not from other's.
            return (
                (MagneticMode == other.MagneticMode) &&
                (ExternalMagnetometerMode == other.ExternalMagnetometerMode) &&
                (ExternalAccelerometerMode == other.ExternalAccelerometerMode) &&
                (ExternalGyroscopeMode == other.ExternalGyroscopeMode) &&
                MathUtil.IsSame(GyroscopeLimit.X, other.GyroscopeLimit.X, GyroscopeLimit.MaxAbsoluteDifferenceForSimilarity) &&
                MathUtil.IsSame(GyroscopeLimit.Y, other.GyroscopeLimit.Y, GyroscopeLimit.MaxAbsoluteDifferenceForSimilarity) &&
                MathUtil.IsSame(GyroscopeLimit.Z, other.GyroscopeLimit.Z, GyroscopeLimit.MaxAbsoluteDifferenceForSimilarity)
                );
        }

        /// <summary>Magnetic mode</summary>
        [DisplayName("Magnetic Mode")]
        [Description("Selects whether the onboard magnetometer is used in 2D or 3D mode. In 2D mode the magnetometer will only affect the heading.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 0)]
        public VnDevice.MagneticMode MagneticMode { get; set; }
        /// <summary>
        /// Enum compared against the device's factory default; the three external mode checks below
        /// follow the same pattern.
        /// </summary>
        public bool ShouldSerializeMagneticMode()
        {
            return (MagneticMode != _vnDevice.FactoryDefaultMagMode);
        }

        /// <summary>External magnetometer mode</summary>
        [DisplayName("External Magnetometer Mode")]
        [Description("Selects what type of magnetometer is used by the onboard attitude filter. Either the internal or an external magnetic sensor can be used.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 1)]
        public VnDevice.ExternalSensorMode ExternalMagnetometerMode { get; set; }
        public bool ShouldSerializeExternalMagnetometerMode()
        {
            return (ExternalMagnetometerMode != _vnDevice.FactoryDefaultExtMagMode);
        }

        /// <summary>External accelerometer mode</summary>
        [DisplayName("External Accelerometer Mode")]
        [Description("Selects what type of accelerometer is used by the onboard attitude filter. Either the internal or an external accelerometer sensor can be used.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 2)]
        public VnDevice.ExternalSensorMode ExternalAccelerometerMode { get; set; }
        public bool ShouldSerializeExternalAccelerometerMode()
        {
            return (ExternalAccelerometerMode != _vnDevice.FactoryDefaultExtAccMode);
        }

        /// <summary>External gyroscope mode</summary>
        [DisplayName("External Gyroscope Mode")]
        [Description("Selects what type of gyro is used by the onboard attitude filter. Either the internal or an external gyro sensor can be used.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 3)]
        public VnDevice.ExternalSensorMode ExternalGyroscopeMode { get; set; }
        public bool ShouldSerializeExternalGyroscopeMode()
        {
            return (ExternalGyroscopeMode != _vnDevice.FactoryDefaultExtGyroMode);
        }

        /// <summary>Gyro angular rate saturation limits for the filter.</summary>
        [DisplayName("Gyroscope Limit")]
        [Description("Gyroscope angular rate saturation limits.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 4)]
        public Maths.VectorXyz GyroscopeLimit { get; set; }

        [VisualHint.SmartPropertyGrid.PropertyHide]
        public Vector3 FactoryDefaultGyroscopeLimit { get; set; }

        public bool ShouldSerializeGyroscopeLimit()
        {
            // Compare for similarity, allowing a slight difference because the value of gyro limit is passed to the sensor in radians per second, but displayed in the 
            // gui in deg per sec. i.e. need to make allowance for when the value in the gui textboxes is multiplied by pi/180.
            return (!GyroscopeLimit.AreEqualEnough(new Maths.VectorXyz(_vnDevice.FactoryDefaultGyroLimit), MaxDifferenceForGyroLimits));
        }

        #endregion
    }

    class VnFilterBasicControlConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Conversion to its own type is reported as possible. String conversion is left to the
            // base converter, and the string branch of ConvertTo relies on that.
            if (destinationType == typeof(VnFilterBasicControl))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is VnFilterBasicControl))
            {
                VnFilterBasicControl filter = (VnFilterBasicControl)value;
                // Joins the five values with " | " in a fixed order that ConvertFrom reads back by
                // index: magnetic mode, the three external modes, then the gyro limit's own text.
                return (filter.MagneticMode.ToString() + " | " +
                        filter.ExternalMagnetometerMode.ToString() + " | " +
                        filter.ExternalAccelerometerMode.ToString() + " | " +
                        filter.ExternalGyroscopeMode.ToString() + " | " +
                        filter.GyroscopeLimit);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are accepted here; anything else is left to the base converter.
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string v = (string) value;
                try
                {
                    var f = new VnFilterBasicControl();
                    // Splits on the bar alone, so each piece keeps its surrounding spaces, and
                    // RemoveEmptyEntries drops empty pieces from doubled bars. For example, "A | B
                    // | C | D | V" gives five pieces at indexes 0 to 4.
                    string[] sArray = v.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries); 
                    f.MagneticMode = (VnDevice.MagneticMode)Enum.Parse(typeof(VnDevice.MagneticMode), sArray[0]);
                    f.ExternalMagnetometerMode = (VnDevice.ExternalSensorMode)Enum.Parse(typeof(VnDevice.ExternalSensorMode), sArray[1]);
                    f.ExternalAccelerometerMode = (VnDevice.ExternalSensorMode)Enum.Parse(typeof(VnDevice.ExternalSensorMode), sArray[2]);
                    f.ExternalGyroscopeMode = (VnDevice.ExternalSensorMode)Enum.Parse(typeof(VnDevice.ExternalSensorMode), sArray[3]);
                    // The fifth piece is handed to a VectorXyzConverter to rebuild the gyro limit.
                    Maths.VectorXyzConverter conv = new Maths.VectorXyzConverter();
                    f.GyroscopeLimit = (Maths.VectorXyz)conv.ConvertFrom(sArray[4]);
                    return f;    
                }
                catch (Exception)
                {
                    // Any failure is reported as one ArgumentException quoting the whole input,
                    // without the inner exception attached. Failures include fewer than five
                    // pieces, an unknown mode name or a bad vector text.
                    throw new ArgumentException("Unable to convert '" + v + "' to type VnFilterBasicControl.");
                }
            }

            // Non-string input goes to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
