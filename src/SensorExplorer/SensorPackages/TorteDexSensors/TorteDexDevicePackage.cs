using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.Communication;
using TorteDex.Devices;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Controllers;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.UiProperties.Devices;
using TorteDex.SensorExplorer.Views;
using TorteDex.SensorExplorer.Views.Device;
using TorteDex.SensorExplorer.ErrorSystem;

namespace TorteDex.SensorExplorer.SensorPackages.TorteDexSensors
{
	/// <summary>
	/// Provides services to allow the program to interact with sensors if the program cannot directly determine
	/// the sensor type being dealt with.
	/// </summary>
	internal class TorteDexDevicePackage
		: ISensorPackageV1, IVnDevicePackage
	{
		#region Members

		/// <summary>
		/// Hacks V1 for older sensors to patch around bugs without affecting core API.
		/// </summary>
		private readonly IHacks _hacks;
		private readonly Version Version2p0 = new Version(2, 0, 0, 0);

		/// <summary>
		/// A list of DataStreamListeners.
		/// </summary>
		private readonly Dictionary<Sensor, List<SensorPackageDataStreamListener>> _dataStreamListeners = new Dictionary<Sensor, List<SensorPackageDataStreamListener>>();

		/// <summary>
		/// A list of connected sensors.
		/// </summary>
		private readonly List<VnSensor> _connectedSensors = new List<VnSensor>();

		/// <summary>
		/// The count of unknown sensors that have been connected to.
		/// </summary>
		private int _unknownSensorCount;

		/// <summary>
		/// A dictionary of the original magnetic base tunings for each sensor used to restore values when tuning restored.
		/// </summary>
		private readonly Dictionary<Sensor, Vector3> _originalMagneticBaseTuningForSensor =
			new Dictionary<Sensor, Vector3>();

		/// <summary>
		/// The reference frame rotation used when the express card sits on the left side.
		/// </summary>
		private static readonly Dcm LeftSideRf = new Dcm(1, 0, 0, 0, -1, 0, 0, 0, -1);

		/// <summary>
		/// The reference frame rotation used when the express card sits on the right side.
		/// </summary>
		private static readonly Dcm RightSideRf = new Dcm(-1, 0, 0, 0, 1, 0, 0, 0, -1);

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TorteDexDevicePackage"/> class.
		/// </summary>
		/// <param name="hacks">The hacks.</param>
		public TorteDexDevicePackage(IHacks hacks)
		{
			_hacks = hacks;
		}

		#endregion

		//----------------------------------------------------------------------

		#region ISensorPackageV1 Members

		/// <summary>
		/// Provides a reference to the status bar used by the parent program.
		/// </summary>
		public IStatusBarNotify StatusBarNotify { get; set; }

		/// <summary>
		/// Provides a reference to the UI-blocking error reporting system.
		/// </summary>
		public ISimpleError SimpleErrorReporter { get; set; }

		/// <summary>
		/// Provides a reference to the program.
		/// </summary>
		public IProgram Program { get; set; }

		/// <summary>
		/// Provides the name to be displayed for this sensor package.
		/// </summary>
		public string DispayName
		{
			get
			{
				return "TorteDex Device";
			}
		}

		/// <summary>
		/// Provides the control to be used for connectong to a sensor package.
		/// </summary>
		public Control ConnectionParameters
		{
			get
			{
				TorteDexConnectionParameters connParams = new TorteDexConnectionParameters();
				string connPort = Settings.Default.DefaultComPort == "NOT_SET" ?
					null : Settings.Default.DefaultComPort;
				connParams.SelectedComPort = connPort;
				connParams.SelectedBaudRate = Settings.Default.DefaultBaudRate;
				connParams.ComPortAutoDetectOptionDisplayed = false;
				connParams.BaudRateAutoDetectOptionDisplayed = true;
				return connParams;
			}
		}

		/// <summary>
		/// For use in command-line mode of the Helper utilities.
		/// </summary>
		/// <param name="args"></param>
		public static bool ProcessCommandLineOptions(string[] args)
		{
			//args[0] contains HELPER
			if (args.Length > 0 && args[0].StartsWith("HELPER"))
			{
				VnSerialPort.OptimizeComPort(args[1]);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Connects to a device based on the connection parameters provided.
		/// </summary>
		/// <param name="connectionParameters">The connection parameters provided.</param>
		/// <returns>The <see cref="Sensor"/> connected to if a device was detected from the connection parameters provided, otherwise null.</returns>
		public Sensor ConnectToDevice(Control connectionParameters)
		{
			VnSerialPort port = new VnSerialPort();
			return ConnectToDevice(connectionParameters, port);
		}

		/// <summary>
		/// Disconnects from a sensor managed by this sensor package.
		/// </summary>
		/// <param name="sensor">The sensor to disconnect.</param>
		public void DisconnectFromDevice(Sensor sensor)
		{
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;
			vnDevice.AsyncDataReceived -= VnDeviceAsyncDataReceived;
			if (vnDevice.IsConnected)
				vnDevice.Disconnect();
			lock (_dataStreamListeners) { _dataStreamListeners.Remove(sensor); }
			_connectedSensors.Remove(sensor as VnSensor);
		}

		/// <summary>
		/// Queries if this sensor package can handle this particular sensor.
		/// </summary>
		/// <param name="sensor">The sensor to determine support for.</param>
		/// <returns>True if supported, otherwise false.</returns>
		public bool CanHandleThisSensor(Sensor sensor)
		{
			return _connectedSensors.Contains(sensor as VnSensor);
		}

		/// <summary>
		/// Creates a set of custom ui properties and attaches it to this sensor.
		/// </summary>
		/// <param name="sensor">The sensor for which to create the ui properties.</param>
		/// <returns>The custom ui properties.</returns>
		private object CreateUiItemProperties(Sensor sensor)
		{
			// Refetch the underlying VnDevice object as it may have changed
			var vnDevice = sensor.LowLevelAccess as VnDevice;

			if (vnDevice.DeviceType == VnDeviceType.Unknown)
			{
				return new VnDevicePropertiesUnavailable(sensor);
			}

			var tunings = new VnDeviceCachedSensorProperties(
				vnDevice, _hacks, StatusBarNotify, sensor, Program);
			tunings.SimpleErrorReporter = SimpleErrorReporter;
			tunings.SyncAll();
			return tunings;
		}

		/// <summary>
		/// Notifies the sensor plugin that the specified DataStreamListener should start receiving events for new data for the specified Device.
		/// </summary>
		public void RegisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
		{
			lock (_dataStreamListeners) { _dataStreamListeners[device].Add(dataStreamListener); }
		}

		/// <summary>
		/// Notifies the sensor plugin that the specified DataStreamListener should stop receiving events for new data for the specified Device.
		/// </summary>
		public void UnregisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
		{
			lock (_dataStreamListeners) { _dataStreamListeners[device].Remove(dataStreamListener); }
		}

		/// <summary>
		/// Gets a collection of the common commands supported on all devices of this device type and their relevant handlers
		/// to be displayed in the UI.
		/// </summary>
		/// <param name="device">The device to retrieve the command list for.</param>
		/// <returns>The set of common commands.</returns>
		public IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor device)
		{
			VnDevice vnDevice = device.LowLevelAccess as VnDevice;
			var commonCommands = new Dictionary<string, EventHandler>();

			bool supportsMagTuning = Program.IsExtraFeaturesEnabled && !vnDevice.IsVn300;
			if (supportsMagTuning)
			{
				commonCommands.Add("Tune OUT Magnetometer", CommandTuneOutMagnetometer);
				commonCommands.Add("Tune IN Magnetometer", CommandTuneInMagnetometer);
			}

			if (vnDevice.IsVn100)
				commonCommands.Add("Tare", CommandTare);

			bool supportsPausing = true;
			try { supportsPausing = vnDevice.SupportsAsyncPause; }
			catch (NotImplementedException) { }
			if (supportsPausing)
			{
				commonCommands.Add("Pause Async Output", CommandPauseAsyncDataOutput);
				commonCommands.Add("Resume Async Output", CommandResumeAsyncDataOutput);
			}
			commonCommands.Add("Write Settings to Sensor Memory", CommandWriteSettingsToSensorMemory);
			commonCommands.Add("Reset", CommandReset);
			commonCommands.Add("Restore Factory Settings", CommandRestoreFactorySettings);

			if (vnDevice.IsVn100 || vnDevice.DeviceType == VnDeviceType.Unknown)
				commonCommands.Add("Set Gryo Bias", CommandSetGyroBias);

			return commonCommands;
		}

		/// <summary>
		/// Gets a collection of auxiliary interfaces that an implementer of this interface provides.
		/// </summary>
		/// <returns>The collection of auxiliary interfaces.</returns>
		public object[] GetAuxiliaryInterfaces()
		{
			throw new NotSupportedException();
		}
		#endregion

		//----------------------------------------------------------------------

		#region IVnDevicePackage members

		/// <summary>
		/// Detect if sensor is managed by this sensor package
		/// </summary>
		/// <param name="sensor">The sensor to check.</param>
		/// <returns>True is hardware type, otherwise false.</returns>
		public bool IsVnDevice(Sensor sensor)
		{
			return sensor.LowLevelAccess is VnSensor;
		}

		/// <summary>
		/// Setups the streaming data handling for the device if streaming is enabled for the device.
		/// </summary>
		/// <param name="sensor">The sensor for which to enable querying.</param>
		public void QueryingEnabledForSensor(Sensor sensor)
		{
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;
			vnDevice.AsyncDataReceived -= VnDeviceAsyncDataReceived;

			// Upconvert VnDevice into appropriate device type
			string modelNumber = vnDevice.GetModelNumber();
			VnDeviceType deviceType = VnDevice.DetermineDeviceType(modelNumber);

			VnDevice newDevice;
			if (VnDevice.IsDeviceTypeVn100(deviceType))
				newDevice = Vn100.Upconvert(vnDevice);
			else if (VnDevice.IsDeviceTypeVn200(deviceType))
				newDevice = Vn200.Upconvert(vnDevice);
			else if (VnDevice.IsDeviceTypeVn300(deviceType))
				newDevice = Vn300.Upconvert(vnDevice);
			else
				throw new NotSupportedException("Unknown device type encountered.");

			newDevice.DeviceType = deviceType;
			// Important: We must modify the instance of the same object since the
			// device has been initialized to point to such
			(sensor as VnSensor).SetLowLevelAccess(newDevice);

			sensor.Image = DetermineDeviceDisplayIcon(deviceType, newDevice.GetHardwareRevision());

			// CONFIGURE FOR EXPRESS CARD IF NEEDED
			if (newDevice.IsExpressCard && !HasReferenceFrameSetForExpressCard(newDevice))
			{
				// Show the UI for configuring the express card
				var configExpressCard = new ConfigureExpressCard(newDevice);
				configExpressCard.ShowDialog();
			}

			// ADD DATA STREAMS TO THE SENSOR
			IEnumerable<String> dstsPresent;
			if (newDevice.IsVn100)
				dstsPresent = GetStandardDataStreamsForVn100(newDevice.GetFirmwareVersion());
			else if (newDevice.IsVn200)
				dstsPresent = GetStandardDataStreamsForVn200();
			else if (newDevice.IsVn300)
				dstsPresent = GetStandardDataStreamsForVn300();
			else
				throw new NotSupportedException("Unknown device type encountered.");

			// Find the datastreams
			var existingDataStreams = sensor.DataStreams;
			var newDataStreams = (from ds in dstsPresent where !existingDataStreams.Any(x => x.Name == ds) select ds).ToList();

			// Add these DataStreams
			var dataStreamsToAdd = new List<DataStream>();
			foreach (String dstype in newDataStreams)
			{
				DataStream newDataStream = CreateDataStream(dstype, sensor);
				newDataStream.Source = sensor;
				dataStreamsToAdd.Add(newDataStream);
			}

			(sensor as VnSensor).AddNewDataStreams(dataStreamsToAdd);

			// START DATA STREAM BACK UP
			newDevice.AsyncDataReceived += VnDeviceAsyncDataReceived;

			// CREATE UI PROPERTY ITEMS
			(sensor as VnSensor).SetUiProperties(CreateUiItemProperties(sensor));
		}

		#endregion

		//----------------------------------------------------------------------

		#region Connecting/Disconnecting

		/// <summary>
		/// Connects to a device based on the connection parameters provided.
		/// </summary>
		/// <param name="connectionParameters">The connection parameters provided.</param>
		/// <param name="vnSerialPort">VN serial port to use for comms with the device being connected to</param>
		/// <returns>
		/// The <see cref="Sensor"/> connected to if a device was detected from the connection parameters provided, otherwise null.
		/// </returns>
		public Sensor ConnectToDevice(Control connectionParameters, VnSerialPort vnSerialPort)
		{
			TorteDexConnectionParameters connParams = (TorteDexConnectionParameters)connectionParameters;

			PerformComPortOptimizationCheckAndFix(connParams.SelectedComPort);

			VnDevice vnDevice;
			string portNameActuallyUsed;
			int baudRateActuallyUsed;
			try
			{

				vnSerialPort.PortName = connParams.SelectedComPort;
				if (connParams.SelectedBaudRate != SerialPortOptions.AutoDetectBaudRate)
					vnSerialPort.PortBaudrate = connParams.SelectedBaudRate;

				// Connect to the device
				vnDevice = ConnectToTorteDexSensor(vnSerialPort,
					connParams.SelectedComPort, connParams.SelectedBaudRate, out portNameActuallyUsed,
					out baudRateActuallyUsed, connParams.ShouldQuerySensorAfterConnecting);
				if (vnDevice == null)
					return null;

				// Update the default parameters
				Settings.Default.DefaultComPort = portNameActuallyUsed;
				Settings.Default.DefaultBaudRate = baudRateActuallyUsed;
				Settings.Default.Save();

			}
			catch (TimeoutException)
			{
				// An error occurred during the connection, possibly the device does not exist!
				ErrorSystem.ErrorSystem.AlertUser(
					Resources.AlertTitle_UnableToCommunicateWithDevice,
					string.Format(Resources.AlertMsg_UnableToCommunicateWithDevice, connParams.SelectedComPort));
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				// The com port is most likely already in use, notify the user
				ErrorSystem.ErrorSystem.AlertUser(
					Resources.AlertTitle_UnableToOpenComPort,
					string.Format(Resources.AlertMsg_UnableToOpenComPort, connParams.SelectedComPort));
				return null;
			}
			catch (IOException)
			{
				//Auto-detect Failure, IO exception is thrown but user notification dialog is already generated.
				return null;
			}

			//... onto the new Sensor!
			VnSensor sensor;
			if (connParams.ShouldQuerySensorAfterConnecting)
			{
				string serialNum = vnDevice.GetSerialNumber();
				string sensorId = string.Format("TorteDex.{0}.{1}", vnDevice.DeviceType, serialNum);
				string modelNum = vnDevice.GetModelNumber();

				sensor =
					new VnSensor(sensorId, modelNum);
				sensor.Image = DetermineDeviceDisplayIcon(vnDevice.DeviceType,
					vnDevice.GetHardwareRevision());
			}
			else
			{
				string unknownSensorId = string.Format("Unknown{0}", ++_unknownSensorCount);
				sensor =
					new VnSensor(unknownSensorId, "Unknown");
				sensor.Image = DetermineDeviceDisplayIcon(vnDevice.DeviceType, 0);
			}

			sensor.SetLowLevelAccess(vnDevice);
			_connectedSensors.Add(sensor);

			// Add support to the dictionary before we start data on the sensor!
			lock (_dataStreamListeners) { _dataStreamListeners.Add(sensor, new List<SensorPackageDataStreamListener>()); }

			AddDataStreamsForNewSensor(sensor);

			// CONFIGURE FOR EXPRESS CARD IF NEEDED
			if (vnDevice.IsExpressCard && !HasReferenceFrameSetForExpressCard(vnDevice))
			{
				// Show the UI for configuring the express card
				var configExpressCard = new ConfigureExpressCard(vnDevice);
				configExpressCard.ShowDialog();
			}

			vnDevice.AsyncDataReceived += VnDeviceAsyncDataReceived;

			sensor.SetUiProperties(CreateUiItemProperties(sensor));

			return sensor;
		}

		#endregion

		//----------------------------------------------------------------------

		#region Express Card

		/// <summary>
		/// Sets the reference frame rotation of the device to match the location of the express card.
		/// </summary>
		/// <param name="vnDevice">The device to configure.</param>
		/// <param name="location">The side the express card sits on.</param>
		public static void ConfigureDeviceForExpressCardLocation(VnDevice vnDevice, ExpressCardLocation location)
		{
			if (location == ExpressCardLocation.LeftSide)
				vnDevice.SetReferenceFrameRotation(LeftSideRf, true);
			else if (location == ExpressCardLocation.RightSide)
				vnDevice.SetReferenceFrameRotation(RightSideRf, true);
			else
				throw new NotSupportedException();
		}

		/// <summary>
		/// Determines the express card location from a reference frame rotation.
		/// </summary>
		/// <param name="referenceFrameRotation">The reference frame rotation set on the device.</param>
		/// <returns>The matching express card location.</returns>
		public static ExpressCardLocation DetermineExpressCardLocation(Dcm referenceFrameRotation)
		{
			double[,] rotation = referenceFrameRotation.ToArray();

			if (IsSameMatrix(rotation, LeftSideRf.ToArray()))
				return ExpressCardLocation.LeftSide;

			if (IsSameMatrix(rotation, RightSideRf.ToArray()))
				return ExpressCardLocation.RightSide;

			throw new ArgumentException();
		}

		/// <summary>
		/// Compares two matrices of the same size element by element.
		/// </summary>
		private static bool IsSameMatrix(double[,] first, double[,] second)
		{
			for (int row = 0; row < first.GetLength(0); row++)
			{
				for (int col = 0; col < first.GetLength(1); col++)
				{
					if (first[row, col] != second[row, col])
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks whether the device has a reference frame rotation set that matches an express card location.
		/// </summary>
		/// <param name="vnDevice">The device to check.</param>
		/// <returns>True if a matching reference frame is set, otherwise false.</returns>
		public static bool HasReferenceFrameSetForExpressCard(VnDevice vnDevice)
		{
			try
			{
				DetermineExpressCardLocation(vnDevice.GetReferenceFrameRotation());
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		#endregion

		//----------------------------------------------------------------------

		#region IPlugIn Members

		/// <summary>
		/// Determines which device icon to use.
		/// </summary>
		/// <param name="deviceType">Type of the device.</param>
		/// <param name="hardwareRevision">The device's hardware revision.</param>
		/// <returns>The bitmap icon for the device type.</returns>
		private static Bitmap DetermineDeviceDisplayIcon(VnDeviceType deviceType,
			int hardwareRevision)
		{
			switch (deviceType)
			{
				case VnDeviceType.Vn100R:
				case VnDeviceType.Vn100R_P:
				case VnDeviceType.Vn100R_T:
					return Resources.Vn100RuggedIcon;
				case VnDeviceType.Vn100S:
				case VnDeviceType.Vn100S_GPS:
				case VnDeviceType.Vn100S_P:
				case VnDeviceType.Vn100S_P_GPS:
				case VnDeviceType.Vn100S_T_GPS:
					if (hardwareRevision < 6)
						return Resources.Vn100SmdBeforeTinCan;
					else
						return Resources.Vn100Smd;
				case VnDeviceType.Vn100S_DEVBOARD:
				case VnDeviceType.Vn100S_P_DEVBOARD:
					if (hardwareRevision < 6)
						return Resources.Vn100DevBoardBeforeTinCanIcon;
					else
						return Resources.Vn100DevBoardIcon;
				case VnDeviceType.Vn100S_P_EXPCARD:
				case VnDeviceType.Vn100S_A_EXPCARD:
					return Resources.Vn100ExpressCardIcon;
				case VnDeviceType.Vn100_BOB:
				case VnDeviceType.Vn100_P_BOB:
					return Resources.Vn100BreakoutBoardIcon;
				case VnDeviceType.Vn200S:
				case VnDeviceType.Vn200S_GPS:
					return Resources.Vn200Smd;
				case VnDeviceType.Vn200S_DEVBOARD:
				case VnDeviceType.Vn200S_GPS_DEVBOARD:
					return Resources.Vn200DevBoardIcon;
				case VnDeviceType.Vn200S_A_EXPCARD:
				case VnDeviceType.Vn200S_GPS_A_EXPCARD:
					return Resources.Vn100ExpressCardIcon;
				case VnDeviceType.Vn200T:
				case VnDeviceType.Vn200T_GPS:
					return Resources.Vn200RuggedIcon;
				case VnDeviceType.Vn200S_BOB:
				case VnDeviceType.Vn200S_GPS_BOB:
					return Resources.Vn200BreakoutBoardIcon;
				case VnDeviceType.Vn210T:
				case VnDeviceType.Vn220T:
				case VnDeviceType.Vn230T:
				case VnDeviceType.Vn250T:
				case VnDeviceType.Vn300:
					return Resources.Vn200RuggedIcon;
				case VnDeviceType.Unknown:
					return Resources.UnknownTorteDexDeviceIcon;
				default:
					throw new NotSupportedException();
			}
		}

		#endregion

		//----------------------------------------------------------------------

		#region Ui Event Handlers

		/// <summary>
		/// Command method for tuning the sensor "out".
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandTuneOutMagnetometer(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;

			// Obtain existing tuning
			Vector3 magneticBaseTuning, magneticAdaptiveTuning, accelerationAdaptiveTuning;
			vnDevice.GetVpeMagnetometerBasicTuning(out magneticBaseTuning, out magneticAdaptiveTuning, out accelerationAdaptiveTuning);

			// Set tuning to zero
			vnDevice.SetVpeMagnetometerBasicTuning(Vector3.Zero, magneticAdaptiveTuning, accelerationAdaptiveTuning, true);

			// Save to restore later
			const double tolerance = 0.001;
			if (!MathUtil.IsSame(magneticBaseTuning.X, 0, tolerance) ||
				!MathUtil.IsSame(magneticBaseTuning.Y, 0, tolerance) ||
				!MathUtil.IsSame(magneticBaseTuning.Z, 0, tolerance))
				_originalMagneticBaseTuningForSensor[sensor] = magneticBaseTuning;

			// Refresh UI
			(sensor.UiProperties as VnDeviceCachedSensorProperties).ResyncVpeMagnetometerTuning();
			StatusBarNotify.UpdateStatusBar(string.Format("{0} - Magnetometer tuned out", sensor.Name));
		}

		/// <summary>
		/// Command method for setting the gyro bias.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandSetGyroBias(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			// A device of unknown type is sent the command by a Vn100 on its stream, which does not listen and so does not wait for the answer
			Vn100 vn100 = sensor.LowLevelAccess as Vn100 ?? new Vn100((sensor.LowLevelAccess as VnDevice).AssociatedSafeSimpleStream);

			vn100.SetGryoBias(vn100.SupportsResponseToSetGryoBiasCommand && vn100 == sensor.LowLevelAccess);

			StatusBarNotify.UpdateStatusBar(string.Format("{0} - Gyro bias set", sensor.Name));
		}

		/// <summary>
		/// Command method for tuning the sensor "in".
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandTuneInMagnetometer(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;

			// Obtain existing tuning
			Vector3 magneticBaseTuning, magneticAdaptiveTuning, accelerationAdaptiveTuning;
			vnDevice.GetVpeMagnetometerBasicTuning(out magneticBaseTuning, out magneticAdaptiveTuning, out accelerationAdaptiveTuning);

			// See if the original magnetic base tuning can be recreated
			if (_originalMagneticBaseTuningForSensor.ContainsKey(sensor))
				vnDevice.SetVpeMagnetometerBasicTuning(
					_originalMagneticBaseTuningForSensor[sensor],
					magneticAdaptiveTuning,
					accelerationAdaptiveTuning,
					true);
			else
			{
				const double tolerance = 0.001;
				if (MathUtil.IsSame(magneticBaseTuning.X, 0, tolerance) &&
					MathUtil.IsSame(magneticBaseTuning.Y, 0, tolerance) &&
					MathUtil.IsSame(magneticBaseTuning.Z, 0, tolerance))
				{
					Vector3 factoryDefaultMagTuningValues =
						vnDevice.FactoryDefaultVpeMagnetometerBaseTuning;
					vnDevice.SetVpeMagnetometerBasicTuning(factoryDefaultMagTuningValues,
						magneticAdaptiveTuning,
						accelerationAdaptiveTuning,
						true);
				}
				else
					vnDevice.SetVpeMagnetometerBasicTuning(
						magneticBaseTuning,
						magneticAdaptiveTuning,
						accelerationAdaptiveTuning,
						true);
			}

			// Refresh UI
			(sensor.UiProperties as VnDeviceCachedSensorProperties).ResyncVpeMagnetometerTuning();
			StatusBarNotify.UpdateStatusBar(string.Format("{0} - Magnetometer tuned in", sensor.Name));
		}

		/// <summary>
		/// Command method for taring the sensor.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandTare(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice device = sensor.LowLevelAccess as VnDevice;
			//only the VN100 supports Tare
			if (device.IsVn100)
			{
				(device as Vn100).Tare(true);
				StatusBarNotify.UpdateStatusBar(string.Format("{0} tared", sensor.Name));
			}
			else
			{
				//shouldn't get here
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Command method for pausing streaming on the device.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandPauseAsyncDataOutput(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice device = sensor.LowLevelAccess as VnDevice;
			device.PauseAsyncDataOutput(true);
			StatusBarNotify.UpdateStatusBar(string.Format("{0} asychronous data output paused.", sensor.Name));
		}

		/// <summary>
		/// Command method for resuming streaming on the device.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandResumeAsyncDataOutput(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice device = sensor.LowLevelAccess as VnDevice;
			device.ResumeAsyncDataOutput(true);
			StatusBarNotify.UpdateStatusBar(string.Format("{0} asychronous data output resumed.", sensor.Name));
		}

		/// <summary>
		/// Command method for writing settings to nonvolatile memory before close.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandWriteSettingsToSensorMemory(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice device = sensor.LowLevelAccess as VnDevice;
			device.WriteSettings(true);
			StatusBarNotify.UpdateStatusBar(string.Format("{0} settings written to non-volatile memory", sensor.Name));
		}

		/// <summary>
		/// Command method for resetting the device.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandReset(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;

			vnDevice.Reset(true);

			StatusBarNotify.UpdateStatusBar(string.Format("{0} reset", sensor.Name));

			// Now we need to reconnect to the device using the assumption the baudrate cached in
			// the sensor is the baudrate stored in the sensor's memory. If it's not then the user
			// will be given options to connect or to determine what the baudrate actually is.
			bool reconnectionWasSuccessful = false;
			try
			{
				vnDevice.GetModelNumber();
				reconnectionWasSuccessful = true;
			}
			catch (TimeoutException)
			{
			}

			if (!reconnectionWasSuccessful)
			{
				DialogResult selection = KryptonMessageBox.Show(
					"Unable to reconnect with the sensor after reset. This is usually a result of the baudrate Sensor Explorer was connected to the sensor is different from the baudrate saved in the sensor's non-volatile memory.\n\nWould you like Sensor Explorer to attempt determining the sensor's baudrate and reconnecting with the sensor?",
					"Unable To Reconnect",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);
				if (selection == DialogResult.Yes)
				{
					reconnectionWasSuccessful = vnDevice.FindSensorWithUnknownBaudrate();
					if (!reconnectionWasSuccessful)
						KryptonMessageBox.Show(
							"Sensor Explorer was unable to connect to the sensor and it will be removed from the program.",
							"Unable To Reconnect",
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
				}
				else
					Program.DisconnectSensorFromSystem(sensor);
			}

			// Correct UI properties to reflect changes made to device as part of this command
			if (reconnectionWasSuccessful)
			{
				// Tell UI Item Properties to re-sync
				var frUiItemProperties = sensor.UiProperties;
				if (frUiItemProperties != null)
					frUiItemProperties.ResyncProperties();
			}
		}

		/// <summary>
		/// Command method for resetting device settings to defaults.
		/// </summary>
		/// <param name="sender">The command requestor.</param>
		/// <param name="args">The event arguments.</param>
		private void CommandRestoreFactorySettings(object sender, EventArgs args)
		{
			Sensor sensor = sender as Sensor;
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;

			vnDevice.RestoreFactorySettings(false);

			StatusBarNotify.UpdateStatusBar(string.Format("{0} restored to factory settings", sensor.Name));

			// Now we need to reconnect to the device using the assumption the baudrate cached in
			// the sensor is the baudrate stored in the sensor's memory. If it's not then the user
			// will be given options to connect or to determine what the baudrate actually is.
			bool reconnectionWasSuccessful = false;
			try
			{
				vnDevice.GetModelNumber();
				reconnectionWasSuccessful = true;
			}
			catch (TimeoutException)
			{
			}

			if (!reconnectionWasSuccessful)
			{
				DialogResult selection = KryptonMessageBox.Show(
					"Unable to reconnect with the sensor after factory restore at its default baudrate.\n\nWould you like Sensor Explorer to attempt determining the sensor's baudrate and reconnecting with the sensor?",
					"Unable To Reconnect",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);
				if (selection == DialogResult.Yes)
				{
					reconnectionWasSuccessful = vnDevice.FindSensorWithUnknownBaudrate();
					if (!reconnectionWasSuccessful)
						KryptonMessageBox.Show(
							"Sensor Explorer was unable to connect to the sensor and it will be removed from the program.",
							"Unable To Reconnect",
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
				}
				else
					Program.DisconnectSensorFromSystem(sensor);
			}

			// Correct UI properties to reflect changes made to device as part of this command
			if (reconnectionWasSuccessful)
			{
				// Tell UI Item Properties to re-sync
				var frUiItemProperties = sensor.UiProperties;
				if (frUiItemProperties != null)
					frUiItemProperties.ResyncProperties();
			}
		}

		#endregion

		//----------------------------------------------------------------------

		#region Streaming data handling

		private IEnumerable<String> GetStandardDataStreamsForVn100(Version firmwareVersion)
		{
			return new List<String>()
			{
				"Attitude",
				"YawPitchRoll",
				"Quaternion",
				"DirectionCosineMatrix",
				"YawPitchRollUncertainty",
				"Acceleration",
				"Magnetic",
				"AngularRate",
				"UncompensatedAcceleration",
				"UncompensatedMagnetic",
				"UncompensatedAngularRate",
				"Temperature",
				"Pressure",
				"ImuStatus",
				"VpeStatus",
				"SensorSaturation",
				"TimeStartup",
				"TimeSyncIn",
				"SyncInCount",
				"DeltaTime",
				"DeltaTheta",
				"DeltaVelocity",
				"AccelerationNed",
				"LinearAccelerationBody",
				"LinearAccelerationNed",
				"MagneticNed"
			};
		}

		private IEnumerable<String> GetStandardDataStreamsForVn200()
		{
			return new List<String>()
			{
				"Attitude",
				"YawPitchRoll",
				"Quaternion",
				"DirectionCosineMatrix",
				"YawPitchRollUncertainty",
				"Acceleration",
				"Magnetic",
				"AngularRate",
				"UncompensatedAcceleration",
				"UncompensatedMagnetic",
				"UncompensatedAngularRate",
				"Temperature",
				"Pressure",
				"Position",
				"EstimatedPositionLla",
				"EstimatedPositionEcef",
				"EstimatedVelocityBody",
				"EstimatedVelocityNed",
				"EstimatedVelocityEcef",
				"EstimatedPositionUncertainty",
				"EstimatedVelocityUncertainty",
				"GpsTow",
				"GpsTowNs",
				"GpsWeek",
				"GpsPositionLla",
				"GpsPositionEcef",
				"GpsVelocityNed",
				"GpsVelocityEcef",
				"GpsPositionUncertainty",
				"GpsVelocityUncertainty",
				"GpsTimeUncertainty",
				"GpsFix",
				"NumberOfSatellites",
				"ImuStatus",
				"VpeStatus",
				"InsStatus",
				"SensorSaturation",
				"TimeStartup",
				"TimeSyncIn",
				"SyncInCount",
				"DeltaTime",
				"DeltaTheta",
				"DeltaVelocity",
				"TimeGps",
				"TimeGpsPps",
				"TimeUtc",
				"AccelerationNed",
				"LinearAccelerationBody",
				"LinearAccelerationNed",
				"AccelerationEcef",
				"LinearAccelerationEcef",
				"MagneticNed",
				"MagneticEcef",
				"GpsPositionAccuracyEcef",
				"EstimatedAttitudeUncertainty"
			};
		}

		private IEnumerable<String> GetStandardDataStreamsForVn300()
		{
			return new List<String>()
			{
				"Attitude",
				"YawPitchRoll",
				"Quaternion",
				"DirectionCosineMatrix",
				"YawPitchRollUncertainty",
				"Acceleration",
				"Magnetic",
				"AngularRate",
				"UncompensatedAcceleration",
				"UncompensatedMagnetic",
				"UncompensatedAngularRate",
				"Temperature",
				"Pressure",
				"Position",
				"EstimatedPositionLla",
				"EstimatedPositionEcef",
				"EstimatedVelocityBody",
				"EstimatedVelocityNed",
				"EstimatedVelocityEcef",
				"EstimatedPositionUncertainty",
				"EstimatedVelocityUncertainty",
				"GpsTow",
				"GpsTowNs",
				"GpsWeek",
				"GpsPositionLla",
				"GpsPositionEcef",
				"GpsVelocityNed",
				"GpsVelocityEcef",
				"GpsPositionUncertainty",
				"GpsVelocityUncertainty",
				"GpsTimeUncertainty",
				"GpsFix",
				"NumberOfSatellites",
				"ImuStatus",
				"VpeStatus",
				"InsStatus",
				"SensorSaturation",
				"TimeStartup",
				"TimeSyncIn",
				"SyncInCount",
				"DeltaTime",
				"DeltaTheta",
				"DeltaVelocity",
				"TimeGps",
				"TimeGpsPps",
				"TimeUtc",
				"AccelerationNed",
				"LinearAccelerationBody",
				"LinearAccelerationNed",
				"AccelerationEcef",
				"LinearAccelerationEcef",
				"MagneticNed",
				"MagneticEcef",
				"GpsPositionAccuracyEcef",
				"EstimatedAttitudeUncertainty"
			};
		}



		private void AddDataStreamsForNewSensor(VnSensor sensor)
		{
			VnDevice vnDevice = sensor.LowLevelAccess as VnDevice;
			// Determine the data streams to associate with the device
			List<String> dstsPresent = new List<string>();
			if (vnDevice.IsVn100)
				dstsPresent.AddRange(GetStandardDataStreamsForVn100(vnDevice.GetFirmwareVersion()));
			else if (vnDevice.IsVn200)
				dstsPresent.AddRange(GetStandardDataStreamsForVn200());
			else if (vnDevice.IsVn300)
				dstsPresent.AddRange(GetStandardDataStreamsForVn300());
			else if (vnDevice.DeviceType == VnDeviceType.Unknown)
				dstsPresent.AddRange(GetStandardDataStreamsForVn200()); // Assume it's a VN200!
			else
				throw new NotSupportedException();

			// Create and associate the new data streams with the device
			var dataStreams = (from dst in dstsPresent select CreateDataStream(dst, sensor)).ToList();
			foreach (DataStream ds in dataStreams)
				ds.Source = sensor;

			// Add these DataStreams
			sensor.AddNewDataStreams(dataStreams);
		}


		private static DataStream CreateDataStream(string dataStreamType, Sensor sensor)
		{
			var device = sensor.LowLevelAccess as VnDevice;
			string magUnits = "Gauss";
			try { magUnits = device.SupportsGaussUnitsForMagneticMeasurements ? "Gauss" : "n/a"; }
			catch (NotImplementedException) { }

			switch (dataStreamType)
			{
				case "Attitude":
					return new DataStream("Attitude", typeof(Attitude), "n/a", sensor.SensorId, 0);
				case "YawPitchRoll":
					return new DataStream("YawPitchRoll", typeof(YawPitchRoll), "degs", sensor.SensorId, 0);
				case "Quaternion":
					return new DataStream("Quaternion", typeof(Quaternion), "n/a", sensor.SensorId, 0);
				case "DirectionCosineMatrix":
					return new DataStream("DirectionCosineMatrix", typeof(Dcm), "n/a", sensor.SensorId, 0);
				case "Acceleration":
					return new DataStream("Acceleration", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "Magnetic":
					return new DataStream("Magnetic", typeof(Vector3), magUnits, sensor.SensorId, 0);
				case "AngularRate":
					return new DataStream("AngularRate", typeof(Vector3), "degs/s", sensor.SensorId, 0);
				case "UncompensatedAngularRate":
					return new DataStream("UncompensatedAngularRate", typeof(Vector3), "degs/s", sensor.SensorId, 0);
				case "Temperature":
					return new DataStream("Temperature", typeof(double), "C", sensor.SensorId, 0);
				case "Position":
					return new DataStream("Position", typeof(Location), "n/a", sensor.SensorId, 0);
				case "GpsTow":
					return new DataStream("GpsTow", typeof(double), "s", sensor.SensorId, 0);
				case "GpsWeek":
					return new DataStream("GpsWeek", typeof(ushort), "week", sensor.SensorId, 0);
				case "InsStatus":
					return new DataStream("InsStatus", typeof(InsStatus), "n/a", sensor.SensorId, 0);
				case "Pressure":
					return new DataStream("Pressure", typeof(double), "kPa", sensor.SensorId, 0);
				case "GpsFix":
					return new DataStream("GpsFix", typeof(CompositeData.GpsFixType), "n/a", sensor.SensorId, 0);
				case "NumberOfSatellites":
					return new DataStream("NumberOfSatellites", typeof(byte), "n/a", sensor.SensorId, 0);
				case "OnBoardTimer":
					return new DataStream("OnBoardTimer", typeof(int), "n/a", sensor.SensorId, 0);
				case "TimeStartup":
					return new DataStream("TimeStartup", typeof(ulong), "nanoseconds", sensor.SensorId, 0);
				case "TimeSyncIn":
					return new DataStream("TimeSyncIn", typeof(ulong), "nanoseconds", sensor.SensorId, 0);
				case "DeltaTime":
					return new DataStream("DeltaTime", typeof(float), "n/a", sensor.SensorId, 0);
				case "DeltaTheta":
					return new DataStream("DeltaTheta", typeof(Vector3), "degs", sensor.SensorId, 0);
				case "DeltaVelocity":
					return new DataStream("DeltaVelocity", typeof(Vector3), "m/s", sensor.SensorId, 0);
				case "VpeStatus":
					return new DataStream("VpeStatus", typeof(ushort), "n/a", sensor.SensorId, 0);
				case "SyncInCount":
					return new DataStream("SyncInCount", typeof(uint), "n/a", sensor.SensorId, 0);
				case "ImuStatus":
					return new DataStream("ImuStatus", typeof(ushort), "n/a", sensor.SensorId, 0);
				case "UncompensatedAcceleration":
					return new DataStream("UncompensatedAcceleration", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "UncompensatedMagnetic":
					return new DataStream("UncompensatedMagnetic", typeof(Vector3), magUnits, sensor.SensorId, 0);
				case "SensorSaturation":
					return new DataStream("SensorSaturation", typeof(CompositeData.SensorSaturation), "n/a", sensor.SensorId, 0);
				case "AccelerationNed":
					return new DataStream("AccelerationNed", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "LinearAccelerationBody":
					return new DataStream("LinearAccelerationBody", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "LinearAccelerationNed":
					return new DataStream("LinearAccelerationNed", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "TimeGps":
					return new DataStream("TimeGps", typeof(ulong), "nanoseconds", sensor.SensorId, 0);
				case "TimeGpsPps":
					return new DataStream("TimeGpsPps", typeof(ulong), "nanoseconds", sensor.SensorId, 0);
				case "TimeUtc":
					return new DataStream("TimeUtc", typeof(DateTime), "n/a", sensor.SensorId, 0);
				case "GpsPositionLla":
					return new DataStream("GpsPositionLla", typeof(Vector3), "deg/deg/m", sensor.SensorId, 0);
				case "GpsPositionEcef":
					return new DataStream("GpsPositionEcef", typeof(Vector3), "m", sensor.SensorId, 0);
				case "GpsVelocityNed":
					return new DataStream("GpsVelocityNed", typeof(Vector3), "m/s", sensor.SensorId, 0);
				case "GpsVelocityEcef":
					return new DataStream("GpsVelocityEcef", typeof(Vector3), "m/s", sensor.SensorId, 0);
				case "GpsPositionUncertainty":
					return new DataStream("GpsPositionUncertainty", typeof(Vector3), "m", sensor.SensorId, 0);
				case "GpsVelocityUncertainty":
					return new DataStream("GpsVelocityUncertainty", typeof(float), "m/s", sensor.SensorId, 0);
				case "GpsTimeUncertainty":
					return new DataStream("GpsTimeUncertainty", typeof(float), "sec", sensor.SensorId, 0);
				case "YawPitchRollUncertainty":
					return new DataStream("YawPitchRollUncertainty", typeof(Vector3), "deg", sensor.SensorId, 0);
				case "EstimatedPositionLla":
					return new DataStream("EstimatedPositionLla", typeof(Vector3), "deg/deg/m", sensor.SensorId, 0);
				case "EstimatedPositionEcef":
					return new DataStream("EstimatedPositionEcef", typeof(Vector3), "m", sensor.SensorId, 0);
				case "EstimatedVelocityBody":
					return new DataStream("EstimatedVelocityBody", typeof(Vector3), "m/s", sensor.SensorId, 0);
				case "EstimatedVelocityNed":
					return new DataStream("EstimatedVelocityNed", typeof(Vector3), "m/s", sensor.SensorId, 0);
				case "EstimatedVelocityEcef":
					return new DataStream("EstimatedVelocityEcef", typeof(Vector3), "m/s", sensor.SensorId, 0);
				case "MagneticNed":
					return new DataStream("MagneticNed", typeof(Vector3), magUnits, sensor.SensorId, 0);
				case "AccelerationEcef":
					return new DataStream("AccelerationEcef", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "LinearAccelerationEcef":
					return new DataStream("LinearAccelerationEcef", typeof(Vector3), "m/s^2", sensor.SensorId, 0);
				case "MagneticEcef":
					return new DataStream("MagneticEcef", typeof(Vector3), magUnits, sensor.SensorId, 0);
				case "EstimatedPositionUncertainty":
					return new DataStream("EstimatedPositionUncertainty", typeof(float), "m", sensor.SensorId, 0);
				case "EstimatedVelocityUncertainty":
					return new DataStream("EstimatedVelocityUncertainty", typeof(float), "m", sensor.SensorId, 0);
				case "GpsPositionAccuracyEcef":
					return new DataStream("GpsPositionAccuracyEcef", typeof(Vector3), "m", sensor.SensorId, 0);
				case "GpsTowNs":
					return new DataStream("GpsTowNs", typeof(ulong), "nanoseconds", sensor.SensorId, 0);
				case "EstimatedAttitudeUncertainty":
					return new DataStream("EstimatedAttitudeUncertainty", typeof(float), "deg", sensor.SensorId, 0);
				default:
					throw new NotSupportedException("Unknown DataStream requested.");
			}
		}

		private static List<String> DetermineDataStreamTypesPresent(CompositeData data)
		{
			var dstsPresent = new List<String>();
			if (data.Attitude != null)
				dstsPresent.Add("Attitude");
			if (data.YawPitchRoll != null)
				dstsPresent.Add("YawPitchRoll");
			if (data.Quaternion != null)
				dstsPresent.Add("Quaternion");
			if (data.Dcm != null)
				dstsPresent.Add("DirectionCosineMatrix");
			if (data.Acceleration != null)
				dstsPresent.Add("Acceleration");
			if (data.Magnetic != null)
				dstsPresent.Add("Magnetic");
			if (data.AngularRate != null)
				dstsPresent.Add("AngularRate");
			if (data.AngularUncompensated != null)
				dstsPresent.Add("UncompensatedAngularRate");
			if (data.Temperature != null)
				dstsPresent.Add("Temperature");
			if (data.Position != null)
				dstsPresent.Add("Position");
			if (data.EstimatedPositionLla != null)
				dstsPresent.Add("EstimatedPositionLla");
			if (data.EstimatedVelocityNed != null)
				dstsPresent.Add("EstimatedVelocityNed");
			if (data.GpsTow != null)
				dstsPresent.Add("GpsTow");
			if (data.GpsWeek != null)
				dstsPresent.Add("GpsWeek");
			if (data.InsStatus != null)
				dstsPresent.Add("InsStatus");
			if (data.Pressure != null)
				dstsPresent.Add("Pressure");
			if (data.GpsFix != null)
				dstsPresent.Add("GpsFix");
			if (data.GpsTimeUncertainty != null)
				dstsPresent.Add("GpsTimeUncertainty");
			if (data.GpsNumSats != null)
				dstsPresent.Add("NumberOfSatellites");
			if (data.VpeStatus != null)
				dstsPresent.Add("VpeStatus");
			if (data.ImuStatus != null)
				dstsPresent.Add("ImuStatus");
			if (data.SensSat != null)
				dstsPresent.Add("SensorSaturation");
			if (data.TimeStartup != null)
				dstsPresent.Add("TimeStartup");
			if (data.TimeGps != null)
				dstsPresent.Add("TimeGps");
			if (data.TimeSyncIn != null)
				dstsPresent.Add("TimeSyncIn");
			if (data.AccelerationUncompensated != null)
				dstsPresent.Add("UncompensatedAcceleration");
			if (data.SyncInCount != null)
				dstsPresent.Add("SyncInCount");
			if (data.TimeGpsPps != null)
				dstsPresent.Add("TimeGpsPps");
			if (data.GpsTowNs != null)
				dstsPresent.Add("GpsTowNs");
			if (data.UtcTime != null)
				dstsPresent.Add("TimeUtc");
			if (data.MagneticUncompensated != null)
				dstsPresent.Add("UncompensatedMagnetic");
			if (data.MagneticNed != null)
				dstsPresent.Add("MagneticNed");
			if (data.AccelerationNed != null)
				dstsPresent.Add("AccelerationNed");
			if (data.LinearAccelerationBody != null)
				dstsPresent.Add("LinearAccelerationBody");
			if (data.LinearAccelerationNed != null)
				dstsPresent.Add("LinearAccelerationNed");
			if (data.YawPitchRollUncertainty != null)
				dstsPresent.Add("YawPitchRollUncertainty");
			if (data.MagneticEcef != null)
				dstsPresent.Add("MagneticEcef");
			if (data.AccelerationEcef != null)
				dstsPresent.Add("AccelerationEcef");
			if (data.LinearAccelerationEcef != null)
				dstsPresent.Add("LinearAccelerationEcef");
			if (data.EstimatedPositionEcef != null)
				dstsPresent.Add("EstimatedPositionEcef");
			if (data.EstimatedVelocityBody != null)
				dstsPresent.Add("EstimatedVelocityBody");
			if (data.GpsPositionLla != null)
				dstsPresent.Add("GpsPositionLla");
			if (data.GpsPositionEcef != null)
				dstsPresent.Add("GpsPositionEcef");
			if (data.EstimatedVelocityEcef != null)
				dstsPresent.Add("EstimatedVelocityEcef");
			if (data.GpsVelocityNed != null)
				dstsPresent.Add("GpsVelocityNed");
			if (data.GpsVelocityEcef != null)
				dstsPresent.Add("GpsVelocityEcef");
			if (data.GpsPositionUncertaintyNed != null)
				dstsPresent.Add("GpsPositionUncertainty");
			if (data.GpsPositionAccuracyEcef != null)
				dstsPresent.Add("GpsPositionAccuracyEcef");
			if (data.GpsVelocityUncertainty != null)
				dstsPresent.Add("GpsVelocityUncertainty");
			if (data.EstimatedAttitudeUncertainty != null)
				dstsPresent.Add("EstimatedAttitudeUncertainty");
			if (data.EstimatedPositionUncertainty != null)
				dstsPresent.Add("EstimatedPositionUncertainty");
			if (data.EstimatedVelocityUncertainty != null)
				dstsPresent.Add("EstimatedVelocityUncertainty");
			if (data.DeltaTime != null)
				dstsPresent.Add("DeltaTime");
			if (data.DeltaTheta != null)
				dstsPresent.Add("DeltaTheta");
			if (data.DeltaVelocity != null)
				dstsPresent.Add("DeltaVelocity");
			return dstsPresent;
		}

		private void ProcessAsyncDataForUnknownDevice(VnDevice vnDevice, CompositeData data)
		{
			// Now create any DataStreams that weren't part of the starting support
			List<String> dstsPresent = DetermineDataStreamTypesPresent(data);
			VnSensor vnSensor = _connectedSensors.Where(x => x.LowLevelAccess == vnDevice).Single();
			IEnumerable<String> newDataStreams = from x in dstsPresent where !vnSensor.DataStreams.Any(y => y.Name == x) select x;
			var nowSupportedDataStreams = new List<DataStream>();
			foreach (String dstype in newDataStreams)
			{
				DataStream newDataStream = CreateDataStream(dstype, vnSensor);
				newDataStream.Source = vnSensor;
				nowSupportedDataStreams.Add(newDataStream);
			}

			if (nowSupportedDataStreams.Count > 0)
				vnSensor.AddNewDataStreams(nowSupportedDataStreams);

			// Now start process data for the device
			ProcessAsyncData(vnSensor, data);
		}

		private void ProcessAsyncData(Sensor sensor, CompositeData data)
		{
			var dstsPresent = new List<DataStream>();
			var objs = new List<object>();
			if (data.Attitude != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Attitude"));
				objs.Add(data.Attitude);
			}
			if (data.YawPitchRoll != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "YawPitchRoll"));
				objs.Add(data.YawPitchRoll);
			}
			if (data.Quaternion != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Quaternion"));
				objs.Add(data.Quaternion);
			}
			if (data.Dcm != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "DirectionCosineMatrix"));
				objs.Add(data.Dcm);
			}
			if (data.Acceleration != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Acceleration"));
				objs.Add(new Vector3(data.Acceleration));
			}
			if (data.Magnetic != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Magnetic"));
				objs.Add(new Vector3(data.Magnetic));
			}
			if (data.AngularRate != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "AngularRate"));
				objs.Add(new Vector3(data.AngularRate));
			}
			if (data.AngularUncompensated != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "UncompensatedAngularRate"));
				objs.Add(new Vector3(data.AngularUncompensated));
			}
			if (data.Temperature != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Temperature"));
				objs.Add(data.Temperature);
			}
			if (data.Position != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Position"));
				objs.Add(data.Position);
			}
			if (data.EstimatedPositionLla != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedPositionLla"));
				objs.Add(new Vector3(data.EstimatedPositionLla));
			}
			if (data.EstimatedVelocityNed != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedVelocityNed"));
				objs.Add(new Vector3(data.EstimatedVelocityNed));
			}
			if (data.GpsTow != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsTow"));
				objs.Add(data.GpsTow);
			}
			if (data.GpsWeek != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsWeek"));
				objs.Add(data.GpsWeek);
			}
			if (data.InsStatus != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "InsStatus"));
				objs.Add(data.InsStatus);
			}
			if (data.Pressure != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "Pressure"));
				objs.Add(data.Pressure);
			}
			if (data.GpsFix != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsFix"));
				objs.Add(data.GpsFix);
			}
			if (data.GpsTimeUncertainty != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsTimeUncertainty"));
				objs.Add(data.GpsTimeUncertainty);
			}
			if (data.GpsNumSats != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "NumberOfSatellites"));
				objs.Add(data.GpsNumSats);
			}
			if (data.VpeStatus != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "VpeStatus"));
				objs.Add(data.VpeStatus);
			}
			if (data.ImuStatus != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "ImuStatus"));
				objs.Add(data.ImuStatus);
			}
			if (data.SensSat != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "SensorSaturation"));
				objs.Add(data.SensSat);
			}
			if (data.TimeStartup != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "TimeStartup"));
				objs.Add(data.TimeStartup);
			}
			if (data.TimeGps != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "TimeGps"));
				objs.Add(data.TimeGps);
			}
			if (data.TimeSyncIn != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "TimeSyncIn"));
				objs.Add(data.TimeSyncIn);
			}

			if (data.AccelerationUncompensated != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "UncompensatedAcceleration"));
				objs.Add(data.AccelerationUncompensated);
			}
			if (data.SyncInCount != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "SyncInCount"));
				objs.Add(data.SyncInCount);
			}
			if (data.TimeGpsPps != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "TimeGpsPps"));
				objs.Add(data.TimeGpsPps);
			}
			if (data.GpsTowNs != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsTowNs"));
				objs.Add(data.GpsTowNs);
			}
			if (data.UtcTime != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "TimeUtc"));
				objs.Add(data.UtcTime);
			}
			if (data.MagneticUncompensated != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "UncompensatedMagnetic"));
				objs.Add(data.MagneticUncompensated);
			}
			if (data.MagneticNed != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "MagneticNed"));
				objs.Add(data.MagneticNed);
			}
			if (data.AccelerationNed != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "AccelerationNed"));
				objs.Add(data.AccelerationNed);
			}
			if (data.LinearAccelerationBody != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "LinearAccelerationBody"));
				objs.Add(data.LinearAccelerationBody);
			}
			if (data.LinearAccelerationNed != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "LinearAccelerationNed"));
				objs.Add(data.LinearAccelerationNed);
			}
			if (data.YawPitchRollUncertainty != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "YawPitchRollUncertainty"));
				objs.Add(data.YawPitchRollUncertainty);
			}
			if (data.MagneticEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "MagneticEcef"));
				objs.Add(data.MagneticEcef);
			}
			if (data.AccelerationEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "AccelerationEcef"));
				objs.Add(data.AccelerationEcef);
			}
			if (data.LinearAccelerationEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "LinearAccelerationEcef"));
				objs.Add(data.LinearAccelerationEcef);
			}
			if (data.EstimatedPositionEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedPositionEcef"));
				objs.Add(data.EstimatedPositionEcef);
			}
			if (data.EstimatedVelocityBody != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedVelocityBody"));
				objs.Add(data.EstimatedVelocityBody);
			}
			if (data.GpsPositionLla != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsPositionLla"));
				objs.Add(data.GpsPositionLla);
			}
			if (data.GpsPositionEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsPositionEcef"));
				objs.Add(data.GpsPositionEcef);
			}
			if (data.EstimatedVelocityEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedVelocityEcef"));
				objs.Add(data.EstimatedVelocityEcef);
			}
			if (data.GpsVelocityNed != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsVelocityNed"));
				objs.Add(data.GpsVelocityNed);
			}
			if (data.GpsVelocityEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsVelocityEcef"));
				objs.Add(data.GpsVelocityEcef);
			}
			if (data.GpsPositionUncertaintyNed != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsPositionUncertainty"));
				objs.Add(data.GpsPositionUncertaintyNed);
			}
			if (data.GpsPositionAccuracyEcef != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsPositionAccuracyEcef"));
				objs.Add(data.GpsPositionAccuracyEcef);
			}
			if (data.GpsVelocityUncertainty != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "GpsVelocityUncertainty"));
				objs.Add(data.GpsVelocityUncertainty);
			}
			if (data.EstimatedAttitudeUncertainty != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedAttitudeUncertainty"));
				objs.Add(data.EstimatedAttitudeUncertainty);
			}
			if (data.EstimatedPositionUncertainty != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedPositionUncertainty"));
				objs.Add(data.EstimatedPositionUncertainty);
			}
			if (data.EstimatedVelocityUncertainty != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "EstimatedVelocityUncertainty"));
				objs.Add(data.EstimatedVelocityUncertainty);
			}
			if (data.DeltaTime != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "DeltaTime"));
				objs.Add(data.DeltaTime);
			}
			if (data.DeltaTheta != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "DeltaTheta"));
				objs.Add(data.DeltaTheta);
			}
			if (data.DeltaVelocity != null)
			{
				dstsPresent.Add(sensor.DataStreams.Single(x => x.Name == "DeltaVelocity"));
				objs.Add(data.DeltaVelocity);
			}

			List<SensorPackageDataStreamListener> listeners;
			lock (_dataStreamListeners)
			{
				if (!_dataStreamListeners.TryGetValue(sensor, out listeners))
					return;
				listeners = listeners.ToList();
			}
			foreach (SensorPackageDataStreamListener del in listeners)
				del(dstsPresent, objs);
		}

		private void VnDeviceAsyncDataReceived(object sender, VnDevice.AsyncDataReceivedEventArgs e)
		{
			VnDevice vnDevice = sender as VnDevice;
			if (vnDevice.DeviceType == VnDeviceType.Unknown)
				ProcessAsyncDataForUnknownDevice(vnDevice, e.Data);
			else
				ProcessAsyncData(
					_connectedSensors.Where(x => x.LowLevelAccess == vnDevice).Single(),
					e.Data);
		}

		#endregion

		//----------------------------------------------------------------------

		public IPollingAgent GetFilterStatusPollingAgent(Sensor sensor, IDataSystem dataSystem)
		{
			throw new NotSupportedException();
		}

		#region ConnectToVnDevice



		private VnDevice ConnectToTorteDexSensor(
			VnSerialPort vnSerialPort,
			string portNameToAttemptConnecting,
			int baudRateToAttemptConnecting,
			out string portNameActuallyConnectedTo,
			out int baudRateActuallyConnectedAt,
			bool verifyConnection = false,
			int timeout = 5000,
			bool enableRetransmits = true
		)
		{
			VnDevice ret = null;

			if (baudRateToAttemptConnecting == SerialPortOptions.AutoDetectBaudRate &&
				portNameToAttemptConnecting == SerialPortOptions.AutoDetect)
				throw new NotSupportedException();
			else if (baudRateToAttemptConnecting == SerialPortOptions.AutoDetectBaudRate &&
				portNameToAttemptConnecting != SerialPortOptions.AutoDetect)
			{
				vnSerialPort.PortName = portNameToAttemptConnecting;
				VnSerialPort.DevicePortPair devicePortPair = vnSerialPort.ScanPort();
				if (devicePortPair == null)
					throw new IOException(
						string.Format("TorteDex device was not detected on {0}.", portNameToAttemptConnecting));
				portNameActuallyConnectedTo = devicePortPair.ComPortName;
				baudRateActuallyConnectedAt = devicePortPair.ComPortBaudrate;
				return ConnectToTorteDexSensor(vnSerialPort,
					portNameActuallyConnectedTo, baudRateActuallyConnectedAt,
					out portNameActuallyConnectedTo, out baudRateActuallyConnectedAt,
					verifyConnection, timeout, enableRetransmits);
			}
			else if (baudRateToAttemptConnecting != SerialPortOptions.AutoDetectBaudRate &&
				portNameToAttemptConnecting == SerialPortOptions.AutoDetect)
				throw new NotSupportedException();

			// If we get here then we can deal with known connection settings!
			// Update the items we're attempting to connect to for the out value
			portNameActuallyConnectedTo = portNameToAttemptConnecting;
			baudRateActuallyConnectedAt = baudRateToAttemptConnecting;

			if (verifyConnection)
			{
				VnDeviceType deviceType = VnDevice.DetermineDeviceType(vnSerialPort);
				Thread.Sleep(500);
				if (VnDevice.IsDeviceTypeVn100(deviceType))
					ret = new Vn100(vnSerialPort);
				else if (VnDevice.IsDeviceTypeVn200(deviceType))
					ret = new Vn200(vnSerialPort);
				else if (VnDevice.IsDeviceTypeVn300(deviceType))
					ret = new Vn300(vnSerialPort);
				else
					return null;
				ret.DeviceType = deviceType;
			}
			else
			{
				// We don't know what type of device it is because we aren't querying it
				ret = new VnDevice(vnSerialPort);
				ret.DeviceType = VnDeviceType.Unknown;
			}

			ret.ResponseTimeout = timeout;
			ret.RetransmitsEnabled = enableRetransmits;

			ret.Connect();
			// Verify the connection does in fact work!
			if (!verifyConnection)
				return ret;

			try { ret.GetSerialNumber(); }
			catch (TimeoutException)
			{
				ret.Disconnect();
				throw new TimeoutException("No TorteDex devices detected.");
			}

			return ret;
		}

		private static void PerformComPortOptimizationCheckAndFix(string comPortName)
		{
			if (!VnSerialPort.DetermineIfComPortIsOptimized(comPortName))
			{
				DialogResult selection = KryptonMessageBox.Show(
					"Sensor Explorer has detected the requested COM port is not fully optimized for communication and may result in significant lag on displayed data.\n\nWould you like Sensor Explorer to optimize the COM port?\n\n(Note: Microsoft Windows may prompt you for permission to perform the optimization steps.)",
					"Unoptimized Connection",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning);
				if (selection == DialogResult.Yes)
				{
					// Relaunch this program in helper mode with elevation to optimize the COM port.
					Process optimizerProc = new Process();
					optimizerProc.StartInfo.UseShellExecute = true;
					optimizerProc.StartInfo.Verb = "runas"; // Request elevation
					optimizerProc.StartInfo.FileName = AppUtils.GetAbsolutePath("Sensor Explorer.exe");
					optimizerProc.StartInfo.Arguments = string.Format("HELPER {0}", comPortName);
					try
					{
						optimizerProc.Start();
						optimizerProc.WaitForExit();
					}
					catch (System.ComponentModel.Win32Exception)
					{
						// Don't do anything if the user cancel's the prompt!
					}
				}
			}
		}

		#endregion
	}
}
