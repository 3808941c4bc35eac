/*
 * Connects the playback panel to an ISimplePlayback and keeps the two in step. The element
 * repository, taken from the service provider, supplies the list of data sets, and the list is
 * shown again whenever data sets change. Playback property changes resync the shown state and
 * switch a 200 ms timer that moves the position display while playing. Events that can come from
 * other threads go through RunOnView, so the view is touched only on its own thread.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Views.Playback;

namespace TorteDex.SensorExplorer.Controllers.Playback
{
    /// <summary>
    /// Plays recordings back from the playback panel: loads the recording the user picks, plays,
    /// pauses, stops (back to the start) and moves to the position the user sets.
    /// </summary>
    internal class PlaybackController
    {
        private readonly PlaybackView _view;
        private readonly ISimplePlayback _playback;
        private readonly IElementRepository _elementRepo;
        /// <summary>
        /// This is a Windows Forms timer, ticking every 200 ms on the UI thread, and it is enabled
        /// only during play.
        /// </summary>
        private readonly Timer _positionTimer = new Timer { Interval = 200 };

        public PlaybackController(PlaybackView view, ISimplePlayback playback)
        {
            _view = view;
            _playback = playback;
            // The repository comes from the global service provider, so it must be registered
            // before this controller is built.
            _elementRepo = SeServiceProvider.GetInstance().RetrieveService<IElementRepository>();

            _view.SelectedDataSetChanged += ViewSelectedDataSetChanged;
            _view.PlayClicked += (s, e) => { if (_playback.State == PlaybackState.Loaded) _playback.Play(); };
            // Pause calls Stop alone. ViewStopClicked adds the rewind to position 0.
            _view.PauseClicked += (s, e) => { if (_playback.State == PlaybackState.Playing) _playback.Stop(); };
            _view.StopClicked += ViewStopClicked;
            _view.PositionChanged += ViewPositionChanged;
            _playback.PropertyChanged += PlaybackPropertyChanged;
            _elementRepo.RegisterElementListChangedListener(Model.Common.DataSetTypeId, DataSetsChanged);
            _positionTimer.Tick += (s, e) => ShowPosition();

            ShowDataSets();
            SyncView();
        }

        private void ViewSelectedDataSetChanged(object sender, EventArgs e)
        {
            var dataSet = _view.SelectedDataSet;
            // A selection made while playing is ignored; the loaded recording is kept.
            if (dataSet != null && _playback.State != PlaybackState.Playing)
                _playback.LoadPlaybackData(dataSet);
        }

        private void ViewStopClicked(object sender, EventArgs e)
        {
            if (_playback.State == PlaybackState.Playing)
                _playback.Stop();
            // The rewind is requested only when data is loaded. Position 0 goes through the same
            // call that takes PositionAsPercentage.
            if (_playback.LoadedPlaybackData != null)
                _playback.RequestChangePlaybackPosition(0);
            // The position is refreshed at once, because the timer is off whenever playback is not
            // playing.
            ShowPosition();
        }

        private void ViewPositionChanged(object sender, EventArgs e)
        {
            if (_playback.LoadedPlaybackData != null)
                _playback.RequestChangePlaybackPosition(_view.PositionAsPercentage);
            ShowPosition();
        }

        private void PlaybackPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunOnView(SyncView);
        }

        private void DataSetsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RunOnView(ShowDataSets);
        }

        private void ShowDataSets()
        {
            _view.ShowDataSets(_elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<IDataSet>());
        }

        private void SyncView()
        {
            _view.ShowState(_playback.LoadedPlaybackData, _playback.State);
            // The timer follows the state on every sync, so it stops as soon as playback leaves
            // Playing.
            _positionTimer.Enabled = _playback.State == PlaybackState.Playing;
            ShowPosition();
        }

        private void ShowPosition()
        {
            var data = _playback.LoadedPlaybackData;
            if (data == null)
                _view.ShowPosition(TimeSpan.Zero, TimeSpan.Zero);
            else
                _view.ShowPosition(_playback.CurrentPlaybackPosition - data.StartTime, data.Duration);
        }

        private void RunOnView(MethodInvoker action)
        {
            // BeginInvoke posts the action and returns without waiting for the UI thread.
            if (_view.InvokeRequired)
                _view.BeginInvoke(action);
            else
                action();
        }
    }
}
