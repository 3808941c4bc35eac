/*
 * Runs a four-page wizard that gathers magnetometer, accelerometer, gyro and attitude samples from
 * a connected sensor, computes 2D hard/soft iron calibration parameters from them, and lets the
 * user write, copy or export the result. Starting collection saves the sensor's baud rate, async
 * output and magnetometer compensation settings, then swaps in raw-data settings; stopping
 * restores them in reverse order, so start and stop must stay paired, which Cancel and form
 * closing also ensure. While collecting, the async handler rotates each sample into the reference
 * frame, filters it and appends it to the shared sample list. The raw serial traffic is logged
 * into a queue for the export file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Algorithms.Matlab;
using TorteDex.Common;
using TorteDex.Devices;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Tools.Terminal;
using TorteDex.Windows;

namespace TorteDex.SensorExplorer.Algorithms
{
	internal class TwoDHardSoftIronCalibrationWizard : Form
	{
		/// <summary>
		/// Collection raises the link to this rate only when the saved rate is lower; a faster link
		/// is left alone.
		/// </summary>
		private const int DataCollectionBaudrate = 115200;
		private readonly IProgram _program;
		private readonly VnDevice _dev;

		/// <summary>
		/// The three previous-settings fields are captured at start of collection and written back
		/// at stop.
		/// </summary>
		private int _prevAsyncFreq;
		private int _prevBaudRate;
		private VnDevice.AsyncOutputType _prevAsyncOutputType;
		private bool _isCollectingData;
		private double _latitude;
		private double _longitude;
		private Matrix _computedSoftIron;
		private Vector3 _computedHardIron;
		/// <summary>
		/// Magnetometer calibration state read before collection so stop can put it back exactly.
		/// </summary>
		private VnDevice.HsiMode _curHsiMode;
		private VnDevice.HsiOutput _curHsiOutput;
		private byte _curHsiConvergeRate;
		private Matrix _curCalibRotMatrix;
		private Vector _curCalibTransVector;
		/// <summary>
		/// Static, so every instance of the wizard shares one log; the two stream handlers enqueue
		/// under its lock and the export snapshots it under the same lock.
		/// </summary>
		private static readonly Queue<TerminalSystem.SentReceiveData> _sentReceiveDataQueue = new Queue<TerminalSystem.SentReceiveData>();
		private float[] _lastMagMeas = new float[3];
		/// <summary>
		/// The same two arrays go to the keep/reject filter on every sample, so any values the
		/// filter stores in them carry over to the next call.
		/// </summary>
		private readonly double[] _gravityVector = new double[3];
		private readonly double[] _deltaTheta = new double[1];
		/// <summary>
		/// Filled only by the async handler or the hidden load button; cleared by Clear and Rerun.
		/// </summary>
		private readonly List<CompositeData> _collectedData = new List<CompositeData>();
		/// <summary>
		/// Transpose of the sensor's reference frame rotation, read at start of collection and
		/// applied to every vector and attitude received.
		/// </summary>
		private Dcm _refFrameRotationTransposed;

		private IContainer components;
		private WizardPages _wizardPages;
		private TabPage tabPage3;
		private TabPage tabPage4;
		private Button _btnCancel;
		private Button _btnNext;
		private TextBox _txtIntro;
		private Button _btnClearCollectedData;
		private Button _btnStopCollectingData;
		private Button _btnStartCollectingData;
		private TextBox _txtLongitude;
		private TextBox _txtLatitude;
		private Label label2;
		private Label label1;
		private TextBox _txtCollectData;
		private Label _lblNumberOfDataPointsCollected;
		private Label label3;
		private TabPage tabPage1;
		private MatrixView _mvSoftIron;
		private MatrixView _mvHardIron;
		private Label label5;
		private Label label4;
		private Button _btnCopyParametersToClipboard;
		private Button _btnWriteParamsToSensor;
		private TextBox _txtSucessfulMessage;
		private TabPage tabPage2;
		private TextBox _txtErrorMessage;
		private Button _btnRerunWizard;
		private TextBox _txtError;
		private Button button1;
		private Button button2;
		private Button _btnExportCollectedDataSet;

		public TwoDHardSoftIronCalibrationWizard(IProgram program, VnDevice dev)
		{
			_program = program;
			_dev = dev;
			InitializeComponent();

			_txtIntro.GotFocus +=
			    TxtIntroGotFocus;
			_txtCollectData.GotFocus +=
			    TxtCollectDataGotFocus;
			_txtError.GotFocus += TxtErrorGotFocus;
			_txtErrorMessage.GotFocus += TxtErrorGotFocus;

			// Only these models report a GPS solution; a latitude within 1e-6 of zero leaves both
			// boxes empty, otherwise the format "##0.0000" turns 37.12345678 into "37.1235".
			if (_dev.IsVn200 || _dev.IsVn300)
			{
				Vector3 gpsPos = _dev.GetGpsSolutionLla().GpsPositionLla;
				if (Math.Abs(gpsPos.X) > 0.000001)
				{
					_txtLatitude.Text = gpsPos.X.ToString("##0.0000");
					_txtLongitude.Text = gpsPos.Y.ToString("##0.0000");
				}
			}
		}

		#region - wizard navigation -

		private void BtnNextClick(object sender, EventArgs e)
		{
			// Page indices follow the order tabs were added: 0 location, 1 collection, 2 results,
			// 3 error.
			switch (_wizardPages.SelectedIndex)
			{
				case 0:
					FinalizeStep1();
					break;
				case 1:
					try
					{
						FinalizeStep2();
					}
					catch (Exception ex)
					{
						// Any failure in the computation replaces the error page's text with the
						// exception message and jumps to page 3.
						_txtErrorMessage.Text = ex.Message;
						_wizardPages.SelectedIndex = 3;
					}
					break;
				case 2:
				case 3:
					Close();
					break;
			}
		}

		private void FinalizeStep2()
		{
			// The point limit is enforced here as an exception so it lands on the error page
			// through the catch in the Next handler.
			if (_collectedData.Count > 2000)
				throw new ArgumentException("Too many data points.");

			var twoDMagMagIron = new double[9];
			var twoDMagHardIron = new double[3];
			HardSoftIronCalibration2d.ComputeHsi(
				_collectedData.Select(x => x.Magnetic).ToArray(),
				_collectedData.Select(x => x.YawPitchRoll).ToArray(),
				_latitude,
				_longitude,
				twoDMagMagIron,
				twoDMagHardIron);

			// The solver's nine soft-iron values are column-major: elements 0..2 fill column 0, so
			// element 3 lands at row 0, column 1.
			_computedSoftIron = new Matrix(3, 3);
			_computedSoftIron[0, 0] = twoDMagMagIron[0];
			_computedSoftIron[1, 0] = twoDMagMagIron[1];
			_computedSoftIron[2, 0] = twoDMagMagIron[2];
			_computedSoftIron[0, 1] = twoDMagMagIron[3];
			_computedSoftIron[1, 1] = twoDMagMagIron[4];
			_computedSoftIron[2, 1] = twoDMagMagIron[5];
			_computedSoftIron[0, 2] = twoDMagMagIron[6];
			_computedSoftIron[1, 2] = twoDMagMagIron[7];
			_computedSoftIron[2, 2] = twoDMagMagIron[8];

			_computedHardIron = new Vector3(twoDMagHardIron);

			// The hard-iron vector is wrapped as a 3x1 matrix because the view displays matrices,
			// matching its 3 by 1 dimensions set in the designer.
			var hardIronForUi = new Matrix(3, 1, _computedHardIron.ToArray(), true);

			// Publishes twelve values to the program: the nine soft-iron values in solver order
			// followed by the three hard-iron values.
			var params2D = new System.Collections.Generic.List<double>(twoDMagMagIron);
			params2D.AddRange(twoDMagHardIron);
			_program.LastComputedHsiCalibrationParameters = params2D.ToArray();

			_mvSoftIron.DisplayedMatrix = _computedSoftIron;
			_mvHardIron.DisplayedMatrix = hardIronForUi;

			_wizardPages.SelectedIndex = 2;
			_btnNext.Text = "Finished";
			_btnCancel.Enabled = false;
		}

		private void FinalizeStep1()
		{
			// Parsing uses the current culture; if either value fails the wizard stays on page 0
			// and the stored values are not used.
			if (!double.TryParse(_txtLatitude.Text, out _latitude) ||
				!double.TryParse(_txtLongitude.Text, out _longitude))
			{
				MessageBox.Show(
					"The provided latitude or longitude values are not correct.",
					"Invalid Value",
					MessageBoxButtons.OK,
					MessageBoxIcon.Hand);
				return;
			}

			// Next stays disabled on the collection page until collection stops with at least one
			// point.
			_btnNext.Enabled = false;
			_wizardPages.SelectedIndex = 1;
			_sentReceiveDataQueue.Clear();
		}

		#endregion

		#region - data recording -

		private void AssociatedSafeSimpleStreamOnDataSent(object sender, Communication.StreamDataEventArgs e)
		{
			lock (_sentReceiveDataQueue)
				_sentReceiveDataQueue.Enqueue(
					new TerminalSystem.SentReceiveData(
							e.TimeStamp,
							e.Data,
							false));
		}

		private void AssociatedSafeSimpleStreamOnDataReceived(object sender, Communication.StreamDataEventArgs e)
		{
			lock (_sentReceiveDataQueue)
				_sentReceiveDataQueue.Enqueue(
					new TerminalSystem.SentReceiveData(
							e.TimeStamp,
							e.Data,
							true));
		}

		private void BtnStartCollectingDataClick(object sender, EventArgs e)
		{
			_dev.AssociatedSafeSimpleStream.DataReceived +=
				AssociatedSafeSimpleStreamOnDataReceived;
			_dev.AssociatedSafeSimpleStream.DataSent +=
				AssociatedSafeSimpleStreamOnDataSent;

			// Start of each run resets the last magnetic reading to zeros.
			_lastMagMeas = new[] { 0.0F, 0.0F, 0.0F };

			// Remember previous settings
			_prevBaudRate = _dev.GetSerialBaudrate();

			// Get current magnetometer compensation & HSI settings
			_dev.GetMagnetometerCompensation(out _curCalibRotMatrix, out _curCalibTransVector);

			_dev.GetMagnetometerBasicCalibrationControl(out _curHsiMode, out _curHsiOutput, out _curHsiConvergeRate);
			// Keeps the current HSI mode and converge rate but sets output to None, so the onboard
			// HSI does not alter the samples.
			_dev.SetMagnetometerBasicCalibrationControl(_curHsiMode, VnDevice.HsiOutput.None, _curHsiConvergeRate, true);

			 // Setup async outputs
			_refFrameRotationTransposed = _dev.GetReferenceFrameRotation().Transpose();
			_prevAsyncOutputType = _dev.GetAsyncDataOutputType();
			_prevAsyncFreq = _dev.GetAsyncDataOutputFrequency();

			if (_prevBaudRate < DataCollectionBaudrate)
				_dev.ChangeBaudrate(DataCollectionBaudrate, true);

			// Identity matrix and zero vector so incoming magnetic data carries no existing
			// compensation; the saved values are restored at stop.
			_dev.SetMagnetometerCompensation(Matrix.CreateIdentity(3), new Vector(3), true);
			// Async output is turned off while the rate changes and switched to Binary1 only after
			// all setup, so the handler subscribed below sees data produced under the new
			// settings.
			_dev.SetAsyncDataOutputType(VnDevice.AsyncOutputType.None, true);
			_dev.SetAsyncDataOutputFrequency(50, true);

			//if IMU firmware ver < 1.0, disable IMU offset correction
			if (_dev.IsVn200 && _dev.GetFirmwareVersion().CompareTo(new Version(1,0)) < 0)
			{
				var vn200 = (Vn200) _dev;
				vn200.SetInsBasicConfiguration(0, 0, 0);
				// Blocks the calling thread for five seconds after the INS configuration change
				// before output resumes.
				System.Threading.Thread.Sleep(5000);
			}
			_dev.SetAsyncDataOutputType(VnDevice.AsyncOutputType.Binary1, true);
			_dev.AsyncDataReceived += Vn100AsyncDataReceived;

			_btnStartCollectingData.Enabled = false;
			_btnStopCollectingData.Enabled = true;
			_btnClearCollectedData.Enabled = false;

			_isCollectingData = true;
		}

		private void BtnStopCollectingDataClick(object sender, EventArgs e)
		{
			// Unsubscribing first stops new samples from arriving while settings are being
			// restored.
			_dev.AsyncDataReceived -= Vn100AsyncDataReceived;

			//if IMU firmware ver < 1.0, re-enable IMU offset correction
			if (_dev.IsVn200 && _dev.GetFirmwareVersion().CompareTo(new Version(1, 0)) < 0)
			{
				var vn200 = (Vn200) _dev;
				vn200.SetInsBasicConfiguration(1, 0, 0, true);
			}
			_dev.SetMagnetometerBasicCalibrationControl(_curHsiMode, _curHsiOutput, _curHsiConvergeRate, true);
			// Restore previous settings
			_dev.SetAsyncDataOutputType(VnDevice.AsyncOutputType.None, true);
			_dev.SetAsyncDataOutputFrequency(_prevAsyncFreq, true);

			// Same test as at start, so the baud rate is changed back only when collection raised
			// it.
			if (_prevBaudRate < DataCollectionBaudrate)
				_dev.ChangeBaudrate(_prevBaudRate, true);

			_dev.SetMagnetometerCompensation(_curCalibRotMatrix, _curCalibTransVector, true);
			_dev.SetAsyncDataOutputType(_prevAsyncOutputType, true);

			// With zero samples the user can neither clear nor advance; another start is the only
			// way on.
			if (_collectedData.Count > 0)
			{
				_btnClearCollectedData.Enabled = true;
				_btnNext.Enabled = true;
			}

			_btnStartCollectingData.Enabled = true;
			_btnStopCollectingData.Enabled = false;

			_isCollectingData = false;

			_dev.AssociatedSafeSimpleStream.DataReceived -=
				AssociatedSafeSimpleStreamOnDataReceived;
			_dev.AssociatedSafeSimpleStream.DataSent -=
				AssociatedSafeSimpleStreamOnDataSent;
		}

		private void BtnClearCollectedDataClick(object sender, EventArgs e)
		{
			// Resets both the traffic log and the samples, so a later export only holds data from
			// the next run.
			_sentReceiveDataQueue.Clear();
			_collectedData.Clear();
			_btnClearCollectedData.Enabled = false;
			_btnNext.Enabled = false;
			_lblNumberOfDataPointsCollected.Text = "0";
		}

		#endregion

		#region - finishing/exiting -

		private void BtnCancelClick(object sender, EventArgs e)
		{
			// Stopping before Close restores the sensor settings and clears the flag, so the
			// closing override does not repeat the restore.
			if (_isCollectingData)
				BtnStopCollectingDataClick(null, EventArgs.Empty);

			Close();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closed in another way than Cancel (the close box): the same steps as Cancel.
			if (_isCollectingData)
				BtnStopCollectingDataClick(null, EventArgs.Empty);
			base.OnFormClosing(e);
		}

		private void BtnRerunWizardClick(object sender, EventArgs e)
		{
			// Clearing also disables Next, so after returning to page 0 the user must collect
			// again; Next is re-enabled here for the location page only.
			BtnClearCollectedDataClick(this, EventArgs.Empty);
			_wizardPages.SelectedIndex = 0;
			_btnNext.Text = "Next >>";
			_btnNext.Enabled = true;
			_btnCancel.Enabled = true;
		}

		#endregion

		#region - collecting data events -

		private void Vn100AsyncDataReceived(object sender, VnDevice.AsyncDataReceivedEventArgs e)
		{
			// Samples missing any of the three vectors are dropped silently.
			if (e.Data.Magnetic == null || e.Data.Acceleration == null || e.Data.AngularRate == null)
				return;

			var measurement = new CompositeData();
			try
			{
				measurement.Magnetic = new Vector3(_refFrameRotationTransposed.Multiply(
					e.Data.Magnetic));
				measurement.Acceleration = new Vector3(_refFrameRotationTransposed.Multiply(
					e.Data.Acceleration));
				measurement.AngularRate = new Vector3(_refFrameRotationTransposed.Multiply(
					e.Data.AngularRate));
			}
			catch (NullReferenceException)
			{
				if (e.Data == null) throw new NullReferenceException("e.Data is null");
				if (e.Data.Magnetic == null) throw new NullReferenceException("e.Data.Magnetic is null");
				if (e.Data.Acceleration == null) throw new NullReferenceException("e.Data.Acceleration is null");
				if (e.Data.AngularRate == null) throw new NullReferenceException("e.Data.AngularRate is null");
				if (_refFrameRotationTransposed == null) throw new NullReferenceException("_refFrameRotationTransposed is null");
				throw new Exception("unknown error 1");
			}
			catch
			{
				throw new Exception("unknown error 2");
			}

			try
			{
				// The attitude is rotated into the reference frame by converting yaw/pitch/roll to
				// a DCM, premultiplying by the transposed rotation and converting back.
				Dcm dcmFromYpr = MConv.YprToDcm(e.Data.YawPitchRoll);
				if (dcmFromYpr == null)
					throw new NullReferenceException(string.Format("dcmFromYpr is null, {0}", e.Data.YawPitchRoll));
				Dcm multiplied = _refFrameRotationTransposed.Multiply(dcmFromYpr);
				if (multiplied == null)
					throw new NullReferenceException("multiplied is null");
				measurement.YawPitchRoll = MConv.DcmToYpr(new Dcm(multiplied));
			}
			catch (Exception)
			{
				throw new Exception("unknown error 3");
			}

			// The filter receives attitude in degrees and the count of samples kept so far; only
			// samples it accepts are stored.
			bool shouldKeep = HardSoftIronCalibration2d.ShouldKeepMeasurement(
				measurement.Magnetic.ToArray(),
				measurement.Acceleration.ToArray(),
				measurement.AngularRate.ToArray(),
				measurement.YawPitchRoll.ToVector3InDegs().ToArray(),
				_collectedData.Count,
				_gravityVector,
				_deltaTheta);

			if (!shouldKeep)
				return;

			_collectedData.Add(measurement);

			// The label is updated through the thread-safe helper rather than by setting Text
			// directly.
			_lblNumberOfDataPointsCollected.SetPropertyThreadSafeAsync(() => _lblNumberOfDataPointsCollected.Text,
				_collectedData.Count.ToString());
		}

		#endregion

		#region - finished wizard page -

		private void BtnWriteParamsToSensorClick(object sender, EventArgs e)
		{
			// Applies the soft-iron matrix and hard-iron vector to the sensor; they only survive a
			// power cycle if the user then agrees to save.
			_dev.SetMagnetometerCompensation(_computedSoftIron, _computedHardIron, true);

			// Ask to write all settings to NVM
			var dr =
				MessageBox.Show(
					"The computed hard/soft iron calibration parameters have been " +
					"successfully written to the sensor. However, the sensor's settings have not been saved " +
					"to non-volatile memory so the parameters would be lost on power cycle.\n\n" +
					"Would you like to write ALL settings to non-volatile memory now?",
					"Commit to Non-Volatile Memory?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dr != DialogResult.Yes)
				return;

			// Saves all settings to non-volatile memory, then resets the sensor.
			_dev.WriteSettings(true);
			_dev.Reset(false);
		}

		private void BtnCopyParametersToClipboardClick(object sender, EventArgs e)
		{
			var sb = new System.Text.StringBuilder();

			sb.AppendLine(DateTime.Now.ToString());
			sb.AppendLine(_dev.GetSerialNumber());

			sb.AppendLine("[Soft Iron Matrix]");
			sb.AppendLine(_computedSoftIron.ToString());

			sb.AppendLine("[Hard Iron Vector]");
			sb.AppendLine(_computedHardIron.ToString());

			// Passing true asks the clipboard to keep the text after this application exits.
			Clipboard.SetDataObject(sb.ToString(), true);
		}

		private void BtnExportCollectedDataSetClick(object sender, EventArgs e)
		{
			// Forces a sign and six decimals in scientific notation, e.g. 12.5 becomes
			// "+1.250000E+01" and -0.003 becomes "-3.000000E-03".
			var format = "+0.000000E+00;-0.000000E+00";

			TerminalSystem.SentReceiveData[] dataLog;
			// The snapshot is taken under the same lock the stream handlers use.
			lock (_sentReceiveDataQueue)
				dataLog = _sentReceiveDataQueue.ToArray();

			var saveDialog = new SaveFileDialog
			{
				DefaultExt = "dat",
				Filter = "2D HSI Data File (*.dat)|*.dat"
			};
			if (saveDialog.ShowDialog() != DialogResult.OK)
				return;
			var fileWriter = new System.IO.StreamWriter(saveDialog.OpenFile());

			fileWriter.WriteLine("[2D Hard/Soft Iron Data File]");
			fileWriter.WriteLine();

			fileWriter.WriteLine("(Latitude, Longitude)");
			fileWriter.WriteLine(_txtLatitude.Text + ", " + _txtLongitude.Text);
			fileWriter.WriteLine();

			fileWriter.WriteLine("(Computed HSI Values)");
			// Each row pairs one soft-iron row with the matching hard-iron component.
			fileWriter.WriteLine("{0}\t{1}\t{2}\t\t{3}", _computedSoftIron[0,0], _computedSoftIron[0,1], _computedSoftIron[0,2], _computedHardIron[0]);
			fileWriter.WriteLine("{0}\t{1}\t{2}\t\t{3}", _computedSoftIron[1,0], _computedSoftIron[1,1], _computedSoftIron[1,2], _computedHardIron[1]);
			fileWriter.WriteLine("{0}\t{1}\t{2}\t\t{3}", _computedSoftIron[2,0], _computedSoftIron[2,1], _computedSoftIron[2,2], _computedHardIron[2]);
			fileWriter.WriteLine();

			fileWriter.WriteLine("(CMV Values)");
			fileWriter.WriteLine("Magnetic.X\tMagnetic.Y\tMagnetic.Z\tAcceleration.X\tAcceleration.Y\tAcceleration.Z\tUncompensatedAngularRate.X\tUncompensatedAngularRate.Y\tUncompensatedAngularRate.Z");
			foreach (var c in _collectedData)
			{
				fileWriter.WriteLine(String.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}",
					c.Magnetic[0].ToString(format),
					c.Magnetic[1].ToString(format),
					c.Magnetic[2].ToString(format),
					c.Acceleration[0].ToString(format),
					c.Acceleration[1].ToString(format),
					c.Acceleration[2].ToString(format),
					c.AngularRate[0].ToString(format),
					c.AngularRate[1].ToString(format),
					c.AngularRate[2].ToString(format)));
			}
			fileWriter.WriteLine();

			fileWriter.WriteLine("(Communication Log)");
			bool? dropped;
			bool binary;
			// The dropped and binary outputs are required by the call but not used here.
			var text = TerminalSystem.ConvertToTerminalDisplay(
				dataLog,
				null,
				out dropped,
				false,
				out binary);
			fileWriter.WriteLine(text);
			fileWriter.Close();
		}

		#endregion

		#region - text box focus crap... -

		private void TxtIntroGotFocus(object sender, EventArgs e)
		{
			_txtLatitude.Focus();
		}

		private void TxtCollectDataGotFocus(object sender, EventArgs e)
		{
			_btnStartCollectingData.Focus();
		}

		private void TxtErrorGotFocus(object sender, EventArgs e)
		{
			_btnRerunWizard.Focus();
		}

		#endregion

		/// <summary>
		/// Writes magnetic and acceleration values as six tab-separated columns with no header, the
		/// same layout the load button reads back.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			var saveDialog = new SaveFileDialog();
			if (saveDialog.ShowDialog() != DialogResult.OK)
				return;
			var fileWriter = new System.IO.StreamWriter(saveDialog.OpenFile());
			// Uses default number formatting, unlike the export file's fixed format.
			foreach (var item in _collectedData)
			{
				fileWriter.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", item.Magnetic[0], item.Magnetic[1],
					item.Magnetic[2], item.Acceleration[0], item.Acceleration[1], item.Acceleration[2]));
			}
			fileWriter.Close();
		}

		/// <summary>
		/// Replaces all collected samples with six-column rows read from a file; loaded samples
		/// carry only magnetic and acceleration, with angular rate and attitude left unset.
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
			var openDialog = new OpenFileDialog();
			if (openDialog.ShowDialog() != DialogResult.OK)
				return;
			var fileReader = new System.IO.StreamReader(openDialog.OpenFile());
			_collectedData.Clear();
			while (!fileReader.EndOfStream)
			{
				// Each line must have at least six tab-separated numbers in the current culture's
				// format, or parsing throws.
				var items = fileReader.ReadLine().Split(new[] { '\t' });
				var measurement = new CompositeData();
				measurement.Magnetic = new Vector3(double.Parse(items[0]), double.Parse(items[1]), double.Parse(items[2]));
				measurement.Acceleration = new Vector3(double.Parse(items[3]), double.Parse(items[4]), double.Parse(items[5]));
				_collectedData.Add(measurement);
			}
		}

		#region - designer -

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the four wizard pages and wires every button; both extra buttons are created
		/// hidden.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(TwoDHardSoftIronCalibrationWizard));
			var hardIronDimensions = new Vector2();
			var softIronDimensions = new Vector2();
			_btnCancel = new Button();
			_btnNext = new Button();
			_wizardPages = new WizardPages();
			tabPage3 = new TabPage();
			_txtLongitude = new TextBox();
			_txtLatitude = new TextBox();
			label2 = new Label();
			label1 = new Label();
			_txtIntro = new TextBox();
			tabPage4 = new TabPage();
			button2 = new Button();
			_lblNumberOfDataPointsCollected = new Label();
			label3 = new Label();
			_txtCollectData = new TextBox();
			_btnClearCollectedData = new Button();
			_btnStopCollectingData = new Button();
			_btnStartCollectingData = new Button();
			tabPage1 = new TabPage();
			_btnCopyParametersToClipboard = new Button();
			_btnWriteParamsToSensor = new Button();
			_txtSucessfulMessage = new TextBox();
			label5 = new Label();
			label4 = new Label();
			_mvHardIron = new MatrixView();
			_mvSoftIron = new MatrixView();
			tabPage2 = new TabPage();
			button1 = new Button();
			_txtErrorMessage = new TextBox();
			_btnRerunWizard = new Button();
			_txtError = new TextBox();
			_btnExportCollectedDataSet = new Button();
			_wizardPages.SuspendLayout();
			tabPage3.SuspendLayout();
			tabPage4.SuspendLayout();
			tabPage1.SuspendLayout();
			tabPage2.SuspendLayout();
			SuspendLayout();
			//
			// _btnCancel
			//
			_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnCancel.Location = new System.Drawing.Point(450, 346);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new System.Drawing.Size(75, 23);
			_btnCancel.TabIndex = 2;
			_btnCancel.Text = "Cancel";
			_btnCancel.UseVisualStyleBackColor = true;
			_btnCancel.Click += BtnCancelClick;
			//
			// _btnNext
			//
			_btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnNext.Location = new System.Drawing.Point(369, 346);
			_btnNext.Name = "_btnNext";
			_btnNext.Size = new System.Drawing.Size(75, 23);
			_btnNext.TabIndex = 3;
			_btnNext.Text = "Next >>";
			_btnNext.UseVisualStyleBackColor = true;
			_btnNext.Click += BtnNextClick;
			//
			// _wizardPages
			//
			_wizardPages.Appearance = TabAppearance.FlatButtons;
			_wizardPages.Controls.Add(tabPage3);
			_wizardPages.Controls.Add(tabPage4);
			_wizardPages.Controls.Add(tabPage1);
			_wizardPages.Controls.Add(tabPage2);
			_wizardPages.Location = new System.Drawing.Point(3, 3);
			_wizardPages.Name = "_wizardPages";
			_wizardPages.SelectedIndex = 0;
			_wizardPages.Size = new System.Drawing.Size(524, 341);
			_wizardPages.TabIndex = 1;
			//
			// tabPage3
			//
			tabPage3.Controls.Add(_txtLongitude);
			tabPage3.Controls.Add(_txtLatitude);
			tabPage3.Controls.Add(label2);
			tabPage3.Controls.Add(label1);
			tabPage3.Controls.Add(_txtIntro);
			tabPage3.Location = new System.Drawing.Point(4, 25);
			tabPage3.Name = "tabPage3";
			tabPage3.Padding = new Padding(3);
			tabPage3.Size = new System.Drawing.Size(516, 312);
			tabPage3.TabIndex = 0;
			tabPage3.Text = "tabPage3";
			tabPage3.UseVisualStyleBackColor = true;
			//
			// _txtLongitude
			//
			_txtLongitude.Location = new System.Drawing.Point(233, 191);
			_txtLongitude.Name = "_txtLongitude";
			_txtLongitude.Size = new System.Drawing.Size(100, 20);
			_txtLongitude.TabIndex = 5;
			//
			// _txtLatitude
			//
			_txtLatitude.Location = new System.Drawing.Point(233, 165);
			_txtLatitude.Name = "_txtLatitude";
			_txtLatitude.Size = new System.Drawing.Size(100, 20);
			_txtLatitude.TabIndex = 4;
			//
			// label2
			//
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(173, 194);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(54, 13);
			label2.TabIndex = 3;
			label2.Text = "Longitude";
			//
			// label1
			//
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(173, 168);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(45, 13);
			label1.TabIndex = 2;
			label1.Text = "Latitude";
			//
			// _txtIntro
			//
			_txtIntro.BorderStyle = BorderStyle.None;
			_txtIntro.Location = new System.Drawing.Point(6, 6);
			_txtIntro.Multiline = true;
			_txtIntro.Name = "_txtIntro";
			_txtIntro.ReadOnly = true;
			_txtIntro.Size = new System.Drawing.Size(507, 100);
			_txtIntro.TabIndex = 1;
			_txtIntro.Text = resources.GetString("_txtIntro.Text");
			//
			// tabPage4
			//
			tabPage4.Controls.Add(button2);
			tabPage4.Controls.Add(_lblNumberOfDataPointsCollected);
			tabPage4.Controls.Add(label3);
			tabPage4.Controls.Add(_txtCollectData);
			tabPage4.Controls.Add(_btnClearCollectedData);
			tabPage4.Controls.Add(_btnStopCollectingData);
			tabPage4.Controls.Add(_btnStartCollectingData);
			tabPage4.Location = new System.Drawing.Point(4, 25);
			tabPage4.Name = "tabPage4";
			tabPage4.Padding = new Padding(3);
			tabPage4.Size = new System.Drawing.Size(516, 312);
			tabPage4.TabIndex = 1;
			tabPage4.Text = "tabPage4";
			tabPage4.UseVisualStyleBackColor = true;
			//
			// button2
			//
			button2.Location = new System.Drawing.Point(290, 77);
			button2.Name = "button2";
			button2.Size = new System.Drawing.Size(75, 23);
			button2.TabIndex = 11;
			button2.Text = "button2";
			button2.UseVisualStyleBackColor = true;
			button2.Visible = false;
			button2.Click += button2_Click;
			//
			// _lblNumberOfDataPointsCollected
			//
			_lblNumberOfDataPointsCollected.AutoSize = true;
			_lblNumberOfDataPointsCollected.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			_lblNumberOfDataPointsCollected.Location = new System.Drawing.Point(335, 167);
			_lblNumberOfDataPointsCollected.Name = "_lblNumberOfDataPointsCollected";
			_lblNumberOfDataPointsCollected.Size = new System.Drawing.Size(14, 13);
			_lblNumberOfDataPointsCollected.TabIndex = 10;
			_lblNumberOfDataPointsCollected.Text = "0";
			//
			// label3
			//
			label3.AutoSize = true;
			label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			label3.Location = new System.Drawing.Point(260, 137);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(192, 13);
			label3.TabIndex = 9;
			label3.Text = "Number of Data Points Collected";
			//
			// _txtCollectData
			//
			_txtCollectData.BorderStyle = BorderStyle.None;
			_txtCollectData.Location = new System.Drawing.Point(4, 4);
			_txtCollectData.Multiline = true;
			_txtCollectData.Name = "_txtCollectData";
			_txtCollectData.ReadOnly = true;
			_txtCollectData.Size = new System.Drawing.Size(509, 81);
			_txtCollectData.TabIndex = 8;
			_txtCollectData.Text = resources.GetString("_txtCollectData.Text");
			//
			// _btnClearCollectedData
			//
			_btnClearCollectedData.Enabled = false;
			_btnClearCollectedData.Location = new System.Drawing.Point(55, 197);
			_btnClearCollectedData.Name = "_btnClearCollectedData";
			_btnClearCollectedData.Size = new System.Drawing.Size(131, 23);
			_btnClearCollectedData.TabIndex = 7;
			_btnClearCollectedData.Text = "Clear Collected Data";
			_btnClearCollectedData.UseVisualStyleBackColor = true;
			_btnClearCollectedData.Click += BtnClearCollectedDataClick;
			//
			// _btnStopCollectingData
			//
			_btnStopCollectingData.Enabled = false;
			_btnStopCollectingData.Location = new System.Drawing.Point(55, 167);
			_btnStopCollectingData.Name = "_btnStopCollectingData";
			_btnStopCollectingData.Size = new System.Drawing.Size(131, 23);
			_btnStopCollectingData.TabIndex = 6;
			_btnStopCollectingData.Text = "Stop Collecting Data";
			_btnStopCollectingData.UseVisualStyleBackColor = true;
			_btnStopCollectingData.Click += BtnStopCollectingDataClick;
			//
			// _btnStartCollectingData
			//
			_btnStartCollectingData.Location = new System.Drawing.Point(55, 137);
			_btnStartCollectingData.Name = "_btnStartCollectingData";
			_btnStartCollectingData.Size = new System.Drawing.Size(131, 23);
			_btnStartCollectingData.TabIndex = 5;
			_btnStartCollectingData.Text = "Start Collecting Data";
			_btnStartCollectingData.UseVisualStyleBackColor = true;
			_btnStartCollectingData.Click += BtnStartCollectingDataClick;
			//
			// tabPage1
			//
			tabPage1.Controls.Add(_btnExportCollectedDataSet);
			tabPage1.Controls.Add(_btnCopyParametersToClipboard);
			tabPage1.Controls.Add(_btnWriteParamsToSensor);
			tabPage1.Controls.Add(_txtSucessfulMessage);
			tabPage1.Controls.Add(label5);
			tabPage1.Controls.Add(label4);
			tabPage1.Controls.Add(_mvHardIron);
			tabPage1.Controls.Add(_mvSoftIron);
			tabPage1.Location = new System.Drawing.Point(4, 25);
			tabPage1.Name = "tabPage1";
			tabPage1.Padding = new Padding(3);
			tabPage1.Size = new System.Drawing.Size(516, 312);
			tabPage1.TabIndex = 2;
			tabPage1.Text = "tabPage1";
			tabPage1.UseVisualStyleBackColor = true;
			//
			// _btnCopyParametersToClipboard
			//
			_btnCopyParametersToClipboard.Location = new System.Drawing.Point(167, 233);
			_btnCopyParametersToClipboard.Name = "_btnCopyParametersToClipboard";
			_btnCopyParametersToClipboard.Size = new System.Drawing.Size(172, 23);
			_btnCopyParametersToClipboard.TabIndex = 8;
			_btnCopyParametersToClipboard.Text = "Copy Parameters To Clipboard";
			_btnCopyParametersToClipboard.UseVisualStyleBackColor = true;
			_btnCopyParametersToClipboard.Click += BtnCopyParametersToClipboardClick;
			//
			// _btnWriteParamsToSensor
			//
			_btnWriteParamsToSensor.Location = new System.Drawing.Point(167, 204);
			_btnWriteParamsToSensor.Name = "_btnWriteParamsToSensor";
			_btnWriteParamsToSensor.Size = new System.Drawing.Size(172, 23);
			_btnWriteParamsToSensor.TabIndex = 7;
			_btnWriteParamsToSensor.Text = "Write Parameters To Sensor";
			_btnWriteParamsToSensor.UseVisualStyleBackColor = true;
			_btnWriteParamsToSensor.Click += BtnWriteParamsToSensorClick;
			//
			// _txtSucessfulMessage
			//
			_txtSucessfulMessage.BorderStyle = BorderStyle.None;
			_txtSucessfulMessage.Location = new System.Drawing.Point(88, 42);
			_txtSucessfulMessage.Multiline = true;
			_txtSucessfulMessage.Name = "_txtSucessfulMessage";
			_txtSucessfulMessage.ReadOnly = true;
			_txtSucessfulMessage.Size = new System.Drawing.Size(331, 39);
			_txtSucessfulMessage.TabIndex = 6;
			_txtSucessfulMessage.Text = "The 2D hard/soft iron calibration was successful. The computed parameters are listed below.";
			//
			// label5
			//
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(175, 88);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(47, 13);
			label5.TabIndex = 4;
			label5.Text = "Soft Iron";
			//
			// label4
			//
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(382, 88);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(51, 13);
			label4.TabIndex = 3;
			label4.Text = "Hard Iron";
			//
			// _mvHardIron
			//
			_mvHardIron.AutoSize = true;
			_mvHardIron.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_mvHardIron.DisplayedMatrix = null;
			hardIronDimensions.X = 3;
			hardIronDimensions.Y = 1;
			_mvHardIron.DisplayedMatrixDimensions = hardIronDimensions;
			_mvHardIron.Location = new System.Drawing.Point(358, 104);
			_mvHardIron.Name = "_mvHardIron";
			_mvHardIron.Size = new System.Drawing.Size(101, 67);
			_mvHardIron.TabIndex = 2;
			//
			// _mvSoftIron
			//
			_mvSoftIron.AutoSize = true;
			_mvSoftIron.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_mvSoftIron.DisplayedMatrix = null;
			softIronDimensions.X = 3;
			softIronDimensions.Y = 3;
			_mvSoftIron.DisplayedMatrixDimensions = softIronDimensions;
			_mvSoftIron.Location = new System.Drawing.Point(48, 104);
			_mvSoftIron.Name = "_mvSoftIron";
			_mvSoftIron.Size = new System.Drawing.Size(301, 67);
			_mvSoftIron.TabIndex = 0;
			//
			// tabPage2
			//
			tabPage2.Controls.Add(button1);
			tabPage2.Controls.Add(_txtErrorMessage);
			tabPage2.Controls.Add(_btnRerunWizard);
			tabPage2.Controls.Add(_txtError);
			tabPage2.Location = new System.Drawing.Point(4, 25);
			tabPage2.Name = "tabPage2";
			tabPage2.Padding = new Padding(3);
			tabPage2.Size = new System.Drawing.Size(516, 312);
			tabPage2.TabIndex = 3;
			tabPage2.Text = "tabPage2";
			tabPage2.UseVisualStyleBackColor = true;
			//
			// button1
			//
			button1.Location = new System.Drawing.Point(393, 21);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(75, 23);
			button1.TabIndex = 11;
			button1.Text = "button1";
			button1.UseVisualStyleBackColor = true;
			button1.Visible = false;
			button1.Click += button1_Click;
			//
			// _txtErrorMessage
			//
			_txtErrorMessage.BorderStyle = BorderStyle.None;
			_txtErrorMessage.Location = new System.Drawing.Point(110, 128);
			_txtErrorMessage.Multiline = true;
			_txtErrorMessage.Name = "_txtErrorMessage";
			_txtErrorMessage.ReadOnly = true;
			_txtErrorMessage.Size = new System.Drawing.Size(317, 39);
			_txtErrorMessage.TabIndex = 10;
			_txtErrorMessage.Text = "There was an error encountered in computing the hard/soft iron calibration parameters. The error message is listed below.";
			//
			// _btnRerunWizard
			//
			_btnRerunWizard.Location = new System.Drawing.Point(172, 198);
			_btnRerunWizard.Name = "_btnRerunWizard";
			_btnRerunWizard.Size = new System.Drawing.Size(172, 23);
			_btnRerunWizard.TabIndex = 9;
			_btnRerunWizard.Text = "Rerun Hard/Soft Iron Wizard";
			_btnRerunWizard.UseVisualStyleBackColor = true;
			_btnRerunWizard.Click += BtnRerunWizardClick;
			//
			// _txtError
			//
			_txtError.BorderStyle = BorderStyle.None;
			_txtError.Location = new System.Drawing.Point(110, 65);
			_txtError.Multiline = true;
			_txtError.Name = "_txtError";
			_txtError.ReadOnly = true;
			_txtError.Size = new System.Drawing.Size(317, 39);
			_txtError.TabIndex = 8;
			_txtError.Text = "There was an error encountered in computing the hard/soft iron calibration parameters. The error message is listed below.";
			//
			// _btnExportCollectedDataSet
			//
			_btnExportCollectedDataSet.Location = new System.Drawing.Point(167, 262);
			_btnExportCollectedDataSet.Name = "_btnExportCollectedDataSet";
			_btnExportCollectedDataSet.Size = new System.Drawing.Size(172, 23);
			_btnExportCollectedDataSet.TabIndex = 9;
			_btnExportCollectedDataSet.Text = "Export Collected Data Set";
			_btnExportCollectedDataSet.UseVisualStyleBackColor = true;
			_btnExportCollectedDataSet.Click += BtnExportCollectedDataSetClick;
			//
			// TwoDHardSoftIronCalibrationWizard
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(529, 372);
			Controls.Add(_btnNext);
			Controls.Add(_btnCancel);
			Controls.Add(_wizardPages);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			Name = "TwoDHardSoftIronCalibrationWizard";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "2D Magnetic Hard/Soft Iron Calibration Wizard";
			_wizardPages.ResumeLayout(false);
			tabPage3.ResumeLayout(false);
			tabPage3.PerformLayout();
			tabPage4.ResumeLayout(false);
			tabPage4.PerformLayout();
			tabPage1.ResumeLayout(false);
			tabPage1.PerformLayout();
			tabPage2.ResumeLayout(false);
			tabPage2.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
