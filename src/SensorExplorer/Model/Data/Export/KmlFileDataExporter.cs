/*
 * Finds the data set's position stream and hands it to the KML generator, which writes the path
 * into a newly created file; no options are shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.GoogleEarth;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes the path of the data set's position data stream as a KML file.
    /// </summary>
    internal class KmlFileDataExporter : IDataExporter
    {
        public string FileFilter
        {
            get { return "KML File (*.kml)|*.kml"; }
        }

        public void LoadOptions(IDataSet data, Control optionsView)
        {
        }

        public void Export(IDataSet data, Control optionsView, string fileName)
        {
            // Takes the first stream named exactly "Position", whatever its source; the options
            // view plays no part.
            var position = data.DataStreams.FirstOrDefault(ds => ds.Name == "Position");
            if (position == null)
                throw new InvalidOperationException("The recording holds no position data.");

            // File.Create replaces an existing file, and the using block closes it even if the
            // generator throws.
            using (var stream = File.Create(fileName))
            {
                SeKmlGenerator.GenerateKmlPath(data, position, stream);
            }
        }
    }
}
