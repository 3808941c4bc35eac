/*
 * A drop-down of position data streams. SetDataStreams stores the array and lists one label per
 * stream in the same order, so the selected index maps straight back to a stream. The first stream
 * is selected whenever any exist.
 */
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data.Export;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// Lets the user choose the position data stream whose track is exported.
    /// </summary>
    internal class GoogleEarthOptionsView : DataExportOptionsView
    {
        private readonly KryptonComboBox _dataStreamList = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private DataStream[] _dataStreams = new DataStream[0];

        public GoogleEarthOptionsView()
            : base("A track Google Earth can play back: every position with its time. Position data stream:")
        {
            AddBelow(_dataStreamList);
        }

        public DataStream SelectedDataStream
        {
            // Null when the list is empty; otherwise the stream at the same position, so index 1
            // gives positionDataStreams[1].
            get { return _dataStreamList.SelectedIndex < 0 ? null : _dataStreams[_dataStreamList.SelectedIndex]; }
        }

        public void SetDataStreams(DataStream[] positionDataStreams)
        {
            _dataStreams = positionDataStreams;
            _dataStreamList.Items.Clear();
            _dataStreamList.Items.AddRange(positionDataStreams.Select(ds => (object)ExportColumns.Label(ds)).ToArray());
            if (_dataStreamList.Items.Count > 0)
                _dataStreamList.SelectedIndex = 0;
        }
    }
}
