/*
 * An editable 3 x 3 matrix for the property grid (compensation matrices, the reference frame
 * rotation). It shows as "[a, b, c; d, e, f; g, h, i]", can be typed in that form, and is edited
 * cell by cell in the Matrix3x3Editor dialog. Equality allows the tolerance of AreEqualEnough.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TorteDex.Maths.LinearAlgebra;
using LinearAlgebra = TorteDex.Maths.LinearAlgebra;

namespace TorteDex.SensorExplorer.UiProperties.Maths
{
    /// <summary>
    /// Text typed in the grid goes through Matrix3x3Converter. Matrix3x3Editor returns new
    /// instances rather than changing this one.
    /// </summary>
    [TypeConverter(typeof(Matrix3x3Converter))]
    class Matrix3x3
    {
        private const double EqualityTolerance = 1e-7;
        /// <summary>
        /// Row-major cells with no setter: once built, a matrix never changes, and every edit
        /// produces a new instance.
        /// </summary>
        private readonly double[,] _values = new double[3, 3];

        public Matrix3x3(Matrix value)
        {
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    _values[r, c] = value[r, c];
        }

        public Matrix3x3(Matrix value, Matrix defaultValue)
            : this(value)
        {
            // Stays null with the one-argument constructor, including for matrices that are parsed
            // or come back from the dialog.
            DefaultValue = new Matrix3x3(defaultValue);
        }

        /// <summary>
        /// The factory value, when one was given.
        /// </summary>
        [Browsable(false)]
        public Matrix3x3 DefaultValue { get; private set; }

        public double this[int row, int column]
        {
            get { return _values[row, column]; }
        }

        public LinearAlgebra.Matrix3x3 GetMatrix()
        {
            return new LinearAlgebra.Matrix3x3(
                _values[0, 0], _values[0, 1], _values[0, 2],
                _values[1, 0], _values[1, 1], _values[1, 2],
                _values[2, 0], _values[2, 1], _values[2, 2]);
        }

        /// <summary>
        /// Compares each cell against an absolute bound. With 1e-7, 1.00000005 and 1.0 count as
        /// equal (a difference of 5e-8), but 1.0000002 and 1.0 do not.
        /// </summary>
        public bool AreEqualEnough(Matrix3x3 other, double absoluteMaxDifference)
        {
            if (other == null)
            {
                return false;
            }

            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    if (Math.Abs(_values[r, c] - other._values[r, c]) > absoluteMaxDifference)
                        return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            return AreEqualEnough(obj as Matrix3x3, EqualityTolerance);
        }

        public override int GetHashCode()
        {
            // Constant because tolerant equality allows no value-based hash that two nearly equal
            // matrices would always share. This keeps hash tables correct at the cost of putting
            // all matrices in one bucket.
            return 0;
        }

        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        internal string ToString(CultureInfo culture)
        {
            // With a decimal comma, cells are separated by spaces so the text can be parsed back.
            // The identity shows as "[1, 0, 0; 0, 1, 0; 0, 0, 1]" in the invariant culture and as
            // "[1 0 0; 0 1 0; 0 0 1]" where the comma is the decimal separator.
            string separator = culture.NumberFormat.NumberDecimalSeparator == "," ? " " : ", ";
            var rows = Enumerable.Range(0, 3).Select(r => string.Join(separator, Enumerable.Range(0, 3).Select(c => _values[r, c].ToString(culture))));
            return "[" + string.Join("; ", rows) + "]";
        }

        internal static Matrix3x3 Parse(string text, CultureInfo culture)
        {
            // Brackets and semicolons are only separators, and the comma is one only when it is
            // not the decimal separator, so row structure is not checked: "1 0 0 0 1 0 0 0 1"
            // reads the same as the bracketed form.
            var separators = culture.NumberFormat.NumberDecimalSeparator == "," ? new[] { ' ', ';', '[', ']' } : new[] { ' ', ',', ';', '[', ']' };
            // A token that is not a number throws FormatException, which ConvertFrom turns into an
            // ArgumentException.
            var numbers = text.Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, culture)).ToArray();
            // Eight or ten numbers fail here as well, even when each one is valid.
            if (numbers.Length != 9)
            {
                throw new ArgumentException("Can not convert '" + text + "' to a 3 x 3 matrix.");
            }
            // The nine numbers go in reading order, the same order Matrix3x3Editor uses for its
            // cells.
            return new Matrix3x3(new Matrix(3, 3, numbers, true));
        }
    }

    /// <summary>
    /// Converts a Matrix3x3 to and from its text form.
    /// </summary>
    class Matrix3x3Converter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Non-string input goes to the base converter. A null culture means the current culture
        /// here and in ConvertTo, so the text round-trips.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            try
            {
                return Matrix3x3.Parse(text, culture ?? CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                // Rethrown as ArgumentException, so a bad number and a wrong count reach the grid
                // as the same exception type.
                throw new ArgumentException("Can not convert '" + text + "' to a 3 x 3 matrix.");
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Matrix3x3)
            {
                return ((Matrix3x3)value).ToString(culture ?? CultureInfo.CurrentCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Edits a Matrix3x3 cell by cell in a small dialog.
    /// </summary>
    class Matrix3x3Editor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Anything other than a Matrix3x3, including null, opens the dialog on the identity
            // matrix.
            var matrix = value as Matrix3x3;
            // Without the grid's editor service there is no way to show the dialog, so the value
            // is kept.
            var service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }

            using (var dialog = new Form { Text = "3 x 3 Matrix", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(330, 130) })
            {
                var cells = new NumericUpDown[3, 3];
                for (int r = 0; r < 3; r++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        // Column c sits at x = 10 + 105c and row r at y = 10 + 28r, so the bottom
                        // row ends near y = 86, above the buttons at y = 98.
                        cells[r, c] = new NumericUpDown
                                          {
                                              DecimalPlaces = 7,
                                              Minimum = decimal.MinValue,
                                              Maximum = decimal.MaxValue,
                                              Location = new Point(10 + c * 105, 10 + r * 28),
                                              Width = 100,
                                              Value = matrix == null ? (r == c ? 1 : 0) : (decimal)matrix[r, c]
                                          };
                        dialog.Controls.Add(cells[r, c]);
                    }
                }

                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(170, 98) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(250, 98) };
                dialog.Controls.Add(ok);
                dialog.Controls.Add(cancel);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;

                // Cancel, Escape or closing the dialog keeps the original value.
                if (service.ShowDialog(dialog) != DialogResult.OK)
                {
                    return value;
                }

                var numbers = new double[9];
                for (int i = 0; i < 9; i++)
                {
                    // i / 3 is the row and i % 3 is the column: i = 5 reads cells[1, 2], so the
                    // numbers are row-major like the ones Parse reads.
                    numbers[i] = (double)cells[i / 3, i % 3].Value;
                }
                return new Matrix3x3(new Matrix(3, 3, numbers, true));
            }
        }
    }
}
