/*
 * Options view for the KML export, showing only its description with no choices to make.
 */
namespace TorteDex.SensorExplorer.Views.Data.Export
{
    internal class KmlFileOptionsView : DataExportOptionsView
    {
        public KmlFileOptionsView()
            : base("The path of the recording's position data as a KML line, for Google Earth or any map that reads KML.")
        {
        }
    }
}
