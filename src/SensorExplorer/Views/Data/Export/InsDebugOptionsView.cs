/*
 * Adds a drop-down of the distinct source ids of the given data streams, under the format's
 * description. Each selection change raises OptionsChanged so the preview can follow. The
 * protected constructor lets subclasses supply their own description.
 */
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// Lets the user choose the sensor whose INS data is exported.
    /// </summary>
    internal class InsDebugOptionsView : DataExportOptionsView
    {
        private readonly KryptonComboBox _sourceList = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public InsDebugOptionsView()
            : this("The INS filter state of one sensor: GPS time, INS status, attitude, position and velocity with their uncertainties. Sensor:")
        {
        }

        protected InsDebugOptionsView(string description)
            : base(description)
        {
            AddBelow(_sourceList);
            _sourceList.SelectedIndexChanged += (s, e) => OnOptionsChanged();
        }

        public string SelectedSource
        {
            // Null when nothing is selected or the item is not a string.
            get { return _sourceList.SelectedItem as string; }
        }

        /// <summary>
        /// Lists the sources (sensors) of the data streams.
        /// </summary>
        public void SetSources(DataStream[] dataStreams)
        {
            _sourceList.Items.Clear();
            // Distinct keeps first-seen order, so streams from sources A, B, A are listed as A, B.
            _sourceList.Items.AddRange(dataStreams.Select(ds => ds.SourceId).Distinct().Cast<object>().ToArray());
            // Selecting index 0 already raises OptionsChanged through the handler attached in the
            // constructor.
            if (_sourceList.Items.Count > 0)
                _sourceList.SelectedIndex = 0;
        }
    }
}
