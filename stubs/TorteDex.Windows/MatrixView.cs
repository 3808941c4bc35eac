// Stand-in for the maker's TorteDex.Windows.MatrixView: shows a Matrix's values as a grid of text
// between matrix brackets. DisplayedMatrixDimensions gives the grid (X rows by Y columns); cells of
// a missing matrix (or outside it) stay empty.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Windows
{
    public class MatrixView : UserControl
    {
        private const int CellPadding = 12;
        private const int BracketWidth = 6;
        private Matrix _displayedMatrix;
        private Vector2 _displayedMatrixDimensions;

        public MatrixView()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public Matrix DisplayedMatrix
        {
            get { return _displayedMatrix; }
            set
            {
                _displayedMatrix = value;
                UpdateLayout();
            }
        }

        public Vector2 DisplayedMatrixDimensions
        {
            get { return _displayedMatrixDimensions; }
            set
            {
                _displayedMatrixDimensions = value;
                UpdateLayout();
            }
        }

        private int RowCount
        {
            get { return _displayedMatrixDimensions == null ? 0 : (int)_displayedMatrixDimensions.X; }
        }

        private int ColumnCount
        {
            get { return _displayedMatrixDimensions == null ? 0 : (int)_displayedMatrixDimensions.Y; }
        }

        private string CellText(int row, int column)
        {
            if (_displayedMatrix == null || row >= _displayedMatrix.RowCount || column >= _displayedMatrix.ColumnCount)
                return string.Empty;
            return _displayedMatrix[row, column].ToString("F6", CultureInfo.CurrentCulture);
        }

        private Size CellSize()
        {
            var size = TextRenderer.MeasureText("-0.000000", Font);
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    size.Width = Math.Max(size.Width, TextRenderer.MeasureText(CellText(r, c), Font).Width);
            return new Size(size.Width + CellPadding, size.Height + CellPadding / 2);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            var cell = CellSize();
            return new Size(ColumnCount * cell.Width + 2 * BracketWidth + 2, RowCount * cell.Height + 2);
        }

        private void UpdateLayout()
        {
            if (AutoSize)
                Size = GetPreferredSize(Size.Empty);
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (RowCount <= 0 || ColumnCount <= 0)
                return;

            var cell = CellSize();
            int height = RowCount * cell.Height;
            int right = BracketWidth + ColumnCount * cell.Width;
            using (var pen = new Pen(ForeColor))
            {
                // [ on the left, ] on the right.
                e.Graphics.DrawLines(pen, new[] { new Point(BracketWidth, 0), new Point(0, 0), new Point(0, height), new Point(BracketWidth, height) });
                e.Graphics.DrawLines(pen, new[] { new Point(right, 0), new Point(right + BracketWidth, 0), new Point(right + BracketWidth, height), new Point(right, height) });
            }
            for (int r = 0; r < RowCount; r++)
            {
                for (int c = 0; c < ColumnCount; c++)
                {
                    var bounds = new Rectangle(BracketWidth + c * cell.Width, r * cell.Height, cell.Width, cell.Height);
                    bounds.Inflate(-CellPadding / 2, 0);
                    TextRenderer.DrawText(e.Graphics, CellText(r, c), Font, bounds, ForeColor,
                        TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}
