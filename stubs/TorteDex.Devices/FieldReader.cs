// Stand-in for the maker's device library (TorteDex.Devices), part: reads the comma-separated fields of a message or register value in order (Protocol.md formats).
using System;
using System.Globalization;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Devices
{
    internal class FieldReader
    {
        private readonly string[] _fields;
        private int _next;

        public FieldReader(string[] fields, int first)
        {
            _fields = fields;
            _next = first;
        }

        public string Text()
        {
            return _fields[_next++];
        }

        public double D()
        {
            return double.Parse(Text(), CultureInfo.InvariantCulture);
        }

        public float F()
        {
            return (float)D();
        }

        public int I()
        {
            return int.Parse(Text(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public ulong U()
        {
            return ulong.Parse(Text(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public Vector3 V3()
        {
            return new Vector3(D(), D(), D());
        }

        /// <summary>
        /// Nine values, row-major.
        /// </summary>
        public Matrix M3()
        {
            var values = new double[9];
            for (int i = 0; i < 9; i++)
                values[i] = D();
            return new Matrix(3, 3, values, true);
        }

        public YawPitchRoll Ypr()
        {
            return new YawPitchRoll(D(), D(), D());
        }

        public DateTime Utc()
        {
            return DateTime.ParseExact(Text(), "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        /// <summary>
        /// Fields as the protocol writes them: numbers invariant, enums and booleans as integers,
        /// vectors and matrices element by element (matrices row-major).
        /// </summary>
        public static string Format(object value)
        {
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is Enum)
                return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            var matrix = value as Matrix;
            if (matrix != null)
            {
                var items = new string[matrix.RowCount * matrix.ColumnCount];
                for (int r = 0; r < matrix.RowCount; r++)
                    for (int c = 0; c < matrix.ColumnCount; c++)
                        items[r * matrix.ColumnCount + c] = Format(matrix[r, c]);
                return string.Join(",", items);
            }
            var vector = value as Vector;
            if (vector != null)
                return string.Join(",", Array.ConvertAll(vector.ToArray(), v => Format(v)));
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
