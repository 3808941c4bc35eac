// Stand-in for the maker's TorteDex.Maths.Navigation.Location: a position on the earth.
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Maths.Navigation
{
    public class Location
    {
        private Location(Vector3 lla)
        {
            Lla = lla;
        }

        /// <summary>
        /// Latitude (X, degrees), longitude (Y, degrees), altitude (Z, metres); callers change it
        /// in place.
        /// </summary>
        public Vector3 Lla { get; private set; }

        public static Location CreateFromLla(double latitude, double longitude, double altitude)
        {
            return new Location(new Vector3(latitude, longitude, altitude));
        }

        public override string ToString()
        {
            return Lla.ToString();
        }
    }
}
