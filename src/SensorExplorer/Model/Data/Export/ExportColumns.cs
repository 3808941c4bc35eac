using System;
using System.Globalization;
using System.Linq;
using TorteDex.Devices;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Splits a data stream's values into the columns the exporters write: an attitude into yaw,
    /// pitch and roll, a vector into X, Y and Z, a location into latitude, longitude and altitude.
    /// </summary>
    internal static class ExportColumns
    {
        /// <summary>
        /// The stream's source and name, "source - name", as Sensor Explorer data logs head their columns.
        /// </summary>
        public static string Label(DataStream dataStream)
        {
            return dataStream.SourceId + " - " + dataStream.Name;
        }

        /// <summary>
        /// A column header per component: "source - name component (units)".
        /// </summary>
        public static string[] Headers(DataStream dataStream)
        {
            var units = dataStream.Type == typeof(Attitude) ? "deg" : dataStream.Units;
            units = string.IsNullOrEmpty(units) || units == "n/a" ? "" : " (" + units + ")";
            return Components(dataStream.Type).Select(c => (Label(dataStream) + " " + c).TrimEnd() + units).ToArray();
        }

        public static string[] Components(Type type)
        {
            if (type == typeof(Attitude) || type == typeof(YawPitchRoll))
                return new[] { "Yaw", "Pitch", "Roll" };
            if (type == typeof(Quaternion))
                return new[] { "X", "Y", "Z", "W" };
            if (typeof(Matrix).IsAssignableFrom(type))
                return new[] { "C11", "C12", "C13", "C21", "C22", "C23", "C31", "C32", "C33" };
            if (typeof(Vector3).IsAssignableFrom(type))
                return new[] { "X", "Y", "Z" };
            if (type == typeof(Location))
                return new[] { "Latitude", "Longitude", "Altitude" };
            return new[] { "" };
        }

        /// <summary>
        /// The components of a value of the type, as many as Components(type) names; all null when
        /// the value is null.
        /// </summary>
        public static object[] Values(Type type, object value)
        {
            if (value == null)
                return new object[Components(type).Length];
            if (value is Attitude)
                value = ((Attitude)value).AsYpr;
            if (value is YawPitchRoll)
                return ((YawPitchRoll)value).ToArray().Cast<object>().ToArray();
            if (value is Quaternion)
            {
                var q = (Quaternion)value;
                return new object[] { q.X, q.Y, q.Z, q.W };
            }
            if (value is Matrix)
                return ((Matrix)value).ToArray().Cast<double>().Cast<object>().ToArray();
            if (value is Vector)
                return ((Vector)value).ToArray().Cast<object>().ToArray();
            if (value is Location)
                return ((Location)value).Lla.ToArray().Cast<object>().ToArray();
            return new[] { value };
        }

        /// <summary>
        /// A value as a table cell: empty for null, numbers in the invariant culture, enumerations and
        /// flags by their numbers.
        /// </summary>
        public static string Format(object value)
        {
            if (value == null)
                return "";
            if (value is double)
                return ((double)value).ToString("G15", CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is Enum || value is bool || value is InsStatus)
                return ToDouble(value).ToString(CultureInfo.InvariantCulture);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        /// <summary>
        /// A value for the eye: numbers with four decimals, in the user's culture.
        /// </summary>
        public static string Display(object value)
        {
            if (value is double || value is float)
                return Convert.ToDouble(value).ToString("0.0000");
            return value == null ? "-" : Format(value);
        }

        /// <summary>
        /// A value as a number: NaN for null and for what is not a number.
        /// </summary>
        public static double ToDouble(object value)
        {
            if (value is bool)
                return (bool)value ? 1 : 0;
            if (value is Enum)
                return Convert.ToInt64(value);
            if (value is InsStatus)
                return ((InsStatus)value).Value;
            if (value is IConvertible && !(value is string) && !(value is DateTime))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return double.NaN;
        }
    }
}
