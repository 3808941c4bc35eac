/*
 * Adds a checked list of data streams below the format's description, each row starting checked.
 * SetDataStreams keeps the array, so checked positions map back to streams. A check change raises
 * OptionsChanged only after the new state is in place. The protected constructor lets subclasses
 * give their own description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data.Export;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// Lets the user choose the data streams to export (all at first).
    /// </summary>
    internal class GenericOptionsView : DataExportOptionsView
    {
        private readonly CheckedListBox _dataStreamList = new CheckedListBox { CheckOnClick = true, Height = 200 };
        private DataStream[] _dataStreams = new DataStream[0];

        public GenericOptionsView()
            : this("All data streams share one time column: a row per data record, empty cells where a stream has no value. Choose the data streams to export:")
        {
        }

        protected GenericOptionsView(string description)
            : base(description)
        {
            AddBelow(_dataStreamList);
            // ItemCheck comes before the check changes: tell the change once it is made.
            _dataStreamList.ItemCheck += (s, e) => { if (IsHandleCreated) BeginInvoke(new MethodInvoker(OnOptionsChanged)); };
        }

        public IList<DataStream> SelectedDataStreams
        {
            // For example, with three streams and the middle one unchecked, this returns the first
            // and third, in that order.
            get { return _dataStreamList.CheckedIndices.Cast<int>().Select(i => _dataStreams[i]).ToList(); }
        }

        public void SetDataStreams(DataStream[] dataStreams)
        {
            // The stored array and the list rows share order; replacing the array and the rows
            // together keeps that mapping.
            _dataStreams = dataStreams;
            _dataStreamList.Items.Clear();
            foreach (var dataStream in dataStreams)
                _dataStreamList.Items.Add(ExportColumns.Label(dataStream), true);
        }
    }
}
