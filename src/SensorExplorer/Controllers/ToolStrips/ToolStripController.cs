/*
 * Does the jobs of the main tool strip. Connecting goes through the sensor system (and switches
 * to live data, as the program does); recording through the data logger; playback plays the
 * selected data set, or the loaded one when no data set is selected; export and delete act on the
 * selected data set. The sensor commands drop-down lists the selected sensor's common commands
 * from its device package. A refused job is reported on the status line.
 */
using System;
using System.Collections.Generic;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.ToolStrips;

namespace TorteDex.SensorExplorer.Controllers.ToolStrips
{
    /// <summary>
    /// Turns tool strip commands into calls on the systems. Each command is looked up in _handlers,
    /// and opening the sensor commands drop-down fills it from the selected sensor.
    /// </summary>
    internal class ToolStripController
    {
        /// <summary>
        /// Filled once in the constructor, with one action per command. A command with no entry
        /// makes the lookup in ViewCommandRequested throw KeyNotFoundException, which is not caught
        /// there.
        /// </summary>
        private readonly Dictionary<ToolStripCommand, Action> _handlers = new Dictionary<ToolStripCommand, Action>();
        private readonly ToolStripView _view;
        private readonly ISensorSystem _sensorSystem;
        private readonly ISimplePlayback _playback;
        private readonly IDataSystem _dataSystem;
        private readonly IDataLogger _dataLogger;
        private readonly IElementRepository _elementRepo;
        private readonly IStatusBarNotify _statusBarNotify;

        public ToolStripController(ToolStripView view, ISensorSystem sensorSystem, ISimplePlayback playback, IDataSystem dataSystem,
                                   IDataLogger dataLogger, IHacks hacks, IElementRepository elementRepo, IStatusBarNotify statusBarNotify)
        {
            _view = view;
            _sensorSystem = sensorSystem;
            _playback = playback;
            _dataSystem = dataSystem;
            _dataLogger = dataLogger;
            _elementRepo = elementRepo;
            _statusBarNotify = statusBarNotify;

            // Connect, disconnect and play need a selection or the status line, so they are
            // methods. The other commands forward straight to a single system call.
            _handlers[ToolStripCommand.ConnectSensor] = ConnectSensor;
            _handlers[ToolStripCommand.DisconnectSensor] = DisconnectSensor;
            _handlers[ToolStripCommand.StartRecording] = () => _dataLogger.StartNewRecording();
            _handlers[ToolStripCommand.StopRecording] = () => _dataLogger.StopRecording();
            _handlers[ToolStripCommand.PlayDataSet] = PlayDataSet;
            _handlers[ToolStripCommand.StopPlayback] = () => _playback.Stop();
            _handlers[ToolStripCommand.LiveData] = () => _dataSystem.ChangeDataMode(DataMode.Live);
            _handlers[ToolStripCommand.PauseLiveData] = () => _dataSystem.PauseLiveData();
            _handlers[ToolStripCommand.ResumeLiveData] = () => _dataSystem.ResumeLiveData();
            _handlers[ToolStripCommand.ExportDataSet] = () => WithSelectedDataSet(_dataSystem.ExportDataRecording);
            _handlers[ToolStripCommand.DeleteDataSet] = () => WithSelectedDataSet(_dataSystem.RemoveDataSet);

            // Subscribed last, so every handler is in place before the view can raise a command.
            _view.CommandRequested += ViewCommandRequested;
            _view.SensorCommandsOpening += ViewSensorCommandsOpening;
        }

        private Sensor SelectedSensor
        {
            // Read through the menu controller's SelectSensor each time the property is used;
            // nothing is cached here.
            get { return Menu.MenuController.SelectSensor(_elementRepo, _sensorSystem); }
        }

        private void ViewCommandRequested(object sender, SingleValueEventArgs<ToolStripCommand> e)
        {
            try
            {
                // Any InvalidOperationException thrown inside the chosen action becomes one status
                // message. Other exception types pass on.
                _handlers[e.Item]();
            }
            catch (InvalidOperationException)
            {
                _statusBarNotify.UpdateStatusBar("That is not possible now");
            }
        }

        private void ViewSensorCommandsOpening(object sender, EventArgs e)
        {
            var sensor = SelectedSensor;
            // With no sensor selected the view still gets SetSensorCommands, with an empty list
            // rather than null.
            var commands = sensor == null ? new Dictionary<string, EventHandler>() : _sensorSystem.GetCommonCommandsForDevice(sensor);
            _view.SetSensorCommands(sensor, commands);
        }

        private void ConnectSensor()
        {
            // The connect attempt reports through the status line callback it is given, and
            // returns null when no sensor was connected.
            var sensor = _sensorSystem.AttemptConnectingToNewSensor(_statusBarNotify.UpdateStatusBar);
            // Only a sensor that actually connected switches to live data, and ChangeDataMode is
            // skipped when already live.
            if (sensor != null && _dataSystem.DataMode != DataMode.Live)
            {
                _dataSystem.ChangeDataMode(DataMode.Live);
            }
        }

        private void DisconnectSensor()
        {
            var sensor = SelectedSensor;
            if (sensor == null)
            {
                _statusBarNotify.UpdateStatusBar("No sensor is connected");
                return;
            }

            _sensorSystem.DisconnectSensorFromSystem(sensor);
            // The name is read from the sensor object after it was taken out of the system.
            _statusBarNotify.UpdateStatusBar(string.Format("{0} disconnected", sensor.Name));
        }

        private void PlayDataSet()
        {
            // A selected element that is not a data set counts as no selection, and the loaded
            // data set stays in place.
            var dataSet = _elementRepo.PrimarySelectedElement as IDataSet;
            // Loads only a data set that differs from the loaded one, so pressing play again does
            // not reload it.
            if (dataSet != null && dataSet != _playback.LoadedPlaybackData)
            {
                _playback.LoadPlaybackData(dataSet);
            }

            // Checked after loading. With nothing selected and nothing loaded before, the state is
            // still NoData, so the user is asked to select instead of Play being called.
            if (_playback.State == PlaybackState.NoData)
            {
                _statusBarNotify.UpdateStatusBar("Select a data set to play");
                return;
            }

            _playback.Play();
        }

        private void WithSelectedDataSet(Action<IDataSet> action)
        {
            // The same rule as play: anything but a data set gives the message, and the action is
            // not called.
            var dataSet = _elementRepo.PrimarySelectedElement as IDataSet;
            if (dataSet == null)
            {
                _statusBarNotify.UpdateStatusBar("Select a data set first");
                return;
            }

            action(dataSet);
        }
    }
}
