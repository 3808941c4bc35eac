/*
 * Moves a Google Earth model with live data. It subscribes to the data system for its attitude and
 * location streams and copies each new attitude and offset location onto the base model. Whenever
 * either stream property is set, the listener is unregistered and registered again with the
 * current non-null streams, attitude first. Calls that arrive off the UI thread are thinned to
 * every fourth one and re-posted to the given control's thread with BeginInvoke, where the values
 * are applied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorteDex.Gis.GoogleEarth;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.GoogleEarth
{
    internal class GeNavObject : GeWebModel
    {
        public DataStream AttitudeDataStream
        {
            get
            {
                return _attitudeDataStream;
            }
            set
            {
                _attitudeDataStream = value;
                UpdateDataStreamListener();
            }
        }
        public DataStream LocationDataStream
        {
            get
            {
                return _locationDataStream;
            }
            set
            {
                _locationDataStream = value;
                UpdateDataStreamListener();
            }
        }

        private DataStream _attitudeDataStream;
        private DataStream _locationDataStream;
        /// <summary>
        /// Added to the incoming location's LLA components before the model is moved; the
        /// constructor sets it to (0, 0, 30), which raises the third component by 30.
        /// </summary>
        public Vector3 LocationLlaAdjustment { get; set; }

        private int _updateCount;
        private readonly IDataSystem _dataSystem;
        private readonly Control _invokableControl;

        public GeNavObject(IDataSystem dataSystem, string modelUrl, Control invokableControl)
            : base(modelUrl)
        {
            _dataSystem = dataSystem;
            _invokableControl = invokableControl;
            LocationLlaAdjustment = new Vector3(0, 0, 30);

            // The listener starts out registered with no streams; setting either stream property
            // replaces this registration.
            _dataSystem.AddDataStreamListener(DataStreamListener, null, new List<DataStream>());
        }

        private void UpdateDataStreamListener()
        {
            _dataSystem.RemoveDataStreamListener(DataStreamListener, null);
            List<DataStream> dataStreamList = new List<DataStream>();
            // The order used here, attitude then location, is the order in which the listener
            // dequeues values from newValues.
            if (AttitudeDataStream != null)
                dataStreamList.Add(AttitudeDataStream);
            if (LocationDataStream != null)
                dataStreamList.Add(LocationDataStream);
            _dataSystem.AddDataStreamListener(DataStreamListener, null, dataStreamList);
        }

        private void DataStreamListener(object listenId, object[] newValues)
        {
            if (_invokableControl.InvokeRequired)
            {
                // Example: calls 1 to 3 from a worker thread are dropped and call 4 is forwarded,
                // so at most a quarter of off-thread updates reach the model.
                _updateCount++;
                if (_updateCount % 4 != 0)
                    return;
                // Re-enters this method on the control's thread, where InvokeRequired is false and
                // the else branch applies the values.
                _invokableControl.BeginInvoke(new Action<object, object[]>(DataStreamListener), listenId, newValues);
            }
            else
            {
                Queue<object> updates = new Queue<object>(newValues);
                if (AttitudeDataStream != null)
                    Attitude = updates.Dequeue() as Attitude;
                if (LocationDataStream != null)
                {
                    Location location = updates.Dequeue() as Location;
                    Location = Location.CreateFromLla(location.Lla.X + LocationLlaAdjustment.X, location.Lla.Y + LocationLlaAdjustment.Y, location.Lla.Z + LocationLlaAdjustment.Z);
                }
            }
        }
    }
}
