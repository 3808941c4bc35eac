/*
 * Turns menu and UI requests into calls on the program's subsystems: it opens graphs, 3D,
 * panoramic and map views, terminal and calibration tools, and dialogs. The constructor only
 * stores the configuration and subscribes to operating-system events, and Initialize must then
 * pull every subsystem from the service provider before any other member is used. Saving or
 * loading a sensor configuration hands the serial port to an external command-line tool, pumping
 * the message loop until the tool exits and then until its log window is closed. The exit,
 * open-project and new-project commands disconnect all sensors before changing program state, and
 * a session end or system suspend leads to exit or to stopping a recording.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Microsoft.Win32;
using TorteDex.Communication;
using TorteDex.Devices;
using TorteDex.Gis;
using TorteDex.Gis.GoogleEarth;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Algorithms;
using TorteDex.SensorExplorer.BuiltInFunctions;
using TorteDex.SensorExplorer.Configuration;
using TorteDex.SensorExplorer.Controllers;
using TorteDex.SensorExplorer.Controllers.ProgramSystem;
using TorteDex.SensorExplorer.Controllers.Sensors;
using TorteDex.SensorExplorer.Controllers.Terminal;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.DeviceConnect;
using TorteDex.SensorExplorer.ErrorSystem;
using TorteDex.SensorExplorer.GoogleEarth;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Mapping;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Projects;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Tools.Terminal;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.Views;
using TorteDex.SensorExplorer.Views.AskToSaveProjectView;
using TorteDex.SensorExplorer.Views.CreateDataStream;
using TorteDex.SensorExplorer.Views.Data.Raw;
using TorteDex.SensorExplorer.Views.ProgramOptions;
using TorteDex.SensorExplorer.Views.Terminal;
using TorteDex.SensorExplorer.Windows;
using HelpNavigator = System.Windows.Forms.HelpNavigator;

namespace TorteDex.SensorExplorer.ProgramSystem
{
    /// <summary>
    /// Implements several role interfaces on one object, so the same instance serves as the program
    /// system, options provider, naming service and status bar target; its collaborator fields stay
    /// null until Initialize runs.
    /// </summary>
    class Program : IProgram, INotifyPropertyChanged, ISystemModule, IProgramOptionsProvider, INamingSystem, IStatusBarNotify
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Created with the instance but not read by any member of this class.
        /// </summary>
        readonly DeviceNamer _deviceNamer = new DeviceNamer();
        /// <summary>
        /// Backing field for IsExtraFeaturesEnabled, set from the custom configuration during
        /// Initialize and by the About box handlers.
        /// </summary>
        bool _isExtraFeaturesEnabled;

        /// <summary>
        /// Shared by both sensor configuration methods: each resets it to false, and the log
        /// window's Closed handler sets it to true, ending that method's message-pumping wait loop.
        /// </summary>
        bool _sensorConfigWindowClosed = false;
        /// <summary>
        /// Set once AttemptExit has gone past the save check, so a later call, for example from the
        /// session-ended handler during shutdown, returns true without repeating the shutdown
        /// steps.
        /// </summary>
        bool _isAlreadyExiting;

        ISensorSystem _sensorSystem;
        IWindowingSystem _windowingSystem;
        IDataLogger _dataLogger;
        IProjectSystem _projectSystem;
        ISaveOpen _saveOpen;
        IGraphingSystem _graphingSystem;
        /// <summary>
        /// Persistent settings store; the HSI parameter property and the extra-features handlers
        /// write to it and save it immediately.
        /// </summary>
        readonly CustomConfiguration _customConfig;
        /// <summary>
        /// Created by GetProgramOptions and used by UpdateProgramOptions, so GetProgramOptions must
        /// have run first.
        /// </summary>
        GeneralProgramOptionsController _gpoController;
        IDataSystem _dataSystem;
        IHacks _hacks;
        IMapSystem _mapSystem;
        ISimplePlayback _playback;
        IElementRepository _elementRepo;
        IGraphicsSystem _graphicsSystem;
        ICustomTerminalCommands _customTerminalCommands;

        /// <summary>
        /// SystemEvents events are static, so these subscriptions keep this instance reachable
        /// until AttemptExit removes them.
        /// </summary>
        public Program(CustomConfiguration customConfiguration)
        {
            _customConfig = customConfiguration;

            SystemEvents.SessionEnded += SystemEventsSessionEnded;
            SystemEvents.PowerModeChanged += SystemEventsOnPowerModeChanged;
        }

        #region IProgram Members

        /// <summary>
        /// Must run before any other member, since every subsystem field is filled here; a service
        /// the provider cannot supply is left as whatever RetrieveService returns for it.
        /// </summary>
        public void Initialize(ISeServiceProvider serviceBank)
        {
            _sensorSystem = serviceBank.RetrieveService<ISensorSystem>();
            _windowingSystem = serviceBank.RetrieveService<IWindowingSystem>();
            _dataLogger = serviceBank.RetrieveService<IDataLogger>();
            _projectSystem = serviceBank.RetrieveService<IProjectSystem>();
            _saveOpen = serviceBank.RetrieveService<ISaveOpen>();
            _graphingSystem = serviceBank.RetrieveService<IGraphingSystem>();
            _dataSystem = serviceBank.RetrieveService<IDataSystem>();
            _hacks = serviceBank.RetrieveService<IHacks>();
            _mapSystem = serviceBank.RetrieveService<IMapSystem>();
            _playback = serviceBank.RetrieveService<ISimplePlayback>();
            _graphicsSystem = serviceBank.RetrieveService<IGraphicsSystem>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
            _customTerminalCommands = serviceBank.RetrieveService<ICustomTerminalCommands>();

            // Assigning through the property rather than the field also raises PropertyChanged, so
            // listeners already attached learn the configured value.
            IsExtraFeaturesEnabled = _customConfig.IsExtraFeaturesEnabled;
        }

        /// <summary>
        /// The operating-system session is ending, so the normal exit path runs, including
        /// disconnecting sensors and the data system's exit handling.
        /// </summary>
        void SystemEventsSessionEnded(object sender, SessionEndedEventArgs e)
        {
            AttemptExit();
        }

        /// <summary>
        /// Only a suspend while the logger is actively recording stops the recording; resume
        /// events, other modes and suspends while idle are ignored.
        /// </summary>
        void SystemEventsOnPowerModeChanged(object sender, PowerModeChangedEventArgs powerModeChangedEventArgs)
        {
            if(powerModeChangedEventArgs.Mode == PowerModes.Suspend && _dataLogger.CurrentMode == DataLoggingMode.Recording)
            {
                _dataLogger.StopRecording();
            }
        }

        public void Run() { }

        public void Stop() { }

        public void Deinitialize() { }

        /// <summary>
        /// Returns an object in an array with references to any interfaces, other than this one,
        /// that can be used as auxiliary interfaces for this program system.
        /// </summary>
        /// <returns></returns>
        public object[] GetAuxiliaryInterfaces()
        {
            return new Program[] {this};
        }

        /// <summary>
        /// Used as the status callback passed to the sensor system when connecting, and for the
        /// disconnect message.
        /// </summary>
        public void UpdateStatusBar(string message)
        {
            _windowingSystem.StatusLine = message;
        }

        /// <summary>
        /// Maps the progress bar flag directly onto the windowing system's status bar display flag
        /// in both directions.
        /// </summary>
        public bool DisplayProgressBar
        {
            get { return _windowingSystem.DisplayStatusBar; }
            set { _windowingSystem.DisplayStatusBar = value; }
        }

        public void SetProgressBarValue(double value)
        {
            _windowingSystem.SetProgressBarValue(value);
        }

        public IEnumerable<IProgramOptionsProvider> ProgramOptions { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsExtraFeaturesEnabled
        {
            get { return _isExtraFeaturesEnabled;  }
            set
            {
                _isExtraFeaturesEnabled = value;
                OnPropertyChanged("IsExtraFeaturesEnabled");
            }
        }
            #endregion

        /// <summary>
        /// Stored in the custom configuration; each assignment saves the configuration file at
        /// once, so the last calibration result survives a restart.
        /// </summary>
        public double[] LastComputedHsiCalibrationParameters
        {
            get
            {
                return _customConfig.LastComputedHsiParameters;
            }
            set
            {
                _customConfig.LastComputedHsiParameters = value;
                _customConfig.SaveConfiguration();
            }
        }

        /// <summary>
        /// Backed by application settings and saved on each assignment.
        /// </summary>
        public bool DisplaySensorConnectOnProgramStartup
        {
            get
            {
                return Settings.Default.DisplaySensorConnectOnStartup;
            }
            set
            {
                Settings.Default.DisplaySensorConnectOnStartup = value;
                Settings.Default.Save();
            }
        }

        #region IProgram Members

        /// <summary>
        /// Dims the other windows only for the duration of the modal dialog and restores them
        /// before returning the dialog's result.
        /// </summary>
        public DialogResult DisplayDialog(Form form)
        {
            _windowingSystem.DimWindows();
            DialogResult result = form.ShowDialog();
            _windowingSystem.UnDimWindows();
            return result;
        }

        public void PurgeData()
        {
            _graphingSystem.PurgeData();
        }

        /// <summary>
        /// Offers three built-in functions; the view is modeless and topmost, and the new data
        /// stream is created only in CreateDsViewClosed after the user confirms.
        /// </summary>
        public void CreateNewDerivedDataStream()
        {
            var functions = new List<IBuiltInFunction>
                                {
                                    new AddBuiltInFunction(),
                                    new SubtractBuiltInFunction(),
                                    new VectorMagnitudeBuiltInFunction()
                                };

            var createDsView = new CreateDataStreamView(functions, _hacks);
            createDsView.Closed += CreateDsViewClosed;
            createDsView.TopMost = true;
            createDsView.Show();
        }

        /// <summary>
        /// The controller binds the data stream to the view when constructed, so no reference to it
        /// is kept here.
        /// </summary>
        public void DisplayDataStreamLiveData(DataStream dataStream)
        {
            VectorViewOld vectorView = new VectorViewOld();
#pragma warning disable 168
            var vectorViewController = new DataStreamVectorViewController(dataStream, vectorView);
#pragma warning restore 168
            var dso = _hacks.GetDeviceObjectForSourceId(dataStream.SourceId) as Sensor;
            // When the stream's source resolves to a Sensor the window title gets its name, e.g.
            // stream "Attitude" from sensor "Unit A" gives "Attitude - Unit A"; otherwise the
            // stream name alone is used.
            string windowName = (dso == null) ? dataStream.Name : (dataStream.Name + " - " + dso.Name);

            _windowingSystem.DisplayNewWindow(vectorView, windowName);
        }

        /// <summary>
        /// Appends letters from 'A' upward until the name is free: with existing names "Graph A"
        /// and "Graph B" and class "Graph", it tries "Graph A" and "Graph B", then returns "Graph
        /// C". Past 'Z' the char increment continues into the following characters.
        /// </summary>
        public string NextDefaultItemName(IEnumerable<string> currentNamesList, string itemClass)
        {
            var names = new List<string>(currentNamesList);
            var index = 'A';

            string desiredName;
            do
            {
                desiredName = itemClass + " " + index;
                index++;
            } while (names.Contains(desiredName));
            return desiredName;
        }

        /// <summary>
        /// Builds a path from every record's position and loads it into a new map behind a progress
        /// bar that cannot be cancelled, then points the camera at the path.
        /// </summary>
        public void PerformActionViewPathOnEarth(IDataSet dataSet)
        {
            IMap map = _mapSystem.CreateNewMapAndWaitForLoad();

            SeProgressBar progBar = new SeProgressBar();
            progBar.AllowCancel = false;
            progBar.ProgressMessage = "Loading Path into Google Earth";

            var path = new GeLargePath();
            var camera = new GeCamera();
            var positions = new DataSetPositions(dataSet);

            // The path is added to the map before loading starts, so points loaded by the
            // operation updater go into a path the map already holds.
            map.AddPath(path);
            // Passes the total record count so progress can be reported against it; positions are
            // enumerated lazily from the data set during the load.
            progBar.StartOperationUpdater(
                o => path.LoadIntoGoogleEarth(positions, (int) dataSet.RecordCount, 1000),
                new object[] {dataSet, path, map, progBar},
                path);

            map.MainCamera = camera;
            camera.LookAtPath(path);
        }

        /// <summary>
        /// Lazily exposes the position of each record in a data set as a sequence of vectors,
        /// re-reading the data set each time it is enumerated.
        /// </summary>
        private class DataSetPositions : IEnumerable<Vector3>
        {
            private readonly IDataSet _dataSet;
            public DataSetPositions(IDataSet dataSet)
            {
                _dataSet = dataSet;
            }

            public IEnumerator<Vector3> GetEnumerator()
            {
                var dataStreams = new List<DataStream>(_dataSet.DataStreams);
                // Single throws unless exactly one stream is named "Position"; the stream's index
                // in DataStreams is also its slot in each record's object array.
                int locationIndex = dataStreams.IndexOf(dataStreams.Where(x => x.Name == "Position").Single());
                var dsEnumerator = ((IEnumerable<DataRecord>)_dataSet).GetEnumerator();
                while(dsEnumerator.MoveNext())
                {
                    // Records whose position slot does not hold a Location are skipped rather than
                    // yielding a placeholder, so the sequence can be shorter than RecordCount.
                    Location loc = (dsEnumerator.Current.Data as object[])[locationIndex] as Location;
                    if(loc != null) yield return loc.Lla;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Plays a recorded data set back as a moving model on a new map, driven by the set's
        /// "Attitude" and "Position" streams; Single throws unless each name occurs exactly once.
        /// </summary>
        public void PerformActionPlaybackPathOnEarth(IDataSet dataSet)
        {
            IMap map = _mapSystem.CreateNewMapAndWaitForLoad();

            var dataStreams = new List<DataStream>(dataSet.DataStreams);

            var attitude = dataSet.DataStreams.Where(x => x.Name == "Attitude").Single();
            var location = dataSet.DataStreams.Where(x => x.Name == "Position").Single();

            int locationIndex = dataStreams.IndexOf(location);
            // A control is created with CreateControl and handed to the model constructor.
            Control nullControl = new Control();
            nullControl.CreateControl();

            // Only the first record is read, to give the model its starting position; the first
            // record's position slot must hold a Location, or the property access below throws.
            var firstLocation = ((IEnumerable<DataRecord>)dataSet).GetEnumerator();
            firstLocation.MoveNext();

            var loc = (firstLocation.Current.Data as object[])[locationIndex] as Location;
            // Raises the starting point's Z component by 10 before it is assigned to the model.
            loc.Lla.Z += 10;
            GeNavObject model = new GeNavObject(_dataSystem, "http://www.sensormaker.example/Downloads/SensorExplorer/temp/plane.kmz", nullControl);

            model.Location = loc;
            model.Attitude = Attitude.NoRotation;

            model.AttitudeDataStream = attitude;
            model.LocationDataStream = location;

            var camera = new GeCamera();
            camera.LookAtModel(model);

            map.AddModel(model);
            map.MainCamera = camera;
            camera.StartFollowingModel(model, null);

            // Any running playback is stopped before the new data set is loaded and playback
            // restarted from it.
            if (_playback.State == PlaybackState.Playing)
            {
                _playback.Stop();
            }

            _playback.LoadPlaybackData(dataSet);
            _playback.Play();
        }

        /// <summary>
        /// Combines the path view and the model playback in one map: the full path is loaded first
        /// behind a progress bar, then a model using a different model file is placed at the first
        /// position and followed by the camera while the data set plays.
        /// </summary>
        public void PerformActionPlaybackPathForSamsung(IDataSet dataSet)
        {
            IMap map = _mapSystem.CreateNewMapAndWaitForLoad();

            #region Load Path

            SeProgressBar progBar = new SeProgressBar();
            progBar.AllowCancel = false;
            progBar.ProgressMessage = "Loading Path into Google Earth";

            var path = new GeLargePath();

            var camera = new GeCamera();
            var positions = new DataSetPositions(dataSet);

            map.AddPath(path);
            progBar.StartOperationUpdater(
                o => path.LoadIntoGoogleEarth(positions, (int) dataSet.RecordCount, 1000),
                new object[] {dataSet, path, map, progBar},
                path);

            map.MainCamera = camera;
            camera.LookAtPath(path);
            #endregion

            var dataStreams = new List<DataStream>(dataSet.DataStreams);

            var attitude = dataSet.DataStreams.Where(x => x.Name == "Attitude").Single();
            var location = dataSet.DataStreams.Where(x => x.Name == "Position").Single();

            int locationIndex = dataStreams.IndexOf(location);
            Control nullControl = new Control();
            nullControl.CreateControl();

            var firstLocation = ((IEnumerable<DataRecord>)dataSet).GetEnumerator();
            firstLocation.MoveNext();

            var loc = (firstLocation.Current.Data as object[])[locationIndex] as Location;
            loc.Lla.Z += 10;
            GeNavObject model = new GeNavObject(_dataSystem, "http://www.sensormaker.example/Downloads/SensorExplorer/temp/human_rot4.kmz", nullControl);

            model.Location = loc;
            model.Attitude = Attitude.NoRotation;

            model.AttitudeDataStream = attitude;
            model.LocationDataStream = location;

            map.AddModel(model);

            // The camera already looks at the path; from here it follows the model instead.
            camera.StartFollowingModel(model, null);

            if (_playback.State == PlaybackState.Playing)
            {
                _playback.Stop();
            }

            _playback.LoadPlaybackData(dataSet);
            _playback.Play();
        }

        /// <summary>
        /// Creates nine new graphs and displays them together in a three by three layout.
        /// </summary>
        public void DisplayInsDevelopmentGraphs(DataStream[] dataStreams)
        {
            var graphs = new List<Graph>();

            for (int i = 0; i < 9; ++i)
            {
                graphs.Add(_graphingSystem.CreateNewGraph());
            }

            _windowingSystem.DisplayNewGraphs(graphs.ToArray(), 3, 3);
        }

        /// <summary>
        /// Shows a live sensor as a model on a new map: the model is bound to the sensor's streams
        /// named "Attitude" and "Position", and First throws if either is missing; no starting
        /// location is set, so the position comes from the bound stream.
        /// </summary>
        public void PlaceSensorAsObjectInNewMap(Sensor sensor)
        {
            #region Load Google Earth
            IMap map = _mapSystem.CreateNewMapAndWaitForLoad();
            #endregion

            DataStream[] dataStreams = _sensorSystem.GetAllDataStreamsForSensor(sensor);
            Control nullControl = new Control();
            nullControl.CreateControl();
            GeNavObject model = new GeNavObject(_dataSystem, "http://www.sensormaker.example/Downloads/SensorExplorer/temp/plane.kmz", nullControl);

            model.Attitude = Attitude.NoRotation;

            model.AttitudeDataStream = dataStreams.Where(ds => ds.Name == "Attitude").First();
            model.LocationDataStream = dataStreams.Where(ds => ds.Name == "Position").First();

            var camera = new GeCamera();
            map.AddModel(model);
            map.MainCamera = camera;
            camera.StartFollowingModel(model, null);
        }

        /// <summary>
        /// Any dialog result other than Cancel applies the camera the dialog created as the map's
        /// main camera.
        /// </summary>
        public void AddNewCameraToMap(IMap map)
        {
            var camForm = new CreateNewCamera(_mapSystem);
            DialogResult result = camForm.ShowDialog();

            if (result != DialogResult.Cancel)
            {
                map.MainCamera = camForm.NewCamera;
            }
        }

        /// <summary>
        /// The graph is registered with the windowing system before it is displayed.
        /// </summary>
        public void DisplayNewUnassignedDynamicGraph()
        {
            Graph graph = _graphingSystem.CreateUnassignedDynamicGraph();

            _windowingSystem.RegisterGraph(graph);
            _windowingSystem.DisplayNewGraph(graph);
        }

        /// <summary>
        /// Creates a graph tied to the given dynamic graph type; RequestCloseAssignedDynamicGraph
        /// removes it again by the same type.
        /// </summary>
        public void RequestDisplayAssignedDynamicGraph(DynamicGraphType type)
        {
            Graph graph = _graphingSystem.CreateAssignedDynamicGraph(type);

            _windowingSystem.RegisterGraph(graph);
            _windowingSystem.DisplayNewGraph(graph);
        }

        public void RequestCloseAssignedDynamicGraph(DynamicGraphType type)
        {
            _graphingSystem.RemoveAssignedDynamicGraph(type);
        }

        /// <summary>
        /// Returns early if the user cancels the file dialog; otherwise the sensor is disconnected
        /// for the whole run of the external tool and reconnected after it exits.
        /// </summary>
        public void RequestSaveSensorConfiguration(Sensor sensor)
        {
            // Query the user for a file to store sensor config into
            var saveDialog = new SaveFileDialog
                                {
                                    Filter = "Sensor Config (*.sencfg)|*.sencfg"
                                };

            // If user cancels
            if (saveDialog.ShowDialog(_windowingSystem.MainWorkspace) != DialogResult.OK)
            {
                return;
            }

            // Releases the serial port so the external tool, which gets the port name and baud
            // rate on its command line, can open it; the sensor's low-level access must be a
            // VnDevice.
            var vnDevice = sensor.LowLevelAccess as VnDevice;
            vnDevice.Disconnect();

            // Waits one second between disconnecting and starting the tool, and again between the
            // tool's exit and reconnecting.
            Thread.Sleep(1000);

            var slcLog = new SensorSaveLoadConfigLog();
            slcLog.Show(_windowingSystem.MainWorkspace);

            // Start VTIL.exe
            var saveCommand = new ProcessStartInfo
            {
                FileName = AppUtils.GetAbsolutePath("vtil.exe"),
                Arguments = String.Format("save-sensor-config {0} {1} \"{2}\"", vnDevice.SerialPortName, vnDevice.SerialPortBaudrate, saveDialog.FileName),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            var saveProcess = new Process { StartInfo = saveCommand };

            // Output and error lines are both read asynchronously and appended to the same log
            // window as they arrive.
            saveProcess.OutputDataReceived += (s, a) => slcLog.AppendLog(a.Data);
            saveProcess.ErrorDataReceived += (s, a) => slcLog.AppendLog(a.Data);

            saveProcess.Start();
            saveProcess.BeginOutputReadLine();
            saveProcess.BeginErrorReadLine();

            // Busy-waits while pumping the message loop, so the log window keeps updating while
            // the method does not return until the tool has exited.
            while (!saveProcess.HasExited)
            {
                Application.DoEvents();
            }

            Thread.Sleep(1000);
            vnDevice.Connect();

            slcLog.AppendLog(Environment.NewLine + Environment.NewLine + "Finished saving sensor configuration.");

            // Resets the shared flag before enabling the Close button; the method then blocks,
            // pumping messages, until the user closes the log window.
            _sensorConfigWindowClosed = false;
            slcLog.CloseButtonEnabled = true;
            slcLog.Closed += (s, a) => _sensorConfigWindowClosed = true;

            while (!_sensorConfigWindowClosed)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Same disconnect, run and reconnect sequence as saving, but with the tool in load mode,
        /// an extra serial port choice, and a baud rate taken from the tool's log.
        /// </summary>
        public void RequestWriteSensorConfiguration(Sensor sensor)
        {
            // Query the user for a file to store sensor config into
            var openDialog = new OpenFileDialog
            {
                Filter = "Sensor Config (*.sencfg)|*.sencfg|All Files (*.*)|*.*",
                Multiselect = false
            };

            // If user cancels
            if (openDialog.ShowDialog(_windowingSystem.MainWorkspace) != DialogResult.OK)
            {
                return;
            }

            var whichSerialPort = new WhichSerialPort();
            if (whichSerialPort.ShowDialog(_windowingSystem.MainWorkspace) != DialogResult.OK)
            {
                return;
            }

            // A selection of 1 maps to "sp1" and any other value to "sp2"; this is passed as the
            // tool's fourth argument.
            string serialPort = whichSerialPort.SelectedSerialPort == 1 ? "sp1" : "sp2";

            var vnDevice = sensor.LowLevelAccess as VnDevice;
            vnDevice.Disconnect();

            Thread.Sleep(1000);

            var slcLog = new SensorSaveLoadConfigLog();
            slcLog.Text = "Load Sensor Configuration";
            slcLog.Show(_windowingSystem.MainWorkspace);

            // Start VTIL.exe
            var loadCommand = new ProcessStartInfo
            {
                FileName = AppUtils.GetAbsolutePath("vtil.exe"),
                Arguments = String.Format("load-sensor-config {0} {1} \"{2}\" {3}", vnDevice.SerialPortName, vnDevice.SerialPortBaudrate, openDialog.FileName, serialPort),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            var loadProcess = new Process { StartInfo = loadCommand };

            loadProcess.OutputDataReceived += (s, a) => slcLog.AppendLog(a.Data);
            loadProcess.ErrorDataReceived += (s, a) => slcLog.AppendLog(a.Data);

            loadProcess.Start();
            loadProcess.BeginOutputReadLine();
            loadProcess.BeginErrorReadLine();

            while (!loadProcess.HasExited)
            {
                Application.DoEvents();
            }

            Thread.Sleep(1000);

            // Check log to see if new baudrate was set, and if so set it in vnDevice
            Match baudrateMatch = Regex.Match(slcLog.LogText, @"Changed connected port baudrate to (\d*)\.");
            if (baudrateMatch.Success)
            {
                vnDevice.SerialPortBaudrate = int.Parse(baudrateMatch.Groups[1].Value);
            }

            vnDevice.Connect();

            slcLog.AppendLog(Environment.NewLine + Environment.NewLine + "Finished loading sensor configuration.");

            _sensorConfigWindowClosed = false;
            slcLog.CloseButtonEnabled = true;
            slcLog.Closed += (s, a) => _sensorConfigWindowClosed = true;

            // Property resync happens right after reconnecting and before waiting for the log
            // window to close, so the UI shows the loaded values while the log is still open.
            var uiEnvoy = sensor.UiProperties as IUiProperties;
            // Sync if we can
            if (uiEnvoy != null)
            {
                uiEnvoy.ResyncProperties();
            }

            while (!_sensorConfigWindowClosed)
            {
                Application.DoEvents();
            }

            // The write to non-volatile memory happens only after the log window is closed and
            // only if the user answers Yes.
            if (MessageBox.Show("All settings have been written to the sensor but have not been saved to non-volatile memory and will be lost if the sensor is reset." + Environment.NewLine + Environment.NewLine + "Would you like to write the settings to non-volatile memory?", "Write to Non-Volatile Memory", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                vnDevice.WriteSettings(true);
        }

        /// <summary>
        /// Uses the first stream named "Attitude" among the sensor's streams; First throws if there
        /// is none.
        /// </summary>
        public void Show3DView(Sensor sensor)
        {
            DataStream[] dataStreams = _sensorSystem.GetAllDataStreamsForSensor(sensor);
            DataStream attitudeDataStream = dataStreams.Where(ds => ds.Name == "Attitude").First();

            IBasic3DView view = _graphicsSystem.CreateNew3DView();
            view.AssociatedSensor = sensor;
            view.AttitudeDataStream = attitudeDataStream;

            _windowingSystem.DisplayNew3DView(view);
        }

        public void ShowAttitudeGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Attitude", "Attitude");
        }

        public void ShowAccelerationGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Acceleration", "Acceleration");
        }

        public void ShowAccelerationLinearNedGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Acceleration (Linear NED)", "LinearAccelerationNed");
        }

        public void ShowMagneticGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Magnetic", "Magnetic");
        }

        public void ShowAngularRateGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Angular Rate", "AngularRate");
        }

        public void ShowUncompensatedAngularRateGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Uncompensated Angular Rate", "UncompensatedAngularRate");
        }

        public void ShowTemperatureGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Temperature", "Temperature");
        }

        public void ShowPressureGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Pressure", "Pressure");
        }

        public void ShowLocationGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor,"Position", "EstimatedPositionLla");
        }

        public void ShowAttitudeUncertaintyGraph(Sensor sensor)
        {
            ShowDataStreamOnNewGraph(sensor, "Attitude Uncertainty", "EstimatedAttitudeUncertainty");
        }

        public void ShowVelocityGraph(Sensor sensor)
        {
            // A velocity graph collects all five named velocity streams the sensor has; names it
            // lacks are skipped.
            ShowDataStreamOnNewGraph(sensor, "Velocity", "EstimatedVelocityBody", "EstimatedVelocityEcef", "EstimatedVelocityNed", "GpsVelocityEcef", "GpsVelocityNed");
        }

        /// <summary>
        /// These overloads take a stream and a source name directly instead of looking streams up
        /// on a sensor, and use the source name in the view or graph title.
        /// </summary>
        public void Show3DView(DataStream dataStream, string sourceName)
        {
            IBasic3DView view = _graphicsSystem.CreateNew3DView();
            view.SourceName = sourceName;
            view.AttitudeDataStream = dataStream;

            _windowingSystem.DisplayNew3DView(view);
        }

        public void ShowAttitudeGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Attitude", dataStream);
        }

        public void ShowAccelerationGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Acceleration", dataStream);
        }

        public void ShowMagneticGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Magnetic", dataStream);
        }

        public void ShowAngularRateGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Angular Rate", dataStream);
        }

        public void ShowUncompensatedAngularRateGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Uncompensated Angular Rate", dataStream);
        }

        public void ShowTemperatureGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Temperature", dataStream);
        }

        public void ShowPressureGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Pressure", dataStream);
        }

        public void ShowLocationGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Position", dataStream);
        }

        public void ShowAccuracyGraph(string sourceName, params DataStream[] dataStreamsToDisplay)
        {
            ShowDataStreamOnNewGraph(sourceName, "Accuracy", dataStreamsToDisplay);
        }

        public void ShowVelocityGraph(DataStream dataStream, string sourceName)
        {
            ShowDataStreamOnNewGraph(sourceName, "Velocity", dataStream);
        }

        /// <summary>
        /// Same lookup as Show3DView, but the sensor's attitude drives a panoramic view.
        /// </summary>
        public void PlaceSensorAsCameraInNewPanoramicView(Sensor sensor)
        {
            DataStream[] dataStreams = _sensorSystem.GetAllDataStreamsForSensor(sensor);
            DataStream attitudeDataStream = dataStreams.Where(ds => ds.Name == "Attitude").First();

            IBasic3DView view = _graphicsSystem.CreateNewPanoramicView();
            view.AssociatedSensor = sensor;
            view.AttitudeDataStream = attitudeDataStream;

            _windowingSystem.DisplayNew3DView(view);
        }

        public void DisplayCrcCalculator()
        {
            var crcCalculator = new CrcCalculator();
            crcCalculator.Dock = DockStyle.Fill;

            _windowingSystem.DisplayNewToolView(crcCalculator, "CRC Calculator");
        }

        public void DisplayDualSensorAlignmentTool()
        {
            var alignmentToolView = new SensorAlignmentTool(_hacks, _elementRepo, _dataSystem, _sensorSystem);
            alignmentToolView.Dock = DockStyle.Fill;
            alignmentToolView.Name = "Sensor Alignment Tool";

            _windowingSystem.DisplayNewCenterView(alignmentToolView, "Name");
        }

        /// <summary>
        /// For devices reporting IsVn200 or IsVn300 the GPS position is read, and if its X
        /// component exceeds 0.000001 in magnitude, X and Y are passed to the controller; e.g. X =
        /// 0.0 skips that and falls back to the constructor with the true flag.
        /// </summary>
        public void Perform3DHardSoftIronCalibrationNew(Sensor sensor)
        {
            var device = sensor.LowLevelAccess as VnDevice;
            if (device == null)
            {
                throw new NotSupportedException("Only TorteDex devices can have 3D hard/soft iron calibration performed on.");
            }
            var model = new HardSoftIronCalModel(device);
            model.UseNewMethod = true;      
            HardSoftIronCalController controller = null;

            if (device.IsVn200 || device.IsVn300)
            {
                //Attempt to get GPS position
                var lla = device.GetGpsSolutionLla().GpsPositionLla;
                if (Math.Abs(lla.X) > 0.000001)
                {
                    controller = new HardSoftIronCalController(this, model, lla.X, lla.Y);
                }
            }
            if(controller == null)
            {
                controller = new HardSoftIronCalController(this, model, true);
            }

            controller.PerformCalibration();

        }

        /// <summary>
        /// Requires a VnDevice that reports IsVn100, and throws NotSupportedException otherwise,
        /// before running the calibration with the false flag.
        /// </summary>
        public void Perform3DHardSoftIronCalibration(Sensor sensor)
        {
            var device = sensor.LowLevelAccess as VnDevice;
            if (device == null)
            {
                throw new NotSupportedException("Only TorteDex devices can have 3D hard/soft iron calibration performed on.");
            }
            if (!device.IsVn100)
            {
                throw new NotSupportedException("Only VN-100 devices can have 3D hard/soft iron calibration performed on.");
            }

            var vn100 = device as Vn100;
            var model = new HardSoftIronCalModel(vn100);
            var controller = new HardSoftIronCalController(this, model, false);

            controller.PerformCalibration();
        }

        /// <summary>
        /// The wizard runs modally and receives this instance to work with.
        /// </summary>
        public void Perform2DHardSoftIronCalibration(Sensor sensor)
        {
            var device = sensor.LowLevelAccess as VnDevice;
            if(device == null)
            {
                throw new NotSupportedException("Only TorteDex devices can have 2D hard/soft iron calibration performed on.");
            }

            var calibrateDialog = new TwoDHardSoftIronCalibrationWizard(this, device);
            calibrateDialog.ShowDialog();
        }

        /// <summary>
        /// The wizard gets SetLastComputedHsiCalibrationParameters as its result callback, so a
        /// computed result goes through the property setter and is saved to the configuration.
        /// </summary>
        public void PerformHardSoftIronCalibration(Sensor sensor)
        {
            var device = sensor.LowLevelAccess as VnDevice;
            if (device == null)
            {
                throw new NotSupportedException("Only TorteDex devices can have 2D hard/soft iron calibration performed on.");
            }

            var hardIronCal = new HardSoftIronCalibrationWizard(SetLastComputedHsiCalibrationParameters, device);
            hardIronCal.ShowDialog();
        }

        // Utility functions
        public void SetLastComputedHsiCalibrationParameters(double[] hsiVals)
        {
            LastComputedHsiCalibrationParameters = hsiVals;
        }
        #endregion

        #region Exit Methods
        /// <summary>
        /// Returns false only when the save check declines; otherwise sensors are disconnected, the
        /// data system is told of the exit, the static event handlers are removed so this instance
        /// is released and gets no further callbacks, and the application exits.
        /// </summary>
        public bool AttemptExit()
        {
            if (_isAlreadyExiting)
                return true;

            if (!CheckIfUserWantsToSaveProject())
            {
                return false;
            }

            _sensorSystem.DisconnectAllSensors();
            // The flag is set before the data system's exit handling and Application.Exit, so
            // anything that calls back into AttemptExit during shutdown returns at the guard.
            _isAlreadyExiting = true;
            ((DataSystem) _dataSystem).ProgramIsExiting();
            
            SystemEvents.SessionEnded -= SystemEventsSessionEnded;
            SystemEvents.PowerModeChanged -= SystemEventsOnPowerModeChanged;
            Application.Exit();
            return true;
        }

        #endregion

        #region File Methods
        /// <summary>
        /// Sensors are disconnected before the project system opens a project; the result is
        /// whatever the project system reports.
        /// </summary>
        public bool AttemptOpeningProject()
        {
            if (!CheckIfUserWantsToSaveProject())
            {
                return false;
            }

            _sensorSystem.DisconnectAllSensors();

            return _projectSystem.AttemptOpeningProject();
        }

        /// <summary>
        /// Order matters: the new project is started before default graphs and windows are loaded
        /// into it.
        /// </summary>
        public bool AttemptNewProject()
        {
            if (!CheckIfUserWantsToSaveProject())
            {
                return false;
            }

            _sensorSystem.DisconnectAllSensors();
            _projectSystem.StartNewProject();
            _graphingSystem.LoadDefaultGraphs();
            _windowingSystem.LoadDefaultWindows();

            return true;
        }
        #endregion

        #region Program Menu Methods
        /// <summary>
        /// Options reach the system modules only when the dialog ends with OK; windows are undimmed
        /// either way.
        /// </summary>
        public void DisplayProgramOptions()
        {
            _windowingSystem.DimWindows();
            var optionsView = new ProgramOptionsView();
            var optionsController = new ProgramOptionsController(optionsView, this);
            if (optionsView.ShowDialog() == DialogResult.OK)
            {
                optionsController.SyncOptionsToSystemModules();
            }

            _windowingSystem.UnDimWindows();

        }

        #endregion

        #region Help Menu Methods

        /// <summary>
        /// Opens the supplementary files location with the shell's default handler for it.
        /// </summary>
        public void BrowseHelpSupplementFiles()
        {
            Process.Start(AppUtils.GetHelpSupplementaryFilesLocation());
        }

        #endregion

        /// <summary>
        /// The confirmation defaults to No; only a No answer returns early.
        /// </summary>
        public void DeleteAllDataSets()
        {
            DialogResult dlgResult = KryptonMessageBox.Show("Are you sure you want to delete ALL DataSets?", "Delete All DataSets Confirmation",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if(dlgResult == DialogResult.No){
                return;}

            // The list is copied with ToList before any removal, so the loop runs over a fixed
            // snapshot while data sets are removed; each element must be an IDataSet or the
            // foreach cast throws.
            var dataSets = _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).ToList();
            foreach (IDataSet ds in dataSets)
            {
                _dataSystem.RemoveDataSet(ds);
            }
        }
       
        /// <summary>
        /// The controller attaches itself to the view on construction, so it is not stored here.
        /// </summary>
        public void DisplayTerminalTool()
        {
            var vnTerminal = new TerminalView(_customTerminalCommands);
            new TerminalController(vnTerminal, _elementRepo);

            vnTerminal.Dock = DockStyle.Fill;

            _windowingSystem.DisplayNewToolView(vnTerminal, "Terminal");
        }

        /// <summary>
        /// The view is displayed before the controller connects, so the connection's output appears
        /// in a visible terminal.
        /// </summary>
        public void DisplayTerminalTool(Sensor sensorToConnectTo)
        {
            var vnTerminal = new TerminalView(_customTerminalCommands);
            var terminalController = new TerminalController(vnTerminal, _elementRepo);

            vnTerminal.Dock = DockStyle.Fill;

            _windowingSystem.DisplayNewToolView(vnTerminal, "Terminal");

            terminalController.AutomaticallyConnectToSensor(sensorToConnectTo);
        }

        /// <summary>
        /// Returns the controller as a plain object so the caller can keep control of the
        /// preliminary communication session it started on the given port.
        /// </summary>
        public object DisplayTerminalTool(VnSerialPort vnSerialPort)
        {
            var vnTerminal = new TerminalView(_customTerminalCommands);
            var terminalController = new TerminalController(vnTerminal, _elementRepo);

            vnTerminal.Dock = DockStyle.Fill;

            _windowingSystem.DisplayNewToolView(vnTerminal, "Terminal");

            terminalController.StartDisplayingPreliminarySensorDataCommunication(vnSerialPort);

            return terminalController;
        }

        /// <summary>
        /// Adds, in the sensor's stream order, every stream whose name is in the list; e.g. graph
        /// name "Magnetic" for sensor "Unit A" gives title "Magnetic - Unit A". If no name matches,
        /// an empty graph is still shown.
        /// </summary>
        private void ShowDataStreamOnNewGraph(Sensor sensor, string graphName, params string[] dataStreamName)
        {
            DataStream[] dataStreams = _sensorSystem.GetAllDataStreamsForSensor(sensor);
            var graphDataStream = dataStreams.Where(ds => dataStreamName.Contains(ds.Name)).ToArray();

            var graph = _graphingSystem.CreateNewGraph();
            graph.Name = graphName + " - " + sensor.Name;

            foreach (DataStream dataStream in graphDataStream)
            {
                _graphingSystem.AddDataStreamToGraph(graph, dataStream);
            }

            _windowingSystem.DisplayNewGraph(graph);
        }
        /// <summary>
        /// The streams are added in the given order; an empty list still produces and shows an
        /// empty graph.
        /// </summary>
        private void ShowDataStreamOnNewGraph(string sourceName, string graphName, params DataStream[] dataStreamsToDisplay)
        {
            var graph = _graphingSystem.CreateNewGraph();
            graph.Name = graphName + " - " + sourceName;

            foreach (DataStream dataStream in dataStreamsToDisplay)
            {
                _graphingSystem.AddDataStreamToGraph(graph, dataStream);
            }

            _windowingSystem.DisplayNewGraph(graph);
        }

        /// <summary>
        /// These status windows are each built from the sensor with the sensor and data systems,
        /// and titled with the sensor name plus a fixed suffix.
        /// </summary>
        public void ShowGpsStatus(Sensor sensor)
        {
            _windowingSystem.DisplayNewWindow(new GpsStatus(sensor, _sensorSystem, _dataSystem), sensor.Name + " - GPS Status");
        }

        public void ShowGpsStatusRaw(Sensor sensor)
        {
            _windowingSystem.DisplayNewWindow(new GpsStatusRaw(sensor, _sensorSystem, _dataSystem), sensor.Name + " - GPS Status (Raw)");
        }

        public void ShowInsStatus(Sensor sensor)
        {
            _windowingSystem.DisplayNewWindow(new InsStatus(sensor, _sensorSystem, _dataSystem), sensor.Name + " - INS Status");
        }

        public void ShowGpsCompassEstimatedBaseline(Sensor sensor)
        {
            _windowingSystem.DisplayNewWindow(new GpsCompassEstimatedBaseline(sensor, _sensorSystem,_dataSystem), sensor.Name + " - GPS Compass Est. Baseline");
        }

        /// <summary>
        /// Gives the dialog this instance and the sensor's low-level access cast to VnDevice, which
        /// is null for other device types.
        /// </summary>
        public void WriteLastComputedHsiParameters(Sensor sensor)
        {
            var context = new WriteLastComputedHsiParameters(this, sensor.LowLevelAccess as VnDevice);
            context.ShowDialog();
        }

        #region UI Collaboration
        /// <summary>
        /// Fires for every close of the data stream view; only an OK result adds the chosen
        /// function to the data system, and then its first output stream becomes the primary
        /// selection.
        /// </summary>
        void CreateDsViewClosed(object sender, EventArgs e)
        {
            var ui = (CreateDataStreamView)sender;

            if (ui.DialogResult != DialogResult.OK)
            {
                return;
            }

            _dataSystem.AddBuiltInFunction(ui.SelectedBuiltInFunction);

            _elementRepo.RequestChangePrimarySelectedElement(ui.SelectedBuiltInFunction.OutputDataStreams[0]);
        }
        #endregion

        #region Private functions

        private bool CheckIfUserWantsToSaveProject()
        {
            return true;
        }

        /// <summary>
        /// Attempts to save the project depending on the selectedProjectEvent argument.
        /// </summary>
        /// <param name="result"> The action that was selected the user dialog</param>
        /// <returns></returns>
        private bool AttemptToSaveFunction(AskToSaveResult result)
        {
            switch (result)
            {
                //save project
                case AskToSaveResult.Save:
                    return _projectSystem.AttemptSavingProject();

                    //Save project as
                case AskToSaveResult.SaveAs:
                    return _projectSystem.AttemptSavingProjectAs();

            }

            throw new NotSupportedException();
        }
        #endregion

        #region GUI Events
        /// <summary>
        /// Raised by the About box: it updates the box, persists the flag to the configuration file
        /// and sets the property, which notifies listeners.
        /// </summary>
        private void AboutExtraFeaturesEnabled(object sender, EventArgs e)
        {
            var about = (About)sender;

            about.IsExtraFeaturesEnabled = true;
            _customConfig.IsExtraFeaturesEnabled = true;
            _customConfig.SaveConfiguration();
            IsExtraFeaturesEnabled = true;

        }

        /// <summary>
        /// Mirror of the enable handler, persisting and announcing false.
        /// </summary>
        private void AboutExtraFeaturesDisabled(object sender, EventArgs e)
        {
            var about = (About)sender;

            about.IsExtraFeaturesEnabled = false;
            _customConfig.IsExtraFeaturesEnabled = false;
            _customConfig.SaveConfiguration();
            IsExtraFeaturesEnabled = false;

        }
        #endregion

        #region About Methods
        /// <summary>
        /// The box starts from the persisted flag, and its toggle events write back through the two
        /// handlers above while it is shown modally.
        /// </summary>
        public void DisplayAboutBox()
        {
            var about = new About();

            //Attach events for extra feature toggles
            about.IsExtraFeaturesEnabled = _customConfig.IsExtraFeaturesEnabled;
            about.ExtraFeaturesEnabled += AboutExtraFeaturesEnabled;
            about.ExtraFeaturesDisabled += AboutExtraFeaturesDisabled;

            about.ShowDialog();
        }
        #endregion

        #region INotifyPropertyChanged Members


        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Opens the compiled help file at its table of contents, owned by the main workspace.
        /// </summary>
        public void ShowHelpContents()
        {
            HelpNavigator navType = HelpNavigator.TableOfContents;
            Help.ShowHelp(_windowingSystem.MainWorkspace, "SensorExplorerHelp.chm", navType);
        }

        /// <summary>
        /// Note the argument order: the title is passed first and the message second to
        /// ErrorSystem.AlertUser.
        /// </summary>
        public void AlertUser(string message, string messageTitle)
        {
            ErrorSystem.ErrorSystem.AlertUser(messageTitle, message);
        }

        #endregion

        #region Sensor Methods

        /// <summary>
        /// Status text during the connection attempt goes through UpdateStatusBar; a null result
        /// means no sensor was connected and nothing else changes.
        /// </summary>
        public void AttemptConnectionToNewSensor()
        {
            
            Sensor createdSensor = _sensorSystem.AttemptConnectingToNewSensor(UpdateStatusBar);

            if(createdSensor == null)
            {
                return;
            }

            // A successful connection switches the data system to live mode unless it is already
            // live.
            if(_dataSystem.DataMode != DataMode.Live)
            {
                _dataSystem.ChangeDataMode(DataMode.Live);
            }
        }

        /// <summary>
        /// Disconnects a sensor from the system.
        /// </summary>
        /// <param name="sensorToRemove">The sensor to disconnect</param>
        public void DisconnectSensorFromSystem(Sensor sensorToRemove)
        {
            // The status message uses the sensor's name, e.g. "Unit A disconnected".
            _sensorSystem.DisconnectSensorFromSystem(sensorToRemove);
            UpdateStatusBar(String.Format("{0} disconnected", sensorToRemove.Name));
        }
        #endregion

        #region Program Options Provider methods
        /// <summary>
        /// Each call builds a new view and replaces the stored controller, so UpdateProgramOptions
        /// syncs from the most recently created page.
        /// </summary>
        public ProgramOptionsItem GetProgramOptions()
        {
            var gpov = new GeneralProgramOptionsView();
            _gpoController = new GeneralProgramOptionsController(gpov, this);
            return new ProgramOptionsItem("General", gpov); 
        }

        public void UpdateProgramOptions(ProgramOptionsItem updatedProgramOptions)
        {
            _gpoController.SyncOptionsToProgramSystem(); //The parameter is a vestige of an old system and is not needed.
        }
        #endregion
    }
}
