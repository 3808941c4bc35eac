/*
 * Does the jobs the main menu reports. Project jobs go to the program and the project system,
 * recording to the data logger, everything else to the program. Sensor jobs act on the selected
 * sensor (or the sensor of the selected data stream, or else the first connected sensor), data set
 * jobs on the selected data set; before a menu opens, items whose target is missing are disabled.
 * A job the program refuses (NotSupportedException, InvalidOperationException) is shown to the
 * user as an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Projects;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.Menu;

namespace TorteDex.SensorExplorer.Controllers.Menu
{
    /// <summary>
    /// Keeps one handler per MenuCommand in _handlers. Every command the view can raise needs an
    /// entry, because the lookup uses the indexer and a KeyNotFoundException is not caught.
    /// </summary>
    internal class MenuController
    {
        /// <summary>
        /// These commands act on SelectedSensor and are enabled or disabled together. ConnectSensor
        /// and DisconnectAllSensors are not in this list, so the menu check never disables them.
        /// </summary>
        private static readonly MenuCommand[] SensorCommands =
            {
                MenuCommand.DisconnectSensor, MenuCommand.SaveSensorConfiguration, MenuCommand.LoadSensorConfiguration,
                MenuCommand.SensorTerminal, MenuCommand.AttitudeGraph, MenuCommand.AccelerationGraph,
                MenuCommand.AccelerationLinearNedGraph, MenuCommand.MagneticGraph, MenuCommand.AngularRateGraph,
                MenuCommand.UncompensatedAngularRateGraph, MenuCommand.TemperatureGraph, MenuCommand.PressureGraph,
                MenuCommand.PositionGraph, MenuCommand.AttitudeUncertaintyGraph, MenuCommand.VelocityGraph,
                MenuCommand.ThreeDView, MenuCommand.PanoramicView, MenuCommand.SensorOnNewMap, MenuCommand.GpsStatus,
                MenuCommand.GpsStatusRaw, MenuCommand.InsStatus, MenuCommand.GpsCompassEstimatedBaseline,
                MenuCommand.HardSoftIronCalibration, MenuCommand.TwoDHardSoftIronCalibration,
                MenuCommand.ThreeDHardSoftIronCalibration, MenuCommand.ThreeDHardSoftIronCalibrationNew,
                MenuCommand.WriteLastComputedHsiParameters
            };

        /// <summary>
        /// These commands act on SelectedDataSet and are enabled only while a data set is the
        /// primary selection.
        /// </summary>
        private static readonly MenuCommand[] DataSetCommands = { MenuCommand.ViewPathOnEarth, MenuCommand.PlaybackPathOnEarth };

        /// <summary>
        /// The table is filled once in the constructor. Because entries are set through the
        /// indexer, a repeated key would replace the earlier handler.
        /// </summary>
        private readonly Dictionary<MenuCommand, Action> _handlers = new Dictionary<MenuCommand, Action>();
        private readonly MenuView _view;
        private readonly IProjectSystem _projectSystem;
        private readonly IProgram _program;
        private readonly ISensorSystem _sensorSystem;
        private readonly IDataLogger _dataLogger;
        private readonly IElementRepository _elementRepo;

        public MenuController(MenuView menuView, IProjectSystem projectSystem, ISaveOpen saveOpen, IProgram program,
                              ISensorSystem sensorSystem, IDataLogger dataLogger, IGraphicsSystem graphicsSystem,
                              IElementRepository elementRepo)
        {
            _view = menuView;
            _projectSystem = projectSystem;
            _program = program;
            _sensorSystem = sensorSystem;
            _dataLogger = dataLogger;
            _elementRepo = elementRepo;

            _handlers[MenuCommand.NewProject] = () => _program.AttemptNewProject();
            _handlers[MenuCommand.OpenProject] = () => _program.AttemptOpeningProject();
            _handlers[MenuCommand.SaveProject] = () => _projectSystem.AttemptSavingProject();
            _handlers[MenuCommand.SaveProjectAs] = () => _projectSystem.AttemptSavingProjectAs();
            _handlers[MenuCommand.Exit] = () => _program.AttemptExit();

            _handlers[MenuCommand.ConnectSensor] = () => _program.AttemptConnectionToNewSensor();
            // SelectedSensor is read when the command runs, not when the lambda is stored, so each
            // handler acts on the selection at click time.
            _handlers[MenuCommand.DisconnectSensor] = () => _program.DisconnectSensorFromSystem(SelectedSensor);
            _handlers[MenuCommand.DisconnectAllSensors] = () => _sensorSystem.DisconnectAllSensors();
            _handlers[MenuCommand.SaveSensorConfiguration] = () => _program.RequestSaveSensorConfiguration(SelectedSensor);
            _handlers[MenuCommand.LoadSensorConfiguration] = () => _program.RequestWriteSensorConfiguration(SelectedSensor);
            _handlers[MenuCommand.SensorTerminal] = () => _program.DisplayTerminalTool(SelectedSensor);

            _handlers[MenuCommand.NewDynamicGraph] = () => _program.DisplayNewUnassignedDynamicGraph();
            _handlers[MenuCommand.AttitudeGraph] = () => _program.ShowAttitudeGraph(SelectedSensor);
            _handlers[MenuCommand.AccelerationGraph] = () => _program.ShowAccelerationGraph(SelectedSensor);
            _handlers[MenuCommand.AccelerationLinearNedGraph] = () => _program.ShowAccelerationLinearNedGraph(SelectedSensor);
            _handlers[MenuCommand.MagneticGraph] = () => _program.ShowMagneticGraph(SelectedSensor);
            _handlers[MenuCommand.AngularRateGraph] = () => _program.ShowAngularRateGraph(SelectedSensor);
            _handlers[MenuCommand.UncompensatedAngularRateGraph] = () => _program.ShowUncompensatedAngularRateGraph(SelectedSensor);
            _handlers[MenuCommand.TemperatureGraph] = () => _program.ShowTemperatureGraph(SelectedSensor);
            _handlers[MenuCommand.PressureGraph] = () => _program.ShowPressureGraph(SelectedSensor);
            _handlers[MenuCommand.PositionGraph] = () => _program.ShowLocationGraph(SelectedSensor);
            _handlers[MenuCommand.AttitudeUncertaintyGraph] = () => _program.ShowAttitudeUncertaintyGraph(SelectedSensor);
            _handlers[MenuCommand.VelocityGraph] = () => _program.ShowVelocityGraph(SelectedSensor);
            _handlers[MenuCommand.ThreeDView] = () => _program.Show3DView(SelectedSensor);
            _handlers[MenuCommand.PanoramicView] = () => _program.PlaceSensorAsCameraInNewPanoramicView(SelectedSensor);
            _handlers[MenuCommand.SensorOnNewMap] = () => _program.PlaceSensorAsObjectInNewMap(SelectedSensor);
            _handlers[MenuCommand.GpsStatus] = () => _program.ShowGpsStatus(SelectedSensor);
            _handlers[MenuCommand.GpsStatusRaw] = () => _program.ShowGpsStatusRaw(SelectedSensor);
            _handlers[MenuCommand.InsStatus] = () => _program.ShowInsStatus(SelectedSensor);
            _handlers[MenuCommand.GpsCompassEstimatedBaseline] = () => _program.ShowGpsCompassEstimatedBaseline(SelectedSensor);

            // StartNewRecording is not guarded by mode here. Only the enabling in ViewMenuOpening
            // keeps Start from being chosen during a recording.
            _handlers[MenuCommand.StartRecording] = () => _dataLogger.StartNewRecording();
            _handlers[MenuCommand.StopRecording] = () => _dataLogger.StopRecording();
            _handlers[MenuCommand.ViewPathOnEarth] = () => _program.PerformActionViewPathOnEarth(SelectedDataSet);
            _handlers[MenuCommand.PlaybackPathOnEarth] = () => _program.PerformActionPlaybackPathOnEarth(SelectedDataSet);
            _handlers[MenuCommand.CreateDerivedDataStream] = () => _program.CreateNewDerivedDataStream();
            // This handler depends on the item being enabled only while a DataStream is selected
            // (see ViewMenuOpening). With any other selection, the cast would throw
            // InvalidCastException, which ViewCommandRequested does not catch.
            _handlers[MenuCommand.ShowDataStreamLiveData] = () => _program.DisplayDataStreamLiveData((DataStream)_elementRepo.PrimarySelectedElement);
            _handlers[MenuCommand.DeleteAllDataSets] = () => _program.DeleteAllDataSets();

            _handlers[MenuCommand.HardSoftIronCalibration] = () => _program.PerformHardSoftIronCalibration(SelectedSensor);
            _handlers[MenuCommand.TwoDHardSoftIronCalibration] = () => _program.Perform2DHardSoftIronCalibration(SelectedSensor);
            _handlers[MenuCommand.ThreeDHardSoftIronCalibration] = () => _program.Perform3DHardSoftIronCalibration(SelectedSensor);
            _handlers[MenuCommand.ThreeDHardSoftIronCalibrationNew] = () => _program.Perform3DHardSoftIronCalibrationNew(SelectedSensor);
            _handlers[MenuCommand.WriteLastComputedHsiParameters] = () => _program.WriteLastComputedHsiParameters(SelectedSensor);
            // Unlike SensorTerminal, this opens the terminal without a sensor, so it is not in
            // SensorCommands.
            _handlers[MenuCommand.Terminal] = () => _program.DisplayTerminalTool();
            _handlers[MenuCommand.CrcCalculator] = () => _program.DisplayCrcCalculator();
            _handlers[MenuCommand.DualSensorAlignmentTool] = () => _program.DisplayDualSensorAlignmentTool();
            _handlers[MenuCommand.Options] = () => _program.DisplayProgramOptions();

            _handlers[MenuCommand.HelpContents] = () => _program.ShowHelpContents();
            _handlers[MenuCommand.HelpSupplementFiles] = () => _program.BrowseHelpSupplementFiles();
            _handlers[MenuCommand.About] = () => _program.DisplayAboutBox();

            // The events are subscribed only after the handler table is complete, so no request
            // can find it half filled.
            _view.CommandRequested += ViewCommandRequested;
            _view.MenuOpening += ViewMenuOpening;
        }

        /// <summary>
        /// This is recomputed on every read; no selection is cached.
        /// </summary>
        private Sensor SelectedSensor
        {
            get { return SelectSensor(_elementRepo, _sensorSystem); }
        }

        /// <summary>
        /// The selected sensor, the sensor of the selected data stream, or else the first connected one.
        /// </summary>
        internal static Sensor SelectSensor(IElementRepository elementRepo, ISensorSystem sensorSystem)
        {
            // Worked cases: a selected Sensor is returned as it is. A selected DataStream yields
            // its source sensor. Anything else, or a stream with no associated sensor, falls back
            // to the first connected sensor. With no sensors at all, the result is null.
            var selected = elementRepo.PrimarySelectedElement;
            var sensor = selected as Sensor;
            if (sensor == null && selected is DataStream)
            {
                sensor = sensorSystem.GetAssociatedSensorSource((DataStream)selected);
            }
            // OfType skips elements that are not Sensors, and FirstOrDefault gives null when none
            // are left.
            return sensor ?? elementRepo.RetrieveElementList(Model.Common.SensorTypeId).OfType<Sensor>().FirstOrDefault();
        }

        private IDataSet SelectedDataSet
        {
            // The as operator gives null for any selection that is not an IDataSet, including no
            // selection.
            get { return _elementRepo.PrimarySelectedElement as IDataSet; }
        }

        private void ViewCommandRequested(object sender, SingleValueEventArgs<MenuCommand> e)
        {
            try
            {
                // Only NotSupportedException and InvalidOperationException become alerts, each
                // with its own title. Subclasses of InvalidOperationException, such as
                // ObjectDisposedException, are caught too. Any other exception propagates.
                _handlers[e.Item]();
            }
            catch (NotSupportedException ex)
            {
                _program.AlertUser(ex.Message, "Not Supported");
            }
            catch (InvalidOperationException ex)
            {
                _program.AlertUser(ex.Message, "Not Possible Now");
            }
        }

        private void ViewMenuOpening(object sender, EventArgs e)
        {
            // SelectedSensor is evaluated once for the whole group, at each menu opening.
            bool hasSensor = SelectedSensor != null;
            foreach (var command in SensorCommands)
            {
                _view.SetEnabled(command, hasSensor);
            }

            bool hasDataSet = SelectedDataSet != null;
            foreach (var command in DataSetCommands)
            {
                _view.SetEnabled(command, hasDataSet);
            }

            // Start and Stop are never enabled together: exactly one of them is enabled, according
            // to the logger's mode.
            bool isRecording = _dataLogger.CurrentMode == DataLoggingMode.Recording;
            _view.SetEnabled(MenuCommand.StartRecording, !isRecording);
            _view.SetEnabled(MenuCommand.StopRecording, isRecording);
            // This matches the cast in the ShowDataStreamLiveData handler.
            _view.SetEnabled(MenuCommand.ShowDataStreamLiveData, _elementRepo.PrimarySelectedElement is DataStream);
        }
    }
}
