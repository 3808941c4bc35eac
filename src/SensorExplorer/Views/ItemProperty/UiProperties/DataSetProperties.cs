/*
 * The item properties of a data set (a recording): its name, which the data system must accept
 * as unique, and what it holds.
 */
using System;
using System.Linq;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.Views.ItemProperty.UiProperties
{
    /// <summary>
    /// Only the Name row gets a setter, so every other row is read-only in the grid. Nothing here
    /// subscribes to a change event, so these values are read only when the grid is populated or
    /// when ResyncProperties is called.
    /// </summary>
    internal class DataSetProperties : RowUiProperties
    {
        public DataSetProperties(IDataSet dataSet, DataSystem dataSystem)
        {
            AddRow("General", "Name", typeof(string), "The data set's name.", () => dataSet.Name, v =>
                {
                    // The check runs before the name is assigned. If it throws, the name stays
                    // unchanged; RowUiProperties swallows the ArgumentException and refreshes, so
                    // the grid shows the old name again.
                    if (!dataSystem.IsDataSetRenameValid(dataSet, (string)v))
                    {
                        throw new ArgumentException("A data set with this name exists already.");
                    }
                    dataSet.Name = (string)v;
                });
            AddRow("Recording", "Start Time", typeof(DateTime), "When the recording started.", () => dataSet.StartTime);
            AddRow("Recording", "Duration", typeof(TimeSpan), "How long the recording lasts.", () => dataSet.Duration);
            AddRow("Recording", "Records", typeof(long), "How many records the data set holds.", () => dataSet.RecordCount);
            // Names are joined in stream order, e.g. streams "A" and "B" give "A, B". A data set
            // with no streams shows an empty string.
            AddRow("Recording", "Data Streams", typeof(string), "The data streams recorded.",
                   () => string.Join(", ", dataSet.DataStreams.Select(ds => ds.Name)));
        }
    }
}
