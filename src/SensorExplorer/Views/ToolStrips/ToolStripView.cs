/*
 * The main tool strip: connecting sensors, recording, playback and live data, the selected data
 * set, and the selected sensor's own commands. Each button reports its ToolStripCommand through
 * CommandRequested; the buttons are enabled from the data logger's, the playback's and the data
 * system's state whenever it changes (the change may come from another thread). The sensor
 * commands drop-down is filled by the controller each time it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.Views.ToolStrips
{
    /// <summary>
    /// What a tool strip button asks for; the buttons act on nothing themselves, so every action is
    /// carried out by whoever handles CommandRequested.
    /// </summary>
    internal enum ToolStripCommand
    {
        ConnectSensor,
        DisconnectSensor,
        StartRecording,
        StopRecording,
        PlayDataSet,
        StopPlayback,
        LiveData,
        PauseLiveData,
        ResumeLiveData,
        ExportDataSet,
        DeleteDataSet
    }

    internal class ToolStripView
    {
        /// <summary>
        /// One button per command, filled by Button. SyncButtons looks its buttons up here and
        /// never changes Connect, Disconnect, Export or Delete, so those stay enabled.
        /// </summary>
        private readonly Dictionary<ToolStripCommand, ToolStripButton> _buttons = new Dictionary<ToolStripCommand, ToolStripButton>();
        private readonly IDataSystem _dataSystem;
        private readonly IDataLogger _dataLogger;
        private readonly ISimplePlayback _playback;
        private readonly ToolStripDropDownButton _sensorCommands;

        public ToolStripView(IDataSystem dataSystem, IDataLogger dataLogger, ISimplePlayback playback)
        {
            _dataSystem = dataSystem;
            _dataLogger = dataLogger;
            _playback = playback;

            ToolStripControl = new ToolStrip();
            Button("Connect", ToolStripCommand.ConnectSensor, "Connect to a sensor");
            Button("Disconnect", ToolStripCommand.DisconnectSensor, "Disconnect the selected sensor");
            ToolStripControl.Items.Add(new ToolStripSeparator());
            Button("Record", ToolStripCommand.StartRecording, "Start recording the live data");
            Button("Stop Recording", ToolStripCommand.StopRecording, "Stop recording");
            ToolStripControl.Items.Add(new ToolStripSeparator());
            Button("Play", ToolStripCommand.PlayDataSet, "Play back the selected data set");
            Button("Stop", ToolStripCommand.StopPlayback, "Stop the playback");
            Button("Live", ToolStripCommand.LiveData, "Show live data again");
            Button("Pause", ToolStripCommand.PauseLiveData, "Pause the live data");
            Button("Resume", ToolStripCommand.ResumeLiveData, "Resume the live data");
            ToolStripControl.Items.Add(new ToolStripSeparator());
            Button("Export", ToolStripCommand.ExportDataSet, "Export the selected data set");
            Button("Delete", ToolStripCommand.DeleteDataSet, "Delete the selected data set");
            ToolStripControl.Items.Add(new ToolStripSeparator());
            _sensorCommands = new ToolStripDropDownButton("Sensor Commands") { ToolTipText = "Commands of the selected sensor" };
            // Raised just before the list shows, so a listener can call SetSensorCommands for the
            // sensor selected at that moment.
            _sensorCommands.DropDownOpening += (s, e) =>
                                                   {
                                                       if (SensorCommandsOpening != null)
                                                       {
                                                           SensorCommandsOpening(this, EventArgs.Empty);
                                                       }
                                                   };
            // Disabled placeholder shown until the first SetSensorCommands.
            _sensorCommands.DropDownItems.Add("(no sensor)").Enabled = false;
            ToolStripControl.Items.Add(_sensorCommands);

            // All three sources feed one handler that recomputes every managed button, whichever
            // property changed; the SyncButtons call that follows sets the starting state.
            _dataSystem.PropertyChanged += StatePropertyChanged;
            _dataLogger.PropertyChanged += StatePropertyChanged;
            _playback.PropertyChanged += StatePropertyChanged;
            SyncButtons();
        }

        public event EventHandler<SingleValueEventArgs<ToolStripCommand>> CommandRequested;

        public event EventHandler SensorCommandsOpening;

        public ToolStrip ToolStripControl { get; private set; }

        /// <summary>
        /// Lists commands in the sensor commands drop-down; each is called with target as sender.
        /// </summary>
        public void SetSensorCommands(object target, IDictionary<string, EventHandler> commands)
        {
            // Replaces every item on each call, listing commands in the dictionary's enumeration
            // order.
            _sensorCommands.DropDownItems.Clear();
            foreach (var command in commands)
            {
                var handler = command.Value;
                _sensorCommands.DropDownItems.Add(command.Key, null, (s, e) => handler(target, EventArgs.Empty));
            }
            // With no commands, the disabled placeholder comes back.
            if (commands.Count == 0)
            {
                _sensorCommands.DropDownItems.Add("(no sensor)").Enabled = false;
            }
        }

        /// <summary>
        /// Appends at the end of the strip, so the constructor's call order is the left-to-right
        /// order; the click raises CommandRequested with the captured command.
        /// </summary>
        private void Button(string text, ToolStripCommand command, string toolTip)
        {
            var button = new ToolStripButton(text) { ToolTipText = toolTip, DisplayStyle = ToolStripItemDisplayStyle.Text };
            button.Click += (s, e) =>
                                {
                                    if (CommandRequested != null)
                                    {
                                        CommandRequested(this, new SingleValueEventArgs<ToolStripCommand>(command));
                                    }
                                };
            ToolStripControl.Items.Add(button);
            _buttons[command] = button;
        }

        private void StatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change may arrive on a worker thread. BeginInvoke queues SyncButtons on the UI
            // thread without waiting; on the UI thread, it runs at once.
            if (ToolStripControl.InvokeRequired)
            {
                ToolStripControl.BeginInvoke((Action)SyncButtons);
            }
            else
            {
                SyncButtons();
            }
        }

        private void SyncButtons()
        {
            // Example: live, not paused, not recording, nothing playing. Record, Play and Pause
            // are enabled; Stop Recording, Stop, Live and Resume are disabled.
            bool isLive = _dataSystem.DataMode == DataMode.Live;
            bool isRecording = _dataLogger.CurrentMode == DataLoggingMode.Recording;
            bool isPlaying = _playback.State == PlaybackState.Playing;

            _buttons[ToolStripCommand.StartRecording].Enabled = isLive && !isRecording;
            _buttons[ToolStripCommand.StopRecording].Enabled = isRecording;
            // Playback cannot start while recording.
            _buttons[ToolStripCommand.PlayDataSet].Enabled = !isPlaying && !isRecording;
            _buttons[ToolStripCommand.StopPlayback].Enabled = isPlaying;
            // Live is offered only outside live mode with nothing playing; a running playback must
            // be stopped first.
            _buttons[ToolStripCommand.LiveData].Enabled = !isLive && !isPlaying;
            _buttons[ToolStripCommand.PauseLiveData].Enabled = isLive && !_dataSystem.IsLiveDataPaused;
            _buttons[ToolStripCommand.ResumeLiveData].Enabled = isLive && _dataSystem.IsLiveDataPaused;
        }
    }
}
