/*
 * A window that shows pages side by side in a grid of the given rows and columns, filled row by
 * row; pages beyond rows x columns are not shown.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Controllers.Windowing
{
    internal class WindowMatrix : KryptonForm
    {
        public WindowMatrix(KryptonPage[] pages, int numOfRows, int numOfColumns)
        {
            Text = "Graphs";
            Size = new Size(1000, 750);

            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = numOfRows, ColumnCount = numOfColumns };
            for (int r = 0; r < numOfRows; r++)
            {
                grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / numOfRows));
            }
            for (int c = 0; c < numOfColumns; c++)
            {
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / numOfColumns));
            }

            for (int i = 0; i < pages.Length && i < numOfRows * numOfColumns; i++)
            {
                pages[i].Dock = DockStyle.Fill;
                grid.Controls.Add(pages[i], i % numOfColumns, i / numOfColumns);
            }

            Controls.Add(grid);
        }
    }
}
