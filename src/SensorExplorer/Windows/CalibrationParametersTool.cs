/*
 * Shows 230 calibration values in a two-column grid and keeps the working copy in _calParams,
 * along with the model number and hardware revision. That copy is filled in one of two ways: by
 * reading the sensor on a pool thread, which signals _resetEvent when done while the UI thread
 * blocks on it, or by loading a file. Both paths then refresh the grid and enable Save and Write;
 * a read or write that fails on the sensor is logged and reported instead.
 * Save writes the same three fields back to a file, and every action is reported in the activity
 * log.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer.Windows
{
	/// <summary>
	/// A simple application for reading, writing, saving, and loading the VN-100's
	/// calibration parameters.
	/// </summary>
	public partial class CalibrationParametersTool : KryptonForm
	{
		private readonly Vn100 _vn100;
		/// <summary>
		/// Starts unsignalled. Each sensor action resets it, queues a worker and waits on it, so
		/// the worker's Set is what releases the UI thread.
		/// </summary>
		private readonly ManualResetEvent _resetEvent = new ManualResetEvent(false);
		/// <summary>
		/// Null until the first read or load. Save and Write start disabled in the designer and are
		/// enabled only once this has been filled.
		/// </summary>
		private double[] _calParams;
		private string _modelNumber;
		private int _hardwareRevision;
		/// <summary>
		/// What the last worker failed with, null when it finished; read after its Set.
		/// </summary>
		private Exception _workerException;

		/// <summary>
		/// Constructor to initialize the display and any necessary memory.
		/// </summary>
		/// <param name="vn100">A reference to the active VN-100 instance.</param>
		public CalibrationParametersTool(Vn100 vn100)
		{
			_vn100 = vn100;

			InitializeComponent();

			_dgvCalParams.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

			// Adds one row per index from 0 to 229, matching the fixed count that
			// UpdateCalibrationParametersDisplay writes into.
			for (var i = 0; i < 230; i++)
			{
				_dgvCalParams.Rows.Add(i, "Not Loaded");
			}

			AddLineToLog("NOTE: There are not any calibration parameters loaded into the Calibration Parameters Tool yet.");
		}

		private void BtnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void BtnReadCalibrationParameters_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			AddLineToLog("Reading calibration parameters from VN-100 sensor.");

			// Reset before queuing, so a signal left over from a previous action cannot release
			// the wait early.
			_resetEvent.Reset();
			ThreadPool.QueueUserWorkItem(ReadCalibrationParametersWorker);
			// The UI thread blocks here until the worker has filled the shared fields, so the grid
			// update below reads the finished values.
			_resetEvent.WaitOne();
			if (WorkerFailed("Unable to read calibration parameters from VN-100 sensor"))
				return;

			UpdateCalibrationParametersDisplay();

			AddLineToLog("Calibration parameters successfully read from VN-100 sensor.");
			Cursor = Cursors.Default;

			AlertUser("Calibration parameters were successfully read from the sensor.", "Success");

			UpdateControls(true);
		}

		private void UpdateCalibrationParametersDisplay()
		{
			// Needs _calParams to hold at least 230 values. A shorter array throws once i reaches
			// its length; a 200-value array, for example, fails at i = 200.
			for (var i = 0; i < 230; i++)
			{
				_dgvCalParams.Rows[i].Cells[1].Value = _calParams[i];
			}
		}

		private void BtnWriteCalibrationParameters_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			AddLineToLog("Writing calibration parameters to VN-100 sensor.");

			_resetEvent.Reset();
			ThreadPool.QueueUserWorkItem(WriteCalibrationParametersWorker);
			_resetEvent.WaitOne();
			if (WorkerFailed("Unable to write calibration parameters to VN-100 sensor"))
				return;

			AddLineToLog("Calibration parameters successfully written to VN-100 sensor.");
			Cursor = Cursors.Default;

			AlertUser("Calibration parameters have been successfully written to the sensor.", "Success");
		}

		private void BtnOpenCalibrationParameters_Click(object sender, EventArgs e)
		{
			var ofd = new OpenFileDialog
						{
							Filter = "Cal Params files (*.calparams)|*.calparams",
							Multiselect = false
						};

			if (ofd.ShowDialog() != DialogResult.OK) return;

			AddLineToLog($"Loading VN-100 calibration parameters from file '{ofd.FileName}'.");
			var loadedCalParams = new Vn100CalibrationParametersFile();
			// On a failed load the previous values, the grid and the button states are all left as
			// they were.
			if (!loadedCalParams.Load(ofd.FileName))
			{
				AddLineToLog($"Unable to load VN-100 calibration parameters from file '{ofd.FileName}'.");
				return;
			}

			_modelNumber = loadedCalParams.ModelNumber;
			_hardwareRevision = loadedCalParams.HardwareVersion;
			_calParams = loadedCalParams.CalibrationParameters;

			UpdateCalibrationParametersDisplay();

			UpdateControls(true);

			AddLineToLog($"VN-100 calibration parameters successfully loaded from file '{ofd.FileName}'");
		}

		private void BtnSaveCalibrationParameters_Click(object sender, EventArgs e)
		{
			var sfd = new SaveFileDialog
						{
							Filter = "Cal Params files (*.calparams)|*.calparams"
						};

			if (sfd.ShowDialog() != DialogResult.OK) return;

			AddLineToLog($"Saving VN-100 calibration parameters to file '{sfd.FileName}'.");
			var calParamsFile = new Vn100CalibrationParametersFile
									{
										ModelNumber = _modelNumber,
										HardwareVersion = _hardwareRevision,
										CalibrationParameters = _calParams
									};

			// A failure here is only written to the log, with no message box, and the exception
			// detail is dropped.
			try
			{
				calParamsFile.Save(sfd.FileName);
			}
			catch (Exception)
			{
				AddLineToLog($"Unable to save the VN-100 calibration parameters to file '{sfd.FileName}'.");
				return;
			}

			AddLineToLog($"Successfully saved VN-100 calibration parameters to file '{sfd.FileName}'.");
		}

		/// <summary>
		/// Both callers pass true, so once values exist Save and Write stay enabled for the life of
		/// the dialog.
		/// </summary>
		private void UpdateControls(bool calParamsLoaded)
		{
			_btnSaveCalibrationParameters.Enabled = calParamsLoaded;
			_btnWriteCalibrationParameters.Enabled = calParamsLoaded;
		}

		private void ReadCalibrationParametersWorker(object o)
		{
			// Runs on a pool thread and writes the shared fields directly; the waiting click
			// handler reads them only after Set.
			_workerException = null;
			try
			{
				_modelNumber = _vn100.GetModelNumber();
				try
				{
					_hardwareRevision = _vn100.GetHardwareRevision();
				}
				catch (Exception)
				{
					// If reading the hardware revision throws, the fixed value 4 is used instead, so
					// the read can still finish and signal.
					_hardwareRevision = 4;
				}
				_calParams = _vn100.GetAllCalibrationParameters();
			}
			catch (Exception ex)
			{
				_workerException = ex;
			}

			_resetEvent.Set();
		}

		/// <summary>
		/// After a worker's Set: when it failed, logs and reports the failure and restores the cursor.
		/// </summary>
		private bool WorkerFailed(string what)
		{
			if (_workerException == null)
				return false;
			AddLineToLog(what + ": " + _workerException.Message);
			Cursor = Cursors.Default;
			KryptonMessageBox.Show(what + ".\n\n" + _workerException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return true;
		}

		private static void AlertUser(string message, string title)
		{
			KryptonMessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void AddLineToLog(string line)
		{
			// Each entry is prefixed with "> " and ends with CRLF, so the log shows one action per
			// line.
			_tbLog.AppendText("> " + line + "\r\n");
		}
	}
}
