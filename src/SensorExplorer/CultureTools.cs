using System.Globalization;

namespace TorteDex.SensorExplorer
{
    /// <summary>
    /// Number text in the user's culture.
    /// </summary>
    internal static class CultureTools
    {
        public static string CultureNumberDecimalSeparator()
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }

        /// <summary>Parses with the user's decimal separator, falling back to the invariant '.'.</summary>
        public static double CultureParseDouble(string s)
        {
            double value;
            if (CultureTryParseDouble(s, out value))
                return value;
            return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>As CultureParseDouble, but false for a text that is a number in neither.</summary>
        public static bool CultureTryParseDouble(string s, out double value)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
