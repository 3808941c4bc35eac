using System;
using System.Linq;
using System.ComponentModel;
using TorteDex.Devices;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    class Vn200GpsConfigurationConverter_PreFirmware1_0 : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. You can use this parameter to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Vn200GpsConfigurationPreFirmware1_0))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. You can use this parameter to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        /// <exception cref="System.ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="System.NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Vn200GpsConfigurationPreFirmware1_0)
            {
                Vn200GpsConfigurationPreFirmware1_0 gpsConfig = (Vn200GpsConfigurationPreFirmware1_0)value;
                return gpsConfig.Mode + " | (" + gpsConfig.NmeaSerial1 + ") | (" + gpsConfig.NmeaSerial2 + ") | " + gpsConfig.NmeaRate;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. You can use this parameter to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sourceType">A Type that represents the type you wish to convert from.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">The CultureInfo to use as the current culture.</param>
        /// <param name="value">The Object to convert.</param>
        /// <exception cref="System.NotSupportedException">The conversion cannot be performed.</exception>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string str = (string)value;

                try
                {
                    Vn200GpsConfigurationPreFirmware1_0 gpsInfo = new Vn200GpsConfigurationPreFirmware1_0();

                    // Parse in the information...
                    int nmeaSerial1Indx = str.IndexOf('(');
                    int nmeaSerial2Indx = str.IndexOf('(', nmeaSerial1Indx + 1);
                    int nmeaSerial1LastIndx = str.IndexOf(')');
                    int nmeaSerial2LastIndx = str.IndexOf(')', nmeaSerial1LastIndx + 1);

                    // Parse in GPS Mode ----------------------
                    string gpsModeStr = str.Substring(0, nmeaSerial1Indx).Split(new char[] { '|', ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    gpsInfo.Mode = (Vn200.GpsMode_PreFirmware1_0)
                        Enum.Parse(typeof(Vn200.GpsMode_PreFirmware1_0), gpsModeStr);

                    // Parse in NmeaSerial1 -------------------
                    string[] nmeaSerial1Str = str.Substring(nmeaSerial1Indx + 1, nmeaSerial1LastIndx - nmeaSerial1Indx - 1).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int nmeaSerial1Val = 0;
                    foreach (string s in nmeaSerial1Str)
                    {
                        nmeaSerial1Val += (int)(Vn200.NmeaGpsPackets)Enum.Parse(typeof(Vn200.NmeaGpsPackets), s);
                    }
                    gpsInfo.NmeaSerial1 = (Vn200.NmeaGpsPackets)nmeaSerial1Val;

                    // Parse in NmeaSerial2 -------------------
                    string[] nmeaSerial2Str = str.Substring(nmeaSerial2Indx + 1, nmeaSerial2LastIndx - nmeaSerial2Indx - 1).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int nmeaSerial2Val = 0;
                    foreach (string s in nmeaSerial2Str)
                    {
                        nmeaSerial2Val += (int)(Vn200.NmeaGpsPackets)Enum.Parse(typeof(Vn200.NmeaGpsPackets), s);
                    }
                    gpsInfo.NmeaSerial2 = (Vn200.NmeaGpsPackets)nmeaSerial2Val;

                    // Parse NmeaRate -------------------------
                    string[] nmeaRateString = str.Substring(nmeaSerial2LastIndx + 1).Split(new char[] { '|', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    gpsInfo.NmeaRate = byte.Parse(nmeaRateString[0]);

                    return gpsInfo;
                }
                catch (Exception)
                {
                    throw new ArgumentException("Unable to convert '" + str + "' to type Vn200GpsConfigurationPreFirmware1_0.");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    [TypeConverter(typeof(Vn200GpsConfigurationConverter_PreFirmware1_0))]
    class Vn200GpsConfigurationPreFirmware1_0
    {
        /// <summary>
        /// Gps mode.
        /// </summary>
        [SortedProperty(0)]
        [DisplayName("Mode")]
        [Description("GPS mode.")]
        public Vn200.GpsMode_PreFirmware1_0 Mode { get; set; }
        public bool ShouldSerializeMode()
        {
            return !(Vn200.GpsMode_PreFirmware1_0.Off == Mode);
        }

        /// <summary>
        /// The selected NMEA GPS packets that should be outputted on serial port #1.
        /// </summary>
        [SortedProperty(1)]
        [DisplayName("NMEA Serial 1")]
        [Description("Selects which NMEA GPS packets are outputted on serial port #1.")]
        public Vn200.NmeaGpsPackets NmeaSerial1 { get; set; }
        public bool ShouldSerializeNmeaSerial1()
        {
            return !(Vn200.FactoryDefaultNmeaSerial1 == NmeaSerial1);
        }

        /// <summary>
        /// The selected NMEA GPS packets that should be outputted on serial port #2.
        /// </summary>
        [SortedProperty(2)]
        [DisplayName("NMEA Serial 2")]
        [Description("Selects which NMEA GPS packets are outputted on serial port #2.")]
        public Vn200.NmeaGpsPackets NmeaSerial2 { get; set; }
        public bool ShouldSerializeNmeaSerial2()
        {
            return !(Vn200.FactoryDefaultNmeaSerial2 == NmeaSerial2);
        }

        /// <summary>
        /// The NMEA skip factor for a reduced NMEA message rate.
        /// </summary>
        [SortedProperty(3)]
        [DisplayName("NMEA Rate")]
        [Description("GPS NMEA message skip factor.")]
        public byte NmeaRate { get; set; }
        public bool ShouldSerializeNmeaRate()
        {
            return !(Vn200.FactoryDefaultNmeaRate == NmeaRate);
        }

        /// <summary>
        /// Initializes a new instance of the Vn200GpsConfigurationPreFirmware1_0 class.
        /// </summary>
        public Vn200GpsConfigurationPreFirmware1_0()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Vn200GpsConfigurationPreFirmware1_0 class for VN-200.
        /// </summary>
        public Vn200GpsConfigurationPreFirmware1_0(Vn200.GpsMode_PreFirmware1_0 mode, Vn200.NmeaGpsPackets nmeaSerial1, Vn200.NmeaGpsPackets nmeaSerial2, byte nmeaRate)
        {
            Mode = mode;
            NmeaSerial1 = nmeaSerial1;
            NmeaSerial2 = nmeaSerial2;
            NmeaRate = nmeaRate;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Vn200GpsConfigurationPreFirmware1_0)) return false;

            Vn200GpsConfigurationPreFirmware1_0 g = (Vn200GpsConfigurationPreFirmware1_0)obj;

            return Mode == g.Mode &&
                   NmeaSerial1 == g.NmeaSerial1 &&
                   NmeaSerial2 == g.NmeaSerial2 &&
                   NmeaRate == g.NmeaRate;
        }
    }
}
