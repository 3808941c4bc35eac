/*
 * Connects one data stream to a VectorViewOld. The data system listener stores only the newest
 * non-null value, and a 100 ms timer turns it into display strings for the view's rows. Storing
 * and displaying are kept apart, so the view is redrawn at most ten times a second however fast
 * values arrive. Disposing the view stops the timer and removes the listener.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Data.Export;

namespace TorteDex.SensorExplorer.Views.CreateDataStream
{
    /// <summary>
    /// Shows a data stream's live data in a vector view, ten times a second, until the view closes.
    /// </summary>
    internal class DataStreamVectorViewController
    {
        private readonly DataStream _dataStream;
        private readonly VectorViewOld _vectorView;
        private readonly IDataSystem _dataSystem;
        private readonly Timer _refreshTimer = new Timer { Interval = 100 };
        private object _latestValue;

        public DataStreamVectorViewController(DataStream dataStream, VectorViewOld vectorView)
        {
            _dataStream = dataStream;
            _vectorView = vectorView;
            _dataSystem = SeServiceProvider.GetInstance().RetrieveService<IDataSystem>();

            // The rows are laid out once from the stream's type before any value arrives, so the
            // strings passed to ShowValues line up with these rows.
            _vectorView.SetComponents(ExportColumns.Components(dataStream.Type), dataStream.Units);
            _dataSystem.AddDataStreamListener(DataStreamListener, this, new[] { dataStream });
            _refreshTimer.Tick += RefreshTimerTick;
            _refreshTimer.Start();
            _vectorView.Disposed += VectorViewDisposed;
        }

        private void DataStreamListener(object listenId, object[] newValues)
        {
            // Only element 0 is read because exactly one stream was registered; a null entry keeps
            // the previous value on screen.
            if (newValues[0] != null)
                _latestValue = newValues[0];
        }

        private void RefreshTimerTick(object sender, EventArgs e)
        {
            // The field is copied to a local so the null check and the display use the same
            // reference, even if the listener replaces it in between.
            var value = _latestValue;
            if (value != null)
                _vectorView.ShowValues(ExportColumns.Values(_dataStream.Type, value).Select(ExportColumns.Display).ToArray());
        }

        private void VectorViewDisposed(object sender, EventArgs e)
        {
            _refreshTimer.Dispose();
            _dataSystem.RemoveDataStreamListener(DataStreamListener, this);
        }
    }
}
