/*
 * Boots the sensor explorer application. Main parses command-line connection settings into a list,
 * and Initialize builds the program's systems, registers them as services and modules, and wires
 * views to controllers. Run then shows the main workspace. The systems reach each other through
 * the service repository, which is filled before the module system initializes them. Once the main
 * workspace is shown, its Shown handler opens a default 3D view and connects to each sensor named
 * on the command line. The class also acts as a single-sensor data pipeline that forwards incoming
 * composite data to subscribers of an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.IO;

using ComponentFactory.Krypton.Toolkit;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using TorteDex.Common;
using TorteDex.Devices;
using TorteDex.Graphing;
using TorteDex.Graphing.Ni;

using TorteDex.SensorExplorer.ErrorSystem;
using TorteDex.SensorExplorer.Views.ItemProperty;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.Mapping;
using TorteDex.SensorExplorer.Model.Printing;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Projects;
using TorteDex.SensorExplorer.Model.Sensors;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Tools;
using TorteDex.SensorExplorer.Model.Tools.Terminal;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.Configuration;
using TorteDex.SensorExplorer.Printing;
using TorteDex.SensorExplorer.Views.Workspace;
using TorteDex.SensorExplorer.Graphing;
using TorteDex.SensorExplorer.Graphics;
using TorteDex.SensorExplorer.Logging;
using TorteDex.SensorExplorer.Projects;
using TorteDex.SensorExplorer.Windowing;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.Views;
using TorteDex.SensorExplorer.Views.Data;
using TorteDex.SensorExplorer.Views.Data.Logging;
using TorteDex.SensorExplorer.Views.Device;
using TorteDex.SensorExplorer.Views.Graphing;
using TorteDex.SensorExplorer.Views.Playback;
using TorteDex.SensorExplorer.Views.Projects;
using TorteDex.SensorExplorer.Model.Logging;
using TorteDex.SensorExplorer.User;
using TorteDex.SensorExplorer.ProgramSystem;
using TorteDex.SensorExplorer.Controllers;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.DeviceConnect;
using TorteDex.SensorExplorer.Extensions;
using TorteDex.SensorExplorer.Mapping;
using TorteDex.SensorExplorer.Model.Sensors.Database;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Modules;
using TorteDex.SensorExplorer.SensorBanking;
using TorteDex.SensorExplorer.Tools.Terminal;
using TorteDex.SensorExplorer.Controllers.Project;
using TorteDex.SensorExplorer.Controllers.Playback;
using TorteDex.SensorExplorer.Controllers.DataLogger;

using TorteDex.SensorExplorer.SensorPackages.UbloxSensors;
using TorteDex.SensorExplorer.SensorPackages.UdpMockSensors;
using TorteDex.SensorExplorer.SensorPackages.UdpPortSensors;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;

namespace TorteDex.SensorExplorer
{
    internal partial class SeMain : ISingleSensorDataPipeline
    {
        #region FIELDS

        private readonly Dictionary<ProgramCommand, KryptonCommand> _cmds = new Dictionary<ProgramCommand, KryptonCommand>();

        /// <summary>
        /// Dispatch table from user action type to handler. The workspace's UserAction event looks
        /// up each incoming action here, so any type without an entry is ignored. Only the Tool
        /// entry is added, in Initialize.
        /// </summary>
        private readonly Dictionary<UserActionType, Action<UserActionEventArgs>> _userActionEventHandlers = new Dictionary<UserActionType, Action<UserActionEventArgs>>();

        /// <summary>
        /// The same instance is handed to both Program and the custom terminal commands system in
        /// Initialize, so both work from one configuration.
        /// </summary>
        private readonly CustomConfiguration _customConfig = new CustomConfiguration();
        
        /// <summary>
        /// Main fills this from the command line before Initialize runs, and MainWorkspaceShown
        /// reads it to open one connection per entry. It stays empty when no arguments are given,
        /// and then no automatic connection happens.
        /// </summary>
        private readonly List<ConnectToSensorConfig> _sensorConnectConfigs = new List<ConnectToSensorConfig>();

        private ErrorSystem.ErrorSystem _errorSystem;

        private WindowingSystem _windowSys;

        private PlaybackController _playbackController;

        private SensorSystem _sensorSystem;

        private Program _program;

        private GraphicsSystem _graphicsSystem;

        private WorkspaceView _mainWs;

        private GraphingSystem _graphingSystem;

        private ProjectSystem _projectSystem;

        private ModuleSystem _moduleSystem;

        private DataSystem _dataSystem;

        private MapSystem _mapSystem;

        private DataImportSystem _dataImportSystem;

        private ProgramElementsRepository _programElementsRepository;

        #endregion

        #region LOAD AND RUN

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, and this attribute
        /// sets that for Main.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Blocks the starting thread for 10000 ms before any other startup work is done.
            System.Threading.Thread.Sleep(10000);

            // Makes relative paths resolve against the executable's folder rather than the folder
            // the process was launched from.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // When the device package reports that it handled the arguments, Main returns without
            // building any systems or windows.
            if (TorteDexDevicePackage.ProcessCommandLineOptions(args))
                return;

            var seMain = new SeMain();
            // Each loop pass consumes one connection entry and moves i past that entry's values
            // with ++i. A -qc entry takes four values, and any other entry is a port followed by a
            // baud rate. For example, "-qc COM3 115200 1 0 COM4 9600" yields COM3 at 115200 with
            // query on and terminal off, then COM4 at 9600 with both flags as the config's
            // constructor leaves them. Too few values throws IndexOutOfRangeException, and a
            // non-numeric value makes int.Parse throw.
            for (int i = 0; i < args.Length; i++)
            {
                var connectConfig = new ConnectToSensorConfig();
                // Any argument that begins with -qc selects the four-value form, not only -qc
                // exactly.
                if (args[i].StartsWith("-qc"))
                {
                    connectConfig.ComPort = args[++i];
                    connectConfig.Baudrate = int.Parse(args[++i]);
                    // Any nonzero value counts as true, so 1 and 2 both enable the option.
                    connectConfig.QuerySensor = int.Parse(args[++i]) != 0;
                    connectConfig.ShowTerminal = int.Parse(args[++i]) != 0;
                }
                else
                {
                    connectConfig.ComPort = args[i];
                    connectConfig.Baudrate = int.Parse(args[++i]);
                }

                seMain._sensorConnectConfigs.Add(connectConfig);
            }

            // Initialize must come before Run, because Run uses the windowing system created
            // there.
            seMain.Initialize();
            seMain.Run();
        }

        /// <summary>
        /// Shows the main workspace, then hands control to the windowing system's UI event
        /// processing.
        /// </summary>
        private void Run()
        {
            _windowSys.DisplayMainWorkspace();
            _windowSys.StartProcessingUiEvents();
        }

        /// <summary>
        /// The order of steps matters here. Services are registered before InitializeAll, so each
        /// module can resolve the others from serviceRepo. Handlers and views are attached before
        /// RunAll, and the Shown handler is hooked before Run displays the workspace.
        /// </summary>
        private void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            _moduleSystem = new ModuleSystem();
            _programElementsRepository = new ProgramElementsRepository();
            // A single process-wide service repository, passed to every module during
            // InitializeAll.
            var serviceRepo = SeServiceProvider.GetInstance();

            _windowSys = new WindowingSystem();

            var saveOpenSys = new SaveOpenSystem { };

            _projectSystem = new ProjectSystem();

            _sensorSystem = new SensorSystem();

            _graphingSystem = new GraphingSystem();

            _errorSystem = ErrorSystem.ErrorSystem.GetInstance();

            _graphicsSystem = new GraphicsSystem();

            var graphNg = NiGraphingFactory.GetInstance();

            _program = new Program(_customConfig);

            _dataImportSystem = new DataImportSystem(_program);

            var extSystem = new ExtensionSystem();
            var logSystem = new LoggingSystem();
            // The program and sensor system objects each fill two constructor slots. The data
            // system also receives the main workspace, so the windowing system must already exist
            // at this point.
            _dataSystem = new DataSystem(_program, _sensorSystem,
                                         _programElementsRepository, _program, _sensorSystem,
                                         _windowSys.MainWorkspace);
            var printSystem = new PrintSystem();
            _mapSystem = new MapSystem();
            var customCommandsSystem = new CustomTerminalCommandsSystem(_customConfig);

            // Shown while the rest of startup runs, until MainWorkspaceShown replaces it with
            // Ready.
            _windowSys.StatusLine = "Loading...";

            // The TorteDex device package and the sensor system are linked both ways. The package
            // also receives the program as its status-bar notifier before it is registered.
            var vnPackage = new TorteDexDevicePackage(_sensorSystem);
            _sensorSystem.VnDevicePackage = vnPackage;
            vnPackage.StatusBarNotify = _program;
            vnPackage.Program = _program;
            // All four device packages share one type id, which lets MainWorkspaceShown retrieve
            // them together as a single list.
            _programElementsRepository.RegisterElement(Model.Common.DevicePackageTypeId, vnPackage);
            _programElementsRepository.RegisterElement(Model.Common.DevicePackageTypeId, new UbloxDevicePackage());
            _programElementsRepository.RegisterElement(Model.Common.DevicePackageTypeId, new UdpPortDevicePackage());
            _programElementsRepository.RegisterElement(Model.Common.DevicePackageTypeId, new UdpSensorPackage());
            
            //Services only, order does not matter
            serviceRepo.RegisterService<IElementRepository>(_programElementsRepository);
            serviceRepo.RegisterService<IWindowingSystem>(_windowSys);
            serviceRepo.RegisterService<ISaveOpen>(saveOpenSys);
            serviceRepo.RegisterService<IProjectSystem>(_projectSystem);
            serviceRepo.RegisterService<IProgram>(_program);
            serviceRepo.RegisterService<ISimpleError>(_errorSystem);
            serviceRepo.RegisterService<IGraphicsSystem>(_graphicsSystem);
            serviceRepo.RegisterService<IGraphingFactory>(graphNg);
            serviceRepo.RegisterService<IDataLogger>(_dataSystem);
            serviceRepo.RegisterService<ISensorSystem>(_sensorSystem);
            serviceRepo.RegisterService<IGraphingSystem>(_graphingSystem);
            serviceRepo.RegisterService<ILogger>(logSystem);
            serviceRepo.RegisterService<ILoggingSystem>(logSystem);
            serviceRepo.RegisterService<IModuleSystem>(_moduleSystem);
            serviceRepo.RegisterService<IDataSystem>(_dataSystem);
            serviceRepo.RegisterService<ISimplePlayback>(_dataSystem);
            serviceRepo.RegisterService<IDefaultProgramBehavior>(_sensorSystem);// default devices, "no recents"
            serviceRepo.RegisterService<IHacks>(_sensorSystem); //firmware update...
            serviceRepo.RegisterService<IPrintSystem>(printSystem);
            serviceRepo.RegisterService<ILiveData>(_dataSystem);
            serviceRepo.RegisterService<IDataImportSystem>(_dataImportSystem);
            serviceRepo.RegisterService<INamingSystem>(_program);
            serviceRepo.RegisterService<IMapSystem>(_mapSystem);
            serviceRepo.RegisterService<ICustomTerminalCommands>(customCommandsSystem);
            serviceRepo.RegisterService<IStatusBarNotify>(_program);

            // Modules registered here are later initialized together by InitializeAll and started
            // together by RunAll.
            _moduleSystem.RegisterSystemModule(_graphingSystem);
            _moduleSystem.RegisterSystemModule(_graphicsSystem);
            _moduleSystem.RegisterSystemModule(_windowSys);
            _moduleSystem.RegisterSystemModule(_dataImportSystem);
            _moduleSystem.RegisterSystemModule(_projectSystem);
            _moduleSystem.RegisterSystemModule(_sensorSystem);
            _moduleSystem.RegisterSystemModule(_program);
            _moduleSystem.RegisterSystemModule(extSystem);
            _moduleSystem.RegisterSystemModule(printSystem);
            _moduleSystem.RegisterSystemModule(_mapSystem);
            _moduleSystem.RegisterSystemModule(_dataSystem);

            // Only these four systems are listed as contributors to the program's options.
            _program.ProgramOptions = new List<IProgramOptionsProvider>
                                          {
                                              _program,
                                              _windowSys,
                                              _graphingSystem,
                                              _graphicsSystem
                                              };

            _moduleSystem.InitializeAll(serviceRepo);

            // Tool actions carry the tool type in Args, which is cast to WindowingSystem.ToolTypes
            // before dispatch. Any other payload would make the cast throw.
            _userActionEventHandlers[UserActionType.Tool] = e => ProcessToolAction((WindowingSystem.ToolTypes)e.Args);
            ((WorkspaceView)_windowSys.MainWorkspace).UserAction += (s, e) => { if (_userActionEventHandlers.ContainsKey(e.Type)) _userActionEventHandlers[e.Type](e); };

            var mainVw = _windowSys.MainWorkspace;
            _mainWs = (WorkspaceView)mainVw;

            // Each tool view is added to the tool area and paired with its controller, which
            // receives the view and the data system through its constructor.
            var dataLoggerVw = new DataLoggerView(_dataSystem) { Text = "Data Logger" };
            _windowSys.ToolAreaViews.Add(dataLoggerVw);
            var dataLogCtrlr = new DataLoggerController(dataLoggerVw, _dataSystem, _program, _dataSystem);

            var playbackVw = new PlaybackView(_dataSystem) { Text = "Playback" };
            _windowSys.ToolAreaViews.Add(playbackVw);
            _playbackController = new PlaybackController(playbackVw, _dataSystem);

            var mainController = new MainController(_mainWs);

            // Hooked before Run, so the 3D view and the command-line connections start only once
            // the workspace is visible.
            _mainWs.Shown += MainWorkspaceShown;

            _moduleSystem.RunAll();
            
            // Item views are set up after RunAll has started the modules.
            SetupItemViews();
        }

        /// <summary>
        /// Creates the property view and the project view and adds them to the windowing system's
        /// view lists. The project view is then bound to a ProjectController that receives the same
        /// systems.
        /// </summary>
        private void SetupItemViews()
        {
            var itemView = new ItemPropertyView(_graphingSystem, _sensorSystem, _programElementsRepository)
            {
                Text="Properties"
            };
            _windowSys.ItemPropertyViews.Add(itemView);


            var projectView = new ProjectView(_graphingSystem, _dataSystem, _projectSystem, _program,
                                                  _dataSystem, _dataSystem, _sensorSystem, _sensorSystem,
                                                  _mapSystem, _programElementsRepository)
                                  {
                                      Text = "Project"
                                  };
            _windowSys.ItemListViews.Add(projectView);

            var projController = new ProjectController(projectView,
                                                           _program, _graphingSystem, _dataSystem,
                                                           _dataSystem, _sensorSystem, _sensorSystem, _mapSystem,
                                                           _dataImportSystem, _programElementsRepository);

        }

        #endregion LOAD AND RUN

        #region TOOLS

        /// <summary>
        /// Maps the tool type from a Tool user action onto the matching wizard or tool. Any type
        /// not listed falls through and does nothing.
        /// </summary>
        private void ProcessToolAction(WindowingSystem.ToolTypes type)
        {
            switch (type)
            {
                case WindowingSystem.ToolTypes.HardSoftIronCalibration:
                    PerformHsIronCalWizard();
                    break;

                case WindowingSystem.ToolTypes.FilterTuningTool:
                    PerformKalmanFilterTuningWizard();
                    break;

                case WindowingSystem.ToolTypes.CalibrationParameters:
                    DisplayCalibrationParametersTool();
                    break;
            }
        }

        #endregion TOOLS

        #region MENU EVENTS

        private void SaveLoggedData_Execute(object sender, EventArgs e)
        {
        }

        #endregion MENU EVENTS

        #region 3D GRAPHICS

        /// <summary>
        /// Runs when the main workspace is shown. It opens the default 3D view, sets the status
        /// line to Ready, then connects to each sensor given on the command line.
        /// </summary>
        private void MainWorkspaceShown(object sender, EventArgs e)
        {

            var vw = _graphicsSystem.DisplayDefault3DView();
            _windowSys.DisplayNew3DView(vw);

            _windowSys.StatusLine = "Ready";

            // cli connection
            if(_sensorConnectConfigs.Count > 0)
            {
                var devicePackages = new DeviceConnectTypeResolver(_programElementsRepository);
                foreach (var connectConfig in _sensorConnectConfigs)
                {
                    // Only the port, baud rate, terminal and query settings are copied from the
                    // parsed config.
                    var connectParams = new TorteDexConnectionParameters();
                    connectParams.SelectedComPort = connectConfig.ComPort;
                    connectParams.SelectedBaudRate = connectConfig.Baudrate;
                    connectParams.ShouldDisplayRawDataCommunication = connectConfig.ShowTerminal;
                    connectParams.ShouldQuerySensorAfterConnecting = connectConfig.QuerySensor;

                    var vnDevicePackages = _programElementsRepository.RetrieveElementList(Model.Common.DevicePackageTypeId).Cast<ISensorPackageV1>();
                    // Picks the device package whose display name equals the name of the first
                    // available connect type. First throws InvalidOperationException if none
                    // match, and the same package serves every command-line entry.
                    var vnDevicePack = vnDevicePackages.First(
                            x => x.DispayName == devicePackages.GetAvailableDeviceConnectTypes()[0].Name);
                    // Connects using the copied parameters, with null passed as the final
                    // argument.
                    _sensorSystem.ConnectToSensor(connectParams, vnDevicePack, null);
                }
            }
        }
    
        #endregion 3D GRAPHICS
    
        #region STATUS BAR
        #endregion STATUS BAR

        #region PLUG IN MODULES
        #endregion PLUG IN MODULES

        #region TEST

        public event EventHandler<VnDevice.AsyncDataReceivedEventArgs> NewAsyncDataReceived;
        /// <summary>
        /// Pipeline entry point that wraps each composite data item in event args and raises it on
        /// NewAsyncDataReceived.
        /// </summary>
        public void ProcessNewAsyncData(CompositeData newAsyncData)
        {
            OnNewAsyncDataReceived(newAsyncData);
        }

        public void ClearExistingData()
        {
        }

        /// <summary>
        /// With no subscribers the event is null, and the data is dropped without error.
        /// </summary>
        private void OnNewAsyncDataReceived(CompositeData newAsyncData)
        {
            if (NewAsyncDataReceived != null)
            {
                NewAsyncDataReceived(this, new VnDevice.AsyncDataReceivedEventArgs(newAsyncData));
            }
        }

        #endregion
    }

}
