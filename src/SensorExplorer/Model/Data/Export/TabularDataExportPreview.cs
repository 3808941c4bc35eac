using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Shows the first rows of the table a tabular exporter writes.
    /// </summary>
    internal class TabularDataExportPreview : KryptonDataGridView
    {
        private const int PreviewRowCount = 20;

        public TabularDataExportPreview()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }

        /// <summary>
        /// Shows the header row and the rows after it, up to a screenful.
        /// </summary>
        public void ShowRows(IEnumerable<string[]> rows)
        {
            Rows.Clear();
            Columns.Clear();

            var table = rows.Take(PreviewRowCount + 1).ToList();
            if (table.Count == 0)
                return;

            foreach (var header in table[0])
                Columns.Add(new DataGridViewTextBoxColumn { HeaderText = header, SortMode = DataGridViewColumnSortMode.NotSortable });
            foreach (var row in table.Skip(1))
                Rows.Add(row.Cast<object>().ToArray());
        }
    }
}
