/*
 * Parses text into a Vector3 for property editing. A lone number is copied to all three axes;
 * otherwise the text is split on parentheses, spaces and a list separator picked so it never
 * clashes with the culture's decimal separator, and the first three pieces become X, Y and Z. Any
 * failure surfaces as an ArgumentException, and conversion to other types is left to
 * ExpandableObjectConverter.
 */
namespace TorteDex.SensorExplorer.UiProperties.Maths
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;

    using TorteDex.Maths.LinearAlgebra;

    class Vector3Converter : ExpandableObjectConverter
    {

        #region TypeConverter overrides

        // Overrides the CanConvertTo method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Vector3 is reported as a destination, yet ConvertTo hands every request to the base
            // converter.
            if (destinationType == typeof(Vector3))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destinationType)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

        // Overrides the CanConvertFrom method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertFrom(ITypeDescriptorContext context,
                                            Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        // Overrides the ConvertFrom method of TypeConverter.
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    string v = (string)value;
                    Vector3 result = new Vector3();

                    double x;
                    // This TryParse and the Parse calls below use the current thread culture; the
                    // culture argument is not consulted. Input "2.5" gives (2.5, 2.5, 2.5).
                    if (double.TryParse(v, out x))
                    {
                        result.X = x;
                        result.Y = x;
                        result.Z = x;
                    }
                    else
                    {
                        List<char> splitChar = new List<char>();
                        splitChar.AddRange(new char[] {'(', ')', ' '});
                        // With a comma decimal separator the list separator becomes ';', so "(1,5;
                        // 2; 3)" keeps "1,5" whole.
                        if (CultureTools.CultureNumberDecimalSeparator() == ",")
                        {
						    splitChar.Add(';');
                        }
                        else
                        {
						    splitChar.Add(',');
                        }
					    		
                        // RemoveEmptyEntries drops the gaps left by adjacent separators: "(1.5, 2,
                        // 3)" in a dot culture yields "1.5", "2" and "3". Pieces past the third
                        // are ignored.
                        string[] array = v.Split(splitChar.ToArray(), StringSplitOptions.RemoveEmptyEntries);

                        result.X = double.Parse(array[0]);
                        result.Y = double.Parse(array[1]);
                        result.Z = double.Parse(array[2]);
                    }
                    return result;
                }
                catch (Exception)
                {
                    // Too few pieces or a non-number ends here, and the inner exception is not
                    // kept.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type Vector3.");
                }
            }
            // Values other than strings go to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        #endregion
    }
}
