/*
 * The item properties of a map camera: its name and where it is.
 */
using TorteDex.Gis.GoogleEarth;
using TorteDex.SensorExplorer.Mapping;

namespace TorteDex.SensorExplorer.Views.ItemProperty.UiProperties
{
    internal class GeCameraProperties : RowUiProperties
    {
        public GeCameraProperties(GeCamera camera, MapSystem mapSystem)
        {
            AddRow("General", "Name", typeof(string), "The camera's name.", () => camera.Name, v => camera.Name = (string)v);
            // A camera with no location shows an empty string instead of calling ToString on null.
            // The row has no setter, so it is read-only.
            AddRow("General", "Location", typeof(string), "Where the camera is (latitude, longitude, altitude).",
                   () => camera.Location == null ? string.Empty : camera.Location.ToString());
            // Any camera property change re-reads every row. While no grid is loaded, Refresh
            // returns at once.
            camera.PropertyChanged += (s, e) => Refresh();
        }
    }
}
