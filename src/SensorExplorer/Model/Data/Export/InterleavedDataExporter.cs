using System.Collections.Generic;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes the chosen data streams as one table on a common time scale: a row per data record.
    /// </summary>
    internal class InterleavedDataExporter : TabularDataExporter
    {
        public override void LoadOptions(IDataSet data, Control optionsView)
        {
            ((GenericOptionsView)optionsView).SetDataStreams(data.DataStreams);
        }

        public override IEnumerable<string[]> GetRows(IDataSet data, Control optionsView)
        {
            return InterleavedRows(data, ((GenericOptionsView)optionsView).SelectedDataStreams);
        }
    }
}
