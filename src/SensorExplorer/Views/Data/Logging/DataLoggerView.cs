/*
 * A panel for recording live data. Its buttons raise RecordClicked, StopClicked and PauseClicked
 * and change nothing themselves; whoever handles those events reports back through ShowRecording,
 * ShowProgress and ShowLiveDataPaused. The list of recorded data streams is rebuilt from the data
 * system's DataStreams each time that collection changes.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.Views.Data.Logging
{
    /// <summary>
    /// The data logger panel: record, stop and pause live data, the state of the current recording
    /// and the data streams a recording takes (those of the connected sensors).
    /// </summary>
    internal class DataLoggerView : KryptonPanel
    {
        private readonly DataSystem _dataSystem;
        private readonly KryptonButton _recordButton = new KryptonButton { Text = "Record", Width = 70 };
        private readonly KryptonButton _stopButton = new KryptonButton { Text = "Stop", Width = 70 };
        private readonly KryptonButton _pauseButton = new KryptonButton { Text = "Pause Live Data", Width = 120 };
        private readonly KryptonLabel _statusLabel = new KryptonLabel { Dock = DockStyle.Top, LabelStyle = LabelStyle.BoldControl };
        private readonly KryptonLabel _progressLabel = new KryptonLabel { Dock = DockStyle.Top };
        private readonly ListBox _dataStreamList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public DataLoggerView(DataSystem dataSystem)
        {
            _dataSystem = dataSystem;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.AddRange(new Control[] { _recordButton, _stopButton, _pauseButton });

            // Docked controls are laid out from the last added to the first. The buttons therefore
            // sit at the top, followed by the status, the progress and the caption, and the Fill
            // list, added first, takes the space that is left.
            Controls.Add(_dataStreamList);
            Controls.Add(new KryptonLabel { Text = "Data streams recorded:", Dock = DockStyle.Top });
            Controls.Add(_progressLabel);
            Controls.Add(_statusLabel);
            Controls.Add(buttons);

            // The lambda reads the event field on each click, so handlers attached after
            // construction are still called.
            _recordButton.Click += (s, e) => OnEvent(RecordClicked);
            _stopButton.Click += (s, e) => OnEvent(StopClicked);
            _pauseButton.Click += (s, e) => OnEvent(PauseClicked);

            _dataSystem.DataStreams.CollectionChanged += DataStreamsCollectionChanged;
            // Starts in the stopped state: Record enabled, Stop disabled, "Not recording" and an
            // empty progress line.
            ShowRecording(false, null);
            ShowDataStreams();
        }

        public event EventHandler RecordClicked;

        public event EventHandler StopClicked;

        public event EventHandler PauseClicked;

        public void ShowRecording(bool isRecording, string recordingName)
        {
            _recordButton.Enabled = !isRecording;
            _stopButton.Enabled = isRecording;
            _statusLabel.Text = isRecording ? "Recording '" + recordingName + "'" : "Not recording";
            if (!isRecording)
                _progressLabel.Text = "";
        }

        public void ShowProgress(TimeSpan elapsed, int bytesCollected)
        {
            // The colons are escaped because a custom TimeSpan format does not take them as
            // literals. For example, 1 h 2 min 3 s and 1,536,000 bytes give "01:02:03, 1,500 kB"
            // in an English culture.
            _progressLabel.Text = string.Format("{0:hh\\:mm\\:ss}, {1:N0} kB", elapsed, bytesCollected / 1024.0);
        }

        public void ShowLiveDataPaused(bool isPaused)
        {
            _pauseButton.Text = isPaused ? "Resume Live Data" : "Pause Live Data";
        }

        private void DataStreamsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // CollectionChanged may arrive on another thread. BeginInvoke queues the rebuild on
            // the UI thread without blocking the thread that raised the event.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(ShowDataStreams));
            else
                ShowDataStreams();
        }

        private void ShowDataStreams()
        {
            _dataStreamList.Items.Clear();
            // Only streams whose Source is a Sensor are listed, each shown as "sensor name -
            // stream name".
            foreach (var dataStream in _dataSystem.DataStreams.Where(ds => ds.Source is Sensor))
                _dataStreamList.Items.Add(((Sensor)dataStream.Source).Name + " - " + dataStream.Name);
        }

        private void OnEvent(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
