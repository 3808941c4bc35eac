using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.Views.Playback
{
    /// <summary>
    /// The playback panel: the recording to play, play, pause and stop, and the playback position.
    /// </summary>
    internal class PlaybackView : KryptonPanel
    {
        private const int PositionSteps = 1000;

        private readonly DataSystem _dataSystem;
        private readonly KryptonComboBox _dataSetList = new KryptonComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly KryptonButton _playButton = new KryptonButton { Text = "Play", Width = 60 };
        private readonly KryptonButton _pauseButton = new KryptonButton { Text = "Pause", Width = 60 };
        private readonly KryptonButton _stopButton = new KryptonButton { Text = "Stop", Width = 60 };
        private readonly TrackBar _positionBar = new TrackBar { Dock = DockStyle.Top, Maximum = PositionSteps, TickStyle = TickStyle.None };
        private readonly KryptonLabel _positionLabel = new KryptonLabel { Dock = DockStyle.Top };
        private List<IDataSet> _dataSets = new List<IDataSet>();
        private bool _isShowingState;

        public PlaybackView(DataSystem dataSystem)
        {
            _dataSystem = dataSystem;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.AddRange(new Control[] { _playButton, _pauseButton, _stopButton });

            Controls.Add(_positionLabel);
            Controls.Add(_positionBar);
            Controls.Add(buttons);
            Controls.Add(_dataSetList);
            Controls.Add(new KryptonLabel { Text = "Recording:", Dock = DockStyle.Top });

            _playButton.Click += (s, e) => OnEvent(PlayClicked);
            _pauseButton.Click += (s, e) => OnEvent(PauseClicked);
            _stopButton.Click += (s, e) => OnEvent(StopClicked);
            _dataSetList.SelectedIndexChanged += (s, e) => { if (!_isShowingState) OnEvent(SelectedDataSetChanged); };
            _positionBar.MouseUp += (s, e) => OnEvent(PositionChanged);
            _positionBar.KeyUp += (s, e) => OnEvent(PositionChanged);

            ShowDataSets(new IDataSet[0]);
        }

        public event EventHandler PlayClicked;

        public event EventHandler PauseClicked;

        public event EventHandler StopClicked;

        public event EventHandler SelectedDataSetChanged;

        /// <summary>
        /// Raised when the user moves the position bar.
        /// </summary>
        public event EventHandler PositionChanged;

        public IDataSet SelectedDataSet
        {
            get { return _dataSetList.SelectedIndex < 0 ? null : _dataSets[_dataSetList.SelectedIndex]; }
        }

        /// <summary>
        /// The position the user chose, in percent of the recording.
        /// </summary>
        public double PositionAsPercentage
        {
            get { return _positionBar.Value * 100.0 / PositionSteps; }
        }

        public void ShowDataSets(IEnumerable<IDataSet> dataSets)
        {
            _isShowingState = true;
            _dataSets = new List<IDataSet>(dataSets);
            _dataSetList.Items.Clear();
            foreach (var dataSet in _dataSets)
                _dataSetList.Items.Add(dataSet.Name);
            ShowState(_dataSystem.LoadedPlaybackData, _dataSystem.State);
        }

        public void ShowState(IDataSet loadedData, PlaybackState state)
        {
            _isShowingState = true;
            _dataSetList.SelectedIndex = _dataSets.IndexOf(loadedData);
            _dataSetList.Enabled = state != PlaybackState.Playing;
            _playButton.Enabled = state == PlaybackState.Loaded;
            _pauseButton.Enabled = state == PlaybackState.Playing;
            _stopButton.Enabled = state != PlaybackState.NoData;
            _positionBar.Enabled = state != PlaybackState.NoData;
            _isShowingState = false;
        }

        public void ShowPosition(TimeSpan position, TimeSpan duration)
        {
            var steps = duration.Ticks > 0 ? (int)(PositionSteps * position.Ticks / duration.Ticks) : 0;
            _positionBar.Value = Math.Max(0, Math.Min(PositionSteps, steps));
            _positionLabel.Text = string.Format("{0:hh\\:mm\\:ss} / {1:hh\\:mm\\:ss}", position, duration);
        }

        private void OnEvent(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
