// Stand-in for the maker's TorteDex.Gis.GoogleEarth.GeCamera: the point of view of a map. Its
// Location is the eye (latitude, longitude, altitude); the stand-in map centres on it and shows as
// much ground as a 60 degree view from that altitude covers.
using System;
using System.ComponentModel;
using System.Linq;
using TorteDex.ComponentModel;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;

namespace TorteDex.Gis.GoogleEarth
{
    public class GeCamera : ICamera, INotifyPropertyChanged
    {
        /// <summary>Metres of ground per degree of latitude.</summary>
        internal const double MetresPerDegree = 111320;
        /// <summary>tan(30 degrees): half the view height per metre of altitude.</summary>
        private const double HalfViewPerMetre = 0.57735;
        /// <summary>Height above a model when looking at it, in metres.</summary>
        private const double ModelViewHeight = 1000;

        private string _name;
        private Location _location;
        private Attitude _orientation;
        private GeLargePath _lookedAtPath;
        private IModel _followedModel;
        private Vector3 _followOffset;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public Location Location
        {
            get { return _location; }
            set
            {
                _location = value;
                OnPropertyChanged("Location");
            }
        }

        public Attitude Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        /// <summary>
        /// The height of ground (in degrees of latitude) seen from the given altitude.
        /// </summary>
        internal static double ViewSpanInDegrees(double altitude)
        {
            return 2 * HalfViewPerMetre * Math.Max(altitude, 10) / MetresPerDegree;
        }

        /// <summary>
        /// Places the eye above the middle of the path, high enough to see all of it, and again
        /// whenever more of the path has loaded.
        /// </summary>
        public void LookAtPath(GeLargePath path)
        {
            StopFollowing();
            _lookedAtPath = path;
            path.PointsChanged += LookedAtPathPointsChanged;
            FitPath(path);
        }

        private void LookedAtPathPointsChanged(object sender, EventArgs e)
        {
            FitPath((GeLargePath)sender);
        }

        private void FitPath(GeLargePath path)
        {
            var points = path.GetPoints();
            if (points.Length == 0)
                return;
            double minLat = points.Min(p => p.X), maxLat = points.Max(p => p.X);
            double minLon = points.Min(p => p.Y), maxLon = points.Max(p => p.Y);
            double centreLat = (minLat + maxLat) / 2;
            double span = Math.Max(maxLat - minLat, (maxLon - minLon) * Math.Cos(centreLat * Math.PI / 180)) * 1.2;
            double altitude = points.Max(p => p.Z) + span * MetresPerDegree / (2 * HalfViewPerMetre);
            Location = Location.CreateFromLla(centreLat, (minLon + maxLon) / 2, altitude);
        }

        /// <summary>
        /// Places the eye above the model.
        /// </summary>
        public void LookAtModel(IModel model)
        {
            StopFollowing();
            if (model.Location == null)
                return;
            var lla = model.Location.Lla;
            Location = Location.CreateFromLla(lla.X, lla.Y, lla.Z + ModelViewHeight);
        }

        /// <summary>
        /// Keeps the eye at the given offset (latitude, longitude in degrees, altitude in metres)
        /// from the model as it moves; with no offset, at its present height above the model.
        /// </summary>
        public void StartFollowingModel(IModel model, Vector3 offset)
        {
            StopFollowing();
            _followedModel = model;
            _followOffset = offset;
            if (_followOffset == null)
            {
                double height = ModelViewHeight;
                if (Location != null && model.Location != null)
                    height = Location.Lla.Z - model.Location.Lla.Z;
                _followOffset = new Vector3(0, 0, height);
            }

            var newModel = model as INotifyPropertyChanged;
            if (newModel != null)
                newModel.PropertyChanged += FollowedModelPropertyChanged;
            FollowModel();
        }

        private void StopFollowing()
        {
            if (_lookedAtPath != null)
                _lookedAtPath.PointsChanged -= LookedAtPathPointsChanged;
            _lookedAtPath = null;
            var oldModel = _followedModel as INotifyPropertyChanged;
            if (oldModel != null)
                oldModel.PropertyChanged -= FollowedModelPropertyChanged;
            _followedModel = null;
        }

        private void FollowedModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Location")
                FollowModel();
        }

        private void FollowModel()
        {
            if (_followedModel.Location == null)
                return;
            var lla = _followedModel.Location.Lla;
            Location = Location.CreateFromLla(lla.X + _followOffset.X, lla.Y + _followOffset.Y, lla.Z + _followOffset.Z);
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
