/*
 * Connects the logger panel's buttons to the data logger and the data system, and mirrors their
 * state back onto the panel. Property changes from either model go to SyncView, which is posted to
 * the view's thread when the event comes from another thread. SyncView also switches a half-second
 * timer on and off; while a recording runs, the timer refreshes the elapsed time and byte count.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Views.Data.Logging;

namespace TorteDex.SensorExplorer.Controllers.DataLogger
{
    /// <summary>
    /// Starts and stops recordings and pauses live data from the data logger panel, and keeps the
    /// panel showing the recording's state, length and size.
    /// </summary>
    internal class DataLoggerController
    {
        private readonly DataLoggerView _view;
        private readonly IDataLogger _dataLogger;
        private readonly IProgram _program;
        private readonly IDataSystem _dataSystem;
        /// <summary>
        /// This is a Windows Forms timer, so its ticks run on the UI thread, every 500 ms.
        /// </summary>
        private readonly Timer _progressTimer = new Timer { Interval = 500 };

        public DataLoggerController(DataLoggerView view, IDataLogger dataLogger, IProgram program, IDataSystem dataSystem)
        {
            _view = view;
            _dataLogger = dataLogger;
            _program = program;
            _dataSystem = dataSystem;

            _view.RecordClicked += ViewRecordClicked;
            _view.StopClicked += ViewStopClicked;
            _view.PauseClicked += ViewPauseClicked;
            _dataLogger.PropertyChanged += ModelPropertyChanged;
            _dataSystem.PropertyChanged += ModelPropertyChanged;
            _progressTimer.Tick += (s, e) => ShowProgress();

            // The first sync makes the panel match the current state before any event arrives.
            SyncView();
        }

        private void ViewRecordClicked(object sender, EventArgs e)
        {
            // Recording is refused while playback is active, and the user is told how to get back
            // to live data.
            if (_dataSystem.DataMode == DataMode.Playback)
            {
                _program.AlertUser("Data cannot be recorded while a recording plays back. Connect to a sensor to return to live data.", "Recording Not Possible");
                return;
            }

            // The guard keeps a second click from starting a new recording while one is running.
            if (_dataLogger.CurrentMode != DataLoggingMode.Recording)
                _dataLogger.StartNewRecording();
        }

        private void ViewStopClicked(object sender, EventArgs e)
        {
            if (_dataLogger.CurrentMode == DataLoggingMode.Recording)
                _dataLogger.StopRecording();
        }

        private void ViewPauseClicked(object sender, EventArgs e)
        {
            if (_dataSystem.IsLiveDataPaused)
                _dataSystem.ResumeLiveData();
            else
                _dataSystem.PauseLiveData();
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke posts SyncView and returns without waiting, so the model's thread is
            // never blocked on the UI.
            if (_view.InvokeRequired)
                _view.BeginInvoke(new MethodInvoker(SyncView));
            else
                SyncView();
        }

        private void SyncView()
        {
            // This counts as recording only when the mode says so and a session exists, so Name is
            // never read from a null session.
            var recording = _dataLogger.CurrentMode == DataLoggingMode.Recording && _dataLogger.CurrentRecordingSession != null;
            _view.ShowRecording(recording, recording ? _dataLogger.CurrentRecordingSession.Name : null);
            _view.ShowLiveDataPaused(_dataSystem.IsLiveDataPaused);

            // The timer runs only while recording. Calling ShowProgress at once fills the panel
            // without waiting 500 ms for the first tick.
            _progressTimer.Enabled = recording;
            if (recording)
                ShowProgress();
        }

        private void ShowProgress()
        {
            // Elapsed time is now minus the recording's start time. For example, a start 90 s ago
            // shows 00:01:30.
            _view.ShowProgress(DateTimePrecise.Now - _dataLogger.CurrentRecordingStartTime, _dataLogger.CurrentRecordingNumberOfBytesCollected);
        }
    }
}
