using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes a data set to a file in one format, with the choices made in its options view.
    /// </summary>
    internal interface IDataExporter
    {
        /// <summary>
        /// The filter of the save dialog, e.g. "KML File (*.kml)|*.kml".
        /// </summary>
        string FileFilter { get; }

        /// <summary>
        /// Shows the data set's choices (data streams, sensors ...) in the options view.
        /// </summary>
        void LoadOptions(IDataSet data, Control optionsView);

        void Export(IDataSet data, Control optionsView, string fileName);
    }
}
