/*
 * Defines VectorXyz, an editable three-axis vector that the grid shows as expandable X, Y and Z
 * rows, plus a converter that reads it from text by the same rules as the Vector3 converter. Each
 * axis may carry a default value, and the ShouldSerialize methods compare each axis with its
 * default using MathUtil.IsSame and a tolerance, so only values that differ count as changed.
 * Equality uses the same tolerance, and ToString writes the separator form the converter splits
 * on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.SensorExplorer.UiProperties.Maths
{
    using TorteDex.Maths;
    using VisualHint.SmartPropertyGrid;

    /// <summary>
    /// Same parsing as Vector3Converter, but producing VectorXyz.
    /// </summary>
    class VectorXyzConverter : ExpandableObjectConverter
    {

        #region TypeConverter overrides

        // Overrides the CanConvertTo method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(VectorXyz))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destinationType)
        {
            if (destinationType == typeof(VectorXyz) && value is VectorXyz)
            {
                return value;
            }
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
                    // The parameterless constructor leaves DefaultValues null, so a parsed vector
                    // reports every axis as changed.
                    VectorXyz result = new VectorXyz();

                    double x;
                    if (double.TryParse(v, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
                    {
                        result.X = x;
                        result.Y = x;
                        result.Z = x;
                    }
                    else
                    {
                        List<char> splitChar = new List<char>();
                        splitChar.AddRange(new char[] { '(', ')', ' ' });
                        // Mirrors ToString's separator choice, so a displayed vector can be typed
                        // back unchanged.
                        if (CultureTools.CultureNumberDecimalSeparator() == ",")
                        {
                            splitChar.Add(';');
                        }
                        else
                        {
                            splitChar.Add(',');
                        }

                        string[] array = v.Split(splitChar.ToArray(), StringSplitOptions.RemoveEmptyEntries);

                        result.X = double.Parse(array[0]);
                        result.Y = double.Parse(array[1]);
                        result.Z = double.Parse(array[2]);
                    }
                    return result;
                }
                catch (Exception)
                {
                    // Every parse failure is reported as this one ArgumentException.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type VectorXyz.");
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        #endregion
    }

    /// <summary>
    /// Binds VectorXyzConverter to the type, so the grid uses it both for typed text and for
    /// expanding the axes.
    /// </summary>
    [TypeConverterAttribute(typeof(VectorXyzConverter))]
    class VectorXyz
    {
        /// <summary>
        /// SortedProperty fixes the row order to X, Y, Z.
        /// </summary>
        [SortedProperty(0), Description("The X-axis component.")]
        public double X { get; set; }

        public bool ShouldSerializeX()
        {
            // Without defaults, or with a NaN default, the axis always counts as changed.
            if (DefaultValues == null || double.IsNaN(DefaultValues.X))
                return true;

            return !MathUtil.IsSame(X, DefaultValues.X, MaxAbsoluteDifferenceForSimilarity);
        }

        [SortedProperty(1), Description("The Y-axis component.")]
        public double Y { get; set; }

        public bool ShouldSerializeY()
        {
            if (DefaultValues == null || double.IsNaN(DefaultValues.Y))
                return true;

            return !MathUtil.IsSame(Y, DefaultValues.Y, MaxAbsoluteDifferenceForSimilarity);
        }

        [SortedProperty(2), Description("The Z-axis component.")]
        public double Z { get; set; }

        public bool ShouldSerializeZ()
        {
            if (DefaultValues == null || double.IsNaN(DefaultValues.Z))
                return true;

            return !MathUtil.IsSame(Z, DefaultValues.Z, MaxAbsoluteDifferenceForSimilarity);
        }


        /// <summary>
        /// Hidden from the grid, as is the tolerance below, so only the three axes are editable.
        /// </summary>
        [Browsable(false)]
        public Vector3 DefaultValues { get; set; }


        [Browsable(false)]
        public double MaxAbsoluteDifferenceForSimilarity { get; set; }

        public VectorXyz()
        {
            // Every other constructor chains here, so 1e-7 is the tolerance unless the last
            // overload replaces it.
            MaxAbsoluteDifferenceForSimilarity = 1e-7;
        }
        /// <summary>
        /// NaN defaults mark each axis as having no default.
        /// </summary>
        public VectorXyz(double x, double y, double z) : this(x, y, z, double.NaN, double.NaN, double.NaN) { }
        public VectorXyz(double x, double y, double z, double defaultX, double defaultY, double defaultZ)
            : this() {
            X = x;
            Y = y;
            Z = z;

            // Defaults are always stored as a Vector3, so after this constructor DefaultValues is
            // never null.
            DefaultValues = new Vector3(defaultX, defaultY, defaultZ);
        }

        public VectorXyz(Vector3 vector) : this(vector, new Vector3(double.NaN, double.NaN, double.NaN)) { }
        public VectorXyz(Vector3 vector, Vector3 defaultValues)
            : this(vector[0], vector[1], vector[2], defaultValues[0], defaultValues[1], defaultValues[2]) { }

        public VectorXyz(Vector3 vector, Vector3 defaultValues, double maxAbsoluteDifferenceForSimilarity)
            : this(vector, defaultValues)
        {
            MaxAbsoluteDifferenceForSimilarity = maxAbsoluteDifferenceForSimilarity;
        }

        public Vector3 GetVector3()
        {
            return new Vector3(X, Y, Z);
        }

        public bool AreEqualEnough(VectorXyz compareTo, double absoluteMaxDifference)
        {
            // All three axes must fall within the given tolerance for the vectors to match.
            return MathUtil.IsSame(X, compareTo.X, absoluteMaxDifference) &&
                   MathUtil.IsSame(Y, compareTo.Y, absoluteMaxDifference) &&
                   MathUtil.IsSame(Z, compareTo.Z, absoluteMaxDifference);
        }

        public override string ToString()
        {
            string sep;
            // A comma culture gives "(1,5; 2; 3)", a dot culture "(1.5, 2, 3)"; string.Format also
            // formats the numbers in the current culture, matching how the converter parses them.
            if (CultureTools.CultureNumberDecimalSeparator() == ",")
            {
                sep = ";";
            }
            else
            {
                sep = ",";
            }
			return string.Format("({0}{3} {1}{3} {2})", X, Y, Z, sep);
        }

        public override bool Equals(object obj)
        {
            // Null or any other type is unequal.
            if(!(obj is VectorXyz))
            {
                return false;
            }
            VectorXyz other = (VectorXyz) obj;
            // Uses this object's tolerance, so a.Equals(b) and b.Equals(a) can disagree when the
            // two tolerances differ.
            return this.AreEqualEnough(other, this.MaxAbsoluteDifferenceForSimilarity);
        }
    }
}
