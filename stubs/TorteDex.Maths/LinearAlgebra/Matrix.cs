// Stand-in for the maker's TorteDex.Maths.LinearAlgebra.Matrix and Matrix3x3: a dense matrix of
// doubles, indexed [row, column].
using System;
using System.Globalization;
using System.Text;

namespace TorteDex.Maths.LinearAlgebra
{
    public class Matrix
    {
        private readonly double[,] _values;

        public Matrix(int rows, int columns)
        {
            _values = new double[rows, columns];
        }

        /// <summary>
        /// Fills a rows x columns matrix from values, read row by row when isRowMajor is true,
        /// else column by column.
        /// </summary>
        public Matrix(int rows, int columns, double[] values, bool isRowMajor)
            : this(rows, columns)
        {
            if (values.Length != rows * columns)
                throw new ArgumentException("The number of values does not fit the matrix size.");
            for (var i = 0; i < values.Length; i++)
            {
                if (isRowMajor)
                    _values[i / columns, i % columns] = values[i];
                else
                    _values[i % rows, i / rows] = values[i];
            }
        }

        /// <summary>
        /// Builds a matrix from its rows.
        /// </summary>
        public Matrix(double[][] rows)
            : this(rows.Length, rows.Length == 0 ? 0 : rows[0].Length)
        {
            for (var r = 0; r < RowCount; r++)
                for (var c = 0; c < ColumnCount; c++)
                    _values[r, c] = rows[r][c];
        }

        /// <summary>
        /// Copies another matrix.
        /// </summary>
        public Matrix(Matrix other)
        {
            _values = (double[,])other._values.Clone();
        }

        public int RowCount
        {
            get { return _values.GetLength(0); }
        }

        public int ColumnCount
        {
            get { return _values.GetLength(1); }
        }

        public double this[int row, int column]
        {
            get { return _values[row, column]; }
            set { _values[row, column] = value; }
        }

        public static Matrix CreateIdentity(int size)
        {
            var m = new Matrix(size, size);
            for (var i = 0; i < size; i++)
                m[i, i] = 1.0;
            return m;
        }

        public double[,] ToArray()
        {
            return (double[,])_values.Clone();
        }

        public override bool Equals(object obj)
        {
            var other = obj as Matrix;
            if (other == null || other.RowCount != RowCount || other.ColumnCount != ColumnCount)
                return false;
            for (var r = 0; r < RowCount; r++)
                for (var c = 0; c < ColumnCount; c++)
                    if (!_values[r, c].Equals(other._values[r, c]))
                        return false;
            return true;
        }

        public override int GetHashCode()
        {
            var hash = 17;
            foreach (var v in _values)
                hash = hash * 31 + v.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (var r = 0; r < RowCount; r++)
            {
                if (r > 0)
                    sb.Append("; ");
                for (var c = 0; c < ColumnCount; c++)
                {
                    if (c > 0)
                        sb.Append(' ');
                    sb.Append(_values[r, c].ToString("G6", CultureInfo.CurrentCulture));
                }
            }
            return sb.Append(']').ToString();
        }
    }

    public class Matrix3x3 : Matrix
    {
        public Matrix3x3(double m00, double m01, double m02,
                         double m10, double m11, double m12,
                         double m20, double m21, double m22)
            : base(3, 3, new[] { m00, m01, m02, m10, m11, m12, m20, m21, m22 }, true)
        {
        }

        /// <summary>
        /// Copies a 3 x 3 matrix.
        /// </summary>
        public Matrix3x3(Matrix other)
            : base(other)
        {
            if (other.RowCount != 3 || other.ColumnCount != 3)
                throw new ArgumentException("The matrix is not 3 x 3.");
        }
    }
}
