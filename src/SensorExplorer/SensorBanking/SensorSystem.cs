/*
 * Tracks connected sensors and the data streams they expose, and registers both with the element
 * repository and the data system so other parts of the program can look them up. A connection is
 * made through a dialog: AttemptConnectingToNewSensor shows a form backed by a
 * DeviceConnectController that is given this instance. ConnectToSensor leaves the sensor it
 * connects in a field that AttemptConnectingToNewSensor returns once the dialog closes. AddSensor
 * and DisconnectSensorFromSystem keep the stream-list map, the stream-to-sensor reverse map and
 * the connected-sensor list in step with the repository. Initialize must run before most members,
 * since they use the services it retrieves. Device naming state is written to and read from a
 * project config section when the project system raises Saving and Loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.IO.Ports;

using TorteDex.Communication;
using TorteDex.ComponentModel;
using TorteDex.Devices;
using TorteDex.SensorExplorer.DeviceConnect;
using TorteDex.SensorExplorer.ErrorSystem;
using TorteDex.SensorExplorer.Graphics;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.DataStreams;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Projects;
using TorteDex.SensorExplorer.Model.SensorConfigs;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;
using TorteDex.SensorExplorer.UiProperties.Devices;
using TorteDex.SensorExplorer.Views;
using TorteDex.SensorExplorer.Views.Device;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;


using SEModel = TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Controllers.DeviceConnect;
using TorteDex.SensorExplorer.Controllers.Terminal;

using Microsoft.Xna.Framework;

namespace TorteDex.SensorExplorer.SensorBanking {
	using Common = TorteDex.SensorExplorer.Model.Common;

	class SensorSystem : ISensorSystem {
		#region Events

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler<SEModel.SingleValueEventArgs<Sensor>> FirstTorteDexSensorConnected;

		#endregion
		#region Constructors

		public SensorSystem() {
			// The polling agent collection stays locked against changes; only CreatePollingAgent
			// unlocks it, and only for the moment it adds an agent.
			_pollingAgents.AllowModifying = false;
		}
		#endregion

		/// <param name="updateStatus">
		/// The message will be a description of the type of sensor that 
		/// the user just connected. Example: VN-100 t:115200
		/// </param>
		public Sensor AttemptConnectingToNewSensor(Action<string> updateStatus) {
			// Stored so that ConnectToSensor, reached later while the dialog is open, can report a
			// failed connection through the same callback.
			_updateStatus = updateStatus;
			// Cleared first so a sensor from an earlier call is not returned when the dialog
			// closes without a new connection.
			_recentlyConnectedSensor_HACK = null;

			// No ports to connect to
			if (SerialPort.GetPortNames().Length == 0) {
				ErrorSystem.ErrorSystem.AlertUser("Connection Error", "Unable to attempt connection. There are no available COM ports on the computer.");
				// Attempt to connect to a sensor not possible. No available Ports
				return null;
			}

			string comPortToOpen;

			// Last opened COM PORT
			if (Settings.Default.DefaultComPort != "NOT_SET")
				comPortToOpen = Settings.Default.DefaultComPort;

			IDeviceConnectView view;
			ConnectToTorteDexSensor connectDevicesViewForm = new ConnectToTorteDexSensor();
			
			// handle up this control
			view = connectDevicesViewForm;
			connectDevicesViewForm.Text = "Connect To Sensor";

			DeviceConnectController.DetermineSensorName sensorNamingCb = _deviceNamer.DetermineDeviceName;
			// The controller is not referenced again here; it receives the view, a type resolver
			// over the repository, this system and the naming callback.
			DeviceConnectController controller = new DeviceConnectController(view, new DeviceConnectTypeResolver(_elementRepo), _elementRepo, this, sensorNamingCb);
			// Blocks until the dialog closes; if ConnectToSensor ran meanwhile, the field below
			// now holds the sensor it added.
			_program.DisplayDialog(connectDevicesViewForm);

			// Only VnDevice sensors produce a status message, e.g. a sensor named VN-100 on COM3
			// at 115200 gives "Connected to VN-100 (COM3 @ 115200 baud)".
			if (_recentlyConnectedSensor_HACK != null && _recentlyConnectedSensor_HACK.LowLevelAccess is VnDevice) {
				updateStatus("Connected to " + _recentlyConnectedSensor_HACK.Name + " ("
					+ (_recentlyConnectedSensor_HACK.LowLevelAccess as VnDevice).SerialPortName + " @ "
					+ (_recentlyConnectedSensor_HACK.LowLevelAccess as VnDevice).SerialPortBaudrate + " baud)");
			}

			// Null when the dialog closed without a successful connection.
			return _recentlyConnectedSensor_HACK;
		}

		/// <summary>
		/// Cancelling the file dialog returns without writing anything; the sensor type is checked
		/// only after the user has picked a file.
		/// </summary>
		public void SaveSensorConfiguration(Sensor sensor) {
			SaveFileDialog save = new SaveFileDialog();
			save.Filter = "Sensor Config (*.sencfg)|*.sencfg";

			if (save.ShowDialog() != DialogResult.OK)
				return;

			// Vn100 and Vn200 go to separate overloads of the same save method; any other
			// low-level device type raises NotSupportedException.
			if (sensor.LowLevelAccess is Vn100) {
				SensorConfig.SaveSensorConfiguration(sensor.LowLevelAccess as Vn100, save.FileName, null);
			}
			else if (sensor.LowLevelAccess is Vn200) {
				SensorConfig.SaveSensorConfiguration(sensor.LowLevelAccess as Vn200, save.FileName, null);
			}
			else
				throw new NotSupportedException("Unknown sensor type.");
		}


		/// <param name="sensorName">If this parameter is set to null, the old naming convention
		///		is used for sensors.</param>
		public void ConnectToSensor(Control connectionParameters, ISensorPackageV1 sensorPackage, string sensorName = null) {
			Sensor sensor;
			TerminalController termCtl = null;

			TorteDexConnectionParameters p;
			// Raw-communication mode applies only to TorteDex connection parameters; every other
			// parameter type connects through the supplied package.
			if ((p = connectionParameters as TorteDexConnectionParameters) != null) {
				if (p.ShouldDisplayRawDataCommunication) {
					// The serial port is created and handed to the terminal tool before
					// connecting, so the terminal is attached to the same port VnDevicePackage
					// then connects on.
					VnSerialPort vnSerialPort = new VnSerialPort();
					// Null when the terminal tool returns something other than a
					// TerminalController, in which case the post-connection terminal update below
					// is skipped.
					termCtl = _program.DisplayTerminalTool(vnSerialPort) as TerminalController;
					sensor = VnDevicePackage.ConnectToDevice(p, vnSerialPort);
				}
				else 
					sensor = sensorPackage.ConnectToDevice(connectionParameters);
			}
			else 
				sensor = sensorPackage.ConnectToDevice(connectionParameters);

			// On failure the recently-connected field keeps its cleared value, so the dialog
			// caller receives null.
			if (sensor == null) {
				_updateStatus("Unable to connect to sensor");
				return;
			}

			// An explicit name wins; otherwise the device namer, whose state is saved with the
			// project, picks one.
			if (sensorName != null)
				sensor.Name = sensorName;
			else
				sensor.Name = _deviceNamer.DetermineDeviceName(sensor);

			// Registration and stream extraction happen before the terminal is told the connection
			// is complete.
			AddSensor(sensor);

			if (termCtl != null)
				termCtl.UpdateDisplayAfterFullConnectionToSensorIsMade(sensor);

			// Set last, so it refers only to a sensor that was fully added.
			_recentlyConnectedSensor_HACK = sensor;
		}

		public IVnDevicePackage VnDevicePackage { get; set; }

		public void DisconnectAllSensors() {
            // Copied into a list first because each disconnect unregisters the sensor from the
            // repository, which would otherwise change the sequence being enumerated.
            List<Sensor> sensorsToRemove = new List<Sensor>(_elementRepo.RetrieveElementList(Common.SensorTypeId).Cast<Sensor>());

			foreach (Sensor sensorToRemove in sensorsToRemove) {
                DisconnectSensorFromSystem(sensorToRemove);
			}
		}

		public void DisconnectSensorFromSystem(Sensor sensorToRemove) {
            // Streams are removed first, while the reverse map and the package listener still
            // refer to this sensor.
            RemoveAllDataStreamsForDevice(sensorToRemove);

            // First throws InvalidOperationException when no registered package handles the
            // sensor, even though the stream removal above returns quietly in that case.
            ISensorPackageV1 extension = _elementRepo.RetrieveElementList(Common.DevicePackageTypeId).Cast<ISensorPackageV1>().Where(x => x.CanHandleThisSensor(sensorToRemove)).First();

          _elementRepo.UnregisterElement(sensorToRemove);
          extension.DisconnectFromDevice(sensorToRemove);
            _connectedSensors.Remove(sensorToRemove);
            // Stops later stream additions on this sensor from reaching the collection-changed
            // handler.
            sensorToRemove.DataStreams.CollectionChanged -= SensorDataStreamsCollectionChanged;

            // Clears the selection only when it pointed at the removed sensor.
            if (_elementRepo.PrimarySelectedElement == sensorToRemove) {
                _elementRepo.RequestChangePrimarySelectedElement(null);
            }
		}

		public void AddSensor(Sensor sensor) {
            // Notifications are held back so listeners see the sensor and all its streams
            // registered together when PushNotifications runs.
            _elementRepo.DelayNotifications();

            _elementRepo.RegisterElement(Common.SensorTypeId, sensor, null);
            ExtractAllDataStreamsForDevice(sensor);

            _connectedSensors.Add(sensor);
            // Streams the sensor adds after this point are registered through
            // SensorDataStreamsCollectionChanged.
            sensor.DataStreams.CollectionChanged += SensorDataStreamsCollectionChanged;

            _elementRepo.PushNotifications();
            // Selection changes only after the delayed notifications have been pushed.
            _elementRepo.RequestChangePrimarySelectedElement(sensor);

            // Bit of a hack... make sure the queryable properties can get notified that they should be queryable
            VnDevicePropertiesUnavailable properties = sensor.UiProperties as VnDevicePropertiesUnavailable;
            // Only sensors whose UI properties are of this type get the querying hook; others are
            // left as they are.
            if (properties != null) {
                properties.RequestEnableSensorQuerying += PossibleUnavailablePropertiesRequestEnableSensorQuerying;
            }
		}

        /// <summary>
        /// Repeats the per-stream registration of ExtractAllDataStreamsForDevice but appends to the
        /// sensor's existing list; a stream already in the reverse map makes Add throw.
        /// </summary>
        private void RegisterNewDataStreamsForSensor(Sensor sensor, IEnumerable<DataStream> newDataStreams) {
            foreach (DataStream dataStream in newDataStreams) {
                _reverseMap.Add(dataStream, sensor);
                _elementRepo.RegisterElement(Common.DataStreamTypeId, dataStream, new DataStreamProperties(dataStream));
            }

            _dataSystem.RegisterDataStreams(newDataStreams);
            _sensorDataStreamMappings[sensor].AddRange(newDataStreams);
        }

        private void SensorDataStreamsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Single finds the connected sensor whose stream collection raised the event and
            // throws if none or more than one shares that collection.
            Sensor s = _connectedSensors.Where(x => x.DataStreams == sender).Single();
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    RegisterNewDataStreamsForSensor(s, e.NewItems.Cast<DataStream>());
                    break;

                // Only additions are supported; removing, replacing, moving or resetting streams
                // raises NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }

        private void PossibleUnavailablePropertiesRequestEnableSensorQuerying(object sender, EventArgs e) {
            // The sender is expected to be the properties object subscribed in AddSensor; its
            // sensor is passed on to enable querying.
            Sensor sensor = (sender as VnDevicePropertiesUnavailable).VnSensor;
            VnDevicePackage.QueryingEnabledForSensor(sensor);
        }

		public IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor sensor) {
			// The first package that handles the sensor is used; the returned dictionary is a new
			// copy, so callers can change it without touching the package's own.
			ISensorPackageV1 extension = _elementRepo.RetrieveElementList(Common.DevicePackageTypeId).Cast<ISensorPackageV1>().Where(x => x.CanHandleThisSensor(sensor)).First();
			return new Dictionary<string, EventHandler>(extension.GetCommonCommandsForDevice(sensor));
		}

		public DataStream[] GetAllDataStreamsForSensor(Sensor sensor) {
			// Linear scan of the reverse map, so cost grows with the total number of registered
			// streams.
			return _reverseMap.Where(x => x.Value == sensor).Select(x => x.Key).ToArray();
		}

		public bool HasAssociatedSensorSource(DataStream dataStream) {
			return _reverseMap.ContainsKey(dataStream);
		}

		/// <summary>
		/// Returns null for streams that did not come from a connected sensor, where an indexer
		/// alone would throw.
		/// </summary>
		public Sensor GetAssociatedSensorSource(DataStream dataStream) {
			if (!_reverseMap.ContainsKey(dataStream))
				return null;

			return _reverseMap[dataStream];
		}

		public void Initialize(ISeServiceProvider serviceBank) {
			_projectSystem = serviceBank.RetrieveService<IProjectSystem>();
			_program = serviceBank.RetrieveService<IProgram>();
			_dataSystem = serviceBank.RetrieveService<IDataSystem>();
			// Most members depend on these services, so they are unusable until Initialize has
			// run.
			_elementRepo = serviceBank.RetrieveService<IElementRepository>();
			_simpleErrorReporter = serviceBank.RetrieveService<ISimpleError>();

			_projectSystem.Loaded += ProjectSystemLoaded;
			_projectSystem.Saving += ProjectSystemSaving;

			// Every change to the repository's sensor list reaches SensorsCollectionChanged,
			// including sensors registered by AddSensor.
			_elementRepo.RegisterElementListChangedListener(Common.SensorTypeId, SensorsCollectionChanged);

			// VnDevicePackage must be assigned before Initialize for the error reporter to be
			// handed over; the cast assumes it is a TorteDexDevicePackage.
			if (VnDevicePackage != null) {
				(VnDevicePackage as TorteDexDevicePackage).SimpleErrorReporter = _simpleErrorReporter;
			}
		}

		public void Run() {
		}
		
		public void Stop() {
		}
		
		public void Deinitialize() {
		}

		public object[] GetAuxiliaryInterfaces() {
			return null;
		}

		public object GetDeviceObjectForSourceId(string sourceId) {
            // The first sensor with a matching SensorId is returned, or null when none matches.
            IEnumerable<Sensor> sensors = _elementRepo.RetrieveElementList(Common.SensorTypeId).Cast<Sensor>().Where(x => x.SensorId == sourceId);
			if (sensors.Any())
				return sensors.First();
			else
				return null;
		}

		public bool SupportsPollingAgents(Sensor sensor) {
			if (VnDevicePackage == null)
				throw new Exception();

			return (VnDevicePackage as TorteDexDevicePackage).CanHandleThisSensor(sensor);
		}

		/// <summary>
		/// The same single agent, "Filter Status" with id 0, is offered for every sensor.
		/// </summary>
		public IDictionary<string, int> GetAvailablePollingAgents(Sensor sensor) {
			if (VnDevicePackage == null)
				throw new Exception();

			return new Dictionary<string, int> {
				{ "Filter Status", 0},
			};
		}

		public IObservableCollection<IPollingAgent> PollingAgents {
			get { return _pollingAgents; }
		}

		public Sensor GetAssociatedSensorForPollingAgent(IPollingAgent pollingAgent) {
			// Throws KeyNotFoundException for an agent not created by CreatePollingAgent.
			return _pollingAgentMap[pollingAgent];
		}

		/// <summary>
		/// The filter status agent is created whatever pollingAgentId is; polling starts before the
		/// agent is mapped and added to the collection.
		/// </summary>
		public IPollingAgent CreatePollingAgent(Sensor sensor, int pollingAgentId) {
			_pollingAgents.AllowModifying = true;

			IPollingAgent createdPollingAgent = (VnDevicePackage as TorteDexDevicePackage).GetFilterStatusPollingAgent(sensor, _dataSystem);
			createdPollingAgent.StartPolling();
			_pollingAgentMap.Add(createdPollingAgent, sensor);
			_pollingAgents.Add(createdPollingAgent);

			_pollingAgents.AllowModifying = false;
			return createdPollingAgent;
		}

		public void SetExpressCardLocation(VnDevice vnDevice, ExpressCardLocation location) {
			IEnumerable<GraphicsView> graphicsViews = _elementRepo.RetrieveElementList(Common.ThreeDViewTypeId).Cast<GraphicsView>();
			IEnumerable<Sensor> allSensors = _elementRepo.RetrieveElementList(Common.SensorTypeId).Cast<Sensor>();
			// Restricted to sensors the TorteDex package handles; the loop below keeps the last
			// one whose low-level device is the given device.
			IEnumerable<Sensor> allTorteDexSensors = allSensors.Where(x => (VnDevicePackage as TorteDexDevicePackage).CanHandleThisSensor(x));

			Sensor sensorToUse = null;
			foreach (Sensor sensor in allTorteDexSensors) {
				TorteDex.Devices.VnDevice d = sensor.LowLevelAccess as TorteDex.Devices.VnDevice;
				if (d == vnDevice) {
					sensorToUse = sensor;
				}
			}

			// InvalidOperationException when no connected sensor wraps the device.
			if (sensorToUse == null)
				throw new InvalidOperationException();

			List<GraphicsView> graphicsViewsFound = graphicsViews.Where(x => x.AssociatedSensor == sensorToUse).ToList();

			// Every 3D view tied to that sensor gets the new location.
			graphicsViewsFound.ForEach(x => x.LocationOfExpressCard = location);
		}

		public object[] GetGraphicsViewForTorteDexSensor(VnDevice vnDevice) {
			IEnumerable<Sensor> allSensors = _elementRepo.RetrieveElementList(Common.SensorTypeId).Cast<Sensor>();
            // First throws when no handled sensor wraps the given device.
            Sensor vnSensor = allSensors.Where(vns => (VnDevicePackage as TorteDexDevicePackage).CanHandleThisSensor(vns) && vns.LowLevelAccess == vnDevice).First();

			IEnumerable<GraphicsView> allGraphicsViews = _elementRepo.RetrieveElementList(Common.ThreeDViewTypeId).Cast<GraphicsView>();
			return allGraphicsViews.Where(gv => gv.AssociatedSensor == vnSensor).ToArray();
		}

		private readonly EnhancedObservableCollection<IPollingAgent> _pollingAgents =
			new EnhancedObservableCollection<IPollingAgent>();
		private readonly DeviceNamer _deviceNamer = new DeviceNamer();

		/// <summary>
		/// Maps each created polling agent back to its sensor.
		/// </summary>
		private readonly Dictionary<IPollingAgent, Sensor> _pollingAgentMap = new Dictionary<IPollingAgent, Sensor>();
		/// <summary>
		/// Per-sensor stream lists, created in ExtractAllDataStreamsForDevice, extended as streams
		/// are added and removed on disconnect.
		/// </summary>
		private readonly Dictionary<Sensor, List<DataStream>> _sensorDataStreamMappings = new Dictionary<Sensor, List<DataStream>>();
		/// <summary>
		/// Stream-to-sensor lookup used by the association queries and filled alongside repository
		/// registration.
		/// </summary>
		private readonly Dictionary<DataStream, Sensor> _reverseMap = new Dictionary<DataStream, Sensor>();
		/// <summary>
		/// Used to find which sensor owns a stream collection that raised a change event.
		/// </summary>
		private readonly List<Sensor> _connectedSensors = new List<Sensor>();

		/// <summary>
		/// Both the root XML element name and the config section key in the project.
		/// </summary>
		private const string ConfigSectionName = "SensorSystem";
		
		private Action<string> _updateStatus;

		private IProjectSystem _projectSystem;
		private IProgram _program;
		private IDataSystem _dataSystem;
		private IElementRepository _elementRepo;
		private ISimpleError _simpleErrorReporter;
		/// <summary>
		/// Written by ConnectToSensor and read by AttemptConnectingToNewSensor after its dialog
		/// closes.
		/// </summary>
		private Sensor _recentlyConnectedSensor_HACK;
		#region Data System Callbacks

		/// <summary>
		/// Registered with the sensor package for each added sensor; incoming data is passed
		/// straight to the data system.
		/// </summary>
		void DataStreamListener(IEnumerable<DataStream> associatedDataStreams, IEnumerable<object> newData) {
			// Thes results could be given to sensors, or could be saved and dealt with later...
			_dataSystem.ReceiveDataStreamData(associatedDataStreams, newData);
		}

		#endregion

		private void RemoveAllDataStreamsForDevice(Sensor sensor) {
            // Without a package that handles the sensor nothing is removed, matching the early
            // return in ExtractAllDataStreamsForDevice.
            IEnumerable<ISensorPackageV1> matchingExtensions = _elementRepo.RetrieveElementList(Common.DevicePackageTypeId).Cast<ISensorPackageV1>().Where(x => x.CanHandleThisSensor(sensor));
            if (matchingExtensions.Count() == 0)
                return;

            ISensorPackageV1 extension = matchingExtensions.First();

            IObservableCollection<SEModel.DataStream> sensorDataStreams = sensor.DataStreams;

			foreach (var dataStream in sensorDataStreams) {
                _elementRepo.UnregisterElement(dataStream);
				_reverseMap.Remove(dataStream);
			}

			_dataSystem.UnregisterDataStreams(sensor.DataStreams);
			_sensorDataStreamMappings.Remove(sensor);

            // Unregisters the same listener method that ExtractAllDataStreamsForDevice registered.
            extension.UnregisterDataStreamListenerForDevice(sensor, DataStreamListener);
		}

		private void ExtractAllDataStreamsForDevice(Sensor sensor) {
            IEnumerable<ISensorPackageV1> matchingExtensions = _elementRepo.RetrieveElementList(Common.DevicePackageTypeId).Cast<ISensorPackageV1>().Where(x => x.CanHandleThisSensor(sensor));
            if (matchingExtensions.Count() == 0)
                return;

            ISensorPackageV1 extension = matchingExtensions.First();

            IObservableCollection<SEModel.DataStream> sensorDataStreams = sensor.DataStreams;

			foreach (DataStream dataStream in sensorDataStreams) {
                _reverseMap.Add(dataStream, sensor);
                _elementRepo.RegisterElement(Common.DataStreamTypeId, dataStream, new DataStreamProperties(dataStream));
			}

			_dataSystem.RegisterDataStreams(sensorDataStreams);
			// Add throws if the sensor already has an entry, so a sensor cannot be added twice
			// without being disconnected in between.
			_sensorDataStreamMappings.Add(sensor, new List<DataStream>(sensorDataStreams));

            // Registered after the streams are known to the data system, so data arriving through
            // the listener has registered streams to go to.
            extension.RegisterDataStreamListenerForDevice(sensor, DataStreamListener);
		}

		#region Project Serialization

		private void ProjectSystemSaving(object sender, EventArgs e) {
			SaveConfigurationSection();
		}

		private void ProjectSystemLoaded(object sender, EventArgs e) {
			LoadConfigurationSection();
		}

		#endregion

		#region Device System Callbacks

		private void SensorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// Any change to the sensor list marks the saved configuration as out of date.
			SignalConfigIsDirty();

            // When the last sensor is gone and a sensor is still selected, the selection is
            // cleared.
            if (_elementRepo.RetrieveElementList(Common.SensorTypeId).Count() == 0 && _elementRepo.PrimarySelectedElement is Sensor) {
                _elementRepo.RequestChangePrimarySelectedElement(null);
			}

			if (e.Action == NotifyCollectionChangedAction.Add) {
				foreach (Sensor sensor in e.NewItems) {
					// Async error events are wired on add and unwired on remove only for sensors
					// the package reports as Vn devices; VnDevicePackage must be set here.
					if (VnDevicePackage.IsVnDevice(sensor)) {
						VnDevice d = sensor.LowLevelAccess as VnDevice;
						d.AsyncErrorCodeReceived += VnDeviceAsyncErrorCodeReceived;
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove) {
				foreach (Sensor sensor in e.OldItems) {
					if (VnDevicePackage.IsVnDevice(sensor)) {
						VnDevice d = sensor.LowLevelAccess as VnDevice;
						d.AsyncErrorCodeReceived -= VnDeviceAsyncErrorCodeReceived;
					}
				}
			}
		}

		private void VnDeviceAsyncErrorCodeReceived(object sender, VnDevice.AsyncErrorReceivedEventArgs e) {
		}

		#endregion

		private void SaveConfigurationSection() {
			StringBuilder builder = new StringBuilder();

			XmlWriterSettings settings = new XmlWriterSettings();
			// The section is embedded in the project's configuration, so no XML declaration is
			// written.
			settings.OmitXmlDeclaration = true;

			XmlWriter writer = XmlWriter.Create(builder, settings);
			writer.WriteStartElement(ConfigSectionName);

			_deviceNamer.SaveToXml(writer);

			writer.WriteEndElement();
			writer.Close();

			// Produces a root element named after the section containing whatever the device namer
			// wrote.
			_projectSystem.SetConfigSection(builder.ToString());
		}

		private void LoadConfigurationSection() {
			string xNodeConfig = _projectSystem.GetConfigSection(ConfigSectionName);
			// DTD processing is prohibited and no resolver is set, so external entities in the
			// stored section are not resolved.
			XmlReaderSettings safeSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			XDocument doc = XDocument.Load(XmlReader.Create(new StringReader(xNodeConfig), safeSettings));
			
			XElement deviceNamerElement = doc.Element(ConfigSectionName).Element("DeviceNamer");

			// Only the DeviceNamer element is re-read, and Read moves the reader onto that element
			// before LoadFromXml consumes it.
			XmlReader reader = XmlReader.Create(new StringReader(deviceNamerElement.ToString()), safeSettings);
			reader.Read();
			_deviceNamer.LoadFromXml(reader);

			// Marked clean after loading so the freshly loaded state does not count as unsaved.
			_projectSystem.SignalConfigSectionIsClean(ConfigSectionName);
		}

		private void SignalConfigIsDirty() {
			_projectSystem.SignalConfigSectionIsDirty(ConfigSectionName);
		}

		private void OnPropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
