/*
 * Shows one data stream in the property grid as four read-only text entries under a "Data Stream"
 * category. The values are read when PopulatePropertyGrid runs, so later changes appear only after
 * ResyncProperties raises RepopulatePropertyGridRequired and the owner fills the grid again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace TorteDex.SensorExplorer.Model.DataStreams
{
    /// <summary>
    /// The item properties of a data stream: its name, units, value type and source, read-only.
    /// </summary>
    public class DataStreamProperties : IUiProperties
    {
        private readonly DataStream _dataStream;

        public DataStreamProperties(DataStream dataStream)
        {
            _dataStream = dataStream;
        }

        public UiPropertyMode Mode
        {
            get { return UiPropertyMode.PropertyGrid; }
        }

        public Control CustomView
        {
            get { return null; }
        }

        public event EventHandler RepopulatePropertyGridRequired;

        public void PopulatePropertyGrid(PropertyGrid propertyGrid)
        {
            // Ids run 0 for the category, then 1 to 4 for Name, Units, Data Type and Source.
            int id = 0;
            var category = propertyGrid.AppendRootCategory(id++, "Data Stream");
            Append(propertyGrid, category, id++, "Name", _dataStream.Name, "The data stream's name.");
            Append(propertyGrid, category, id++, "Units", _dataStream.Units, "The units of its values.");
            Append(propertyGrid, category, id++, "Data Type", _dataStream.Type == null ? "" : _dataStream.Type.Name, "The type of its values.");
            // Shows the source object's text, falling back to SourceId while Source is null.
            Append(propertyGrid, category, id, "Source", Convert.ToString(_dataStream.Source ?? _dataStream.SourceId), "Where its values come from.");
        }

        /// <summary>
        /// Nothing to undo, since populating subscribes to no grid events.
        /// </summary>
        public void UnloadPropertyGrid(PropertyGrid propertyGrid)
        {
        }

        public void ResyncProperties()
        {
            if (RepopulatePropertyGridRequired != null)
                RepopulatePropertyGridRequired(this, EventArgs.Empty);
        }

        private static void Append(PropertyGrid grid, VisualHint.SmartPropertyGrid.PropertyEnumerator category, int id, string name, string value, string comment)
        {
            // ReadOnlyAttribute keeps the grid from editing these strings.
            grid.AppendManagedProperty(category, id, name, typeof(string), value, comment, new ReadOnlyAttribute(true));
        }
    }
}
