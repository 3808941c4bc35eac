/*
 * A center-area page showing one map; its title follows the map's name.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using TorteDex.Gis;

namespace TorteDex.SensorExplorer.Views.Workspace
{
    internal class MapPage : KryptonPage
    {
        private readonly IMap _map;

        public MapPage(IMap map)
        {
            _map = map;
            // The map must itself be a Control, or the cast throws; it fills the whole page.
            var mapControl = (Control)map;
            mapControl.Dock = DockStyle.Fill;
            Controls.Add(mapControl);
            SyncTitle();
            // Subscribed after the first title is set; only a change of Name updates it.
            _map.PropertyChanged += MapPropertyChanged;
        }

        private void MapPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                SyncTitle();
            }
        }

        private void SyncTitle()
        {
            TextTitle = _map.Name;
            Text = _map.Name;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the map from calling into a disposed page. The map control is still a
                // child here, so base.Dispose disposes it with the page.
                _map.PropertyChanged -= MapPropertyChanged;
            }
            base.Dispose(disposing);
        }
    }
}
