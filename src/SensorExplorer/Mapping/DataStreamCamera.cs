/*
 * Steers a Google Earth camera from an attitude stream. The constructor registers a listener for
 * the attitude stream alone, and each update sets Orientation from it. The location stream is kept
 * in a field but is not registered.
 */
using TorteDex.Gis.GoogleEarth;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.Mapping
{
    class DataStreamCamera : GeCamera
    {
        private readonly IDataSystem _dataSystem;
        private readonly DataStream _attitudeDs;
        private readonly DataStream _locationDs;
        public DataStreamCamera(IDataSystem dataSystem, DataStream attitudeDs, DataStream locationDs)
        {
            _dataSystem = dataSystem;
            _attitudeDs = attitudeDs;
            _locationDs = locationDs;

            _dataSystem.AddDataStreamListener(DataStreamListener, null, new[] { _attitudeDs });
        }

        private void DataStreamListener(object listenId, object[] newValues)
        {
            // Index 0 holds the attitude value because the registration lists only _attitudeDs.
            Orientation = (Attitude) newValues[0];
        }
    }
}
