// Stand-in for the maker's TorteDex.Gis.GoogleEarth.GeLargePath: a path of many lat/lon/alt points,
// loaded into the map in chunks so that the map can show it while it loads.
using System;
using System.Collections.Generic;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Gis.GoogleEarth
{
    public class GeLargePath
    {
        private readonly List<Vector3> _llaPoints = new List<Vector3>();

        /// <summary>
        /// Raised (on the loading thread) after each chunk of points is added.
        /// </summary>
        internal event EventHandler PointsChanged;

        /// <param name="llaPoints">The points: X latitude and Y longitude in degrees, Z altitude in metres.</param>
        /// <param name="pointCount">The number of points expected.</param>
        /// <param name="chunkSize">How many points are added to the map at a time.</param>
        public void LoadIntoGoogleEarth(IEnumerable<Vector3> llaPoints, int pointCount, int chunkSize)
        {
            lock (_llaPoints)
            {
                _llaPoints.Clear();
                _llaPoints.Capacity = Math.Max(pointCount, 0);
            }
            var chunk = new List<Vector3>(chunkSize);
            foreach (var point in llaPoints)
            {
                chunk.Add(point);
                if (chunk.Count >= chunkSize)
                    AddChunk(chunk);
            }
            AddChunk(chunk);
        }

        internal Vector3[] GetPoints()
        {
            lock (_llaPoints)
                return _llaPoints.ToArray();
        }

        private void AddChunk(List<Vector3> chunk)
        {
            lock (_llaPoints)
                _llaPoints.AddRange(chunk);
            chunk.Clear();
            var handler = PointsChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
