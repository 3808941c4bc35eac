// Stand-in for the maker's TorteDex.Gis.GoogleEarth.GeWebModel: a 3D model (fetched by Google Earth
// from a URL) placed at a location and attitude. The stand-in map shows it as a marker named after
// the model file.
using System.ComponentModel;
using System.IO;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.Navigation;

namespace TorteDex.Gis.GoogleEarth
{
    public class GeWebModel : IModel, INotifyPropertyChanged
    {
        private Location _location;
        private Attitude _attitude;

        public GeWebModel(string modelUrl)
        {
            DisplayName = Path.GetFileNameWithoutExtension(modelUrl);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal string DisplayName { get; private set; }

        public Location Location
        {
            get { return _location; }
            set
            {
                _location = value;
                OnPropertyChanged("Location");
            }
        }

        public Attitude Attitude
        {
            get { return _attitude; }
            set
            {
                _attitude = value;
                OnPropertyChanged("Attitude");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
