/*
 * Runs the magnetic hard/soft iron calibration wizard as a modal dialog and passes requests
 * between it and the calibration model. PerformCalibration connects the view's requests and the
 * model's completion and progress events to handlers, then blocks in ShowDialog until the view
 * closes. For the newer method, starting calibration copies the user's latitude and longitude to
 * the model and starts a half-second UI timer that pushes live parameters and counts into the
 * view. When the model completes or processing is stopped, the soft iron part of the parameter
 * array is transposed in place, stored on the program for later writing, and shown as results.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Tools.Terminal;
using TorteDex.Algorithms;

namespace TorteDex.SensorExplorer.Algorithms
{
    internal class HardSoftIronCalController
    {
        /// <summary>
        /// Custom numeric format with an explicit sign and six decimals in scientific notation; for
        /// example 1.5 gives "+1.500000E+00" and -0.02 gives "-2.000000E-02".
        /// </summary>
        public static string SinglePointFormat = "+0.000000E+00;-0.000000E+00";

        /// <summary>
        /// Set when the user starts calibration; quitting only aborts the model when this is true,
        /// so quitting from an earlier page leaves the model alone.
        /// </summary>
        private bool _haveStartedCalibrationProcess;

        private readonly IProgram _program;
        private HardSoftIronCalModel _model;
        private readonly bool _useNewCalMethod;
        private HardSoftIronCalWizard _view;
        /// <summary>
        /// Its interval and Tick handler are only set when a calibration using the newer method
        /// starts; the quit, finish, stop and reference-frame error paths stop it for that method.
        /// </summary>
        private System.Windows.Forms.Timer _updateRealtimeHsiTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Selects the older or newer calibration method, and the wizard view is built to match
        /// that choice.
        /// </summary>
        public HardSoftIronCalController(IProgram program, HardSoftIronCalModel model, bool useNewCalMethod = false)
        {
            _program = program;
            _model = model;
            _useNewCalMethod = useNewCalMethod;
            
            _view = new HardSoftIronCalWizard(useNewCalMethod);
        }

        /// <summary>
        /// Always uses the newer method and passes the given latitude and longitude to the wizard.
        /// </summary>
        public HardSoftIronCalController(IProgram program, HardSoftIronCalModel model, double latitude, double longitude)
        {
            _program = program;
            _model = model;
            _useNewCalMethod = true;

            _view = new HardSoftIronCalWizard(latitude, longitude);
        }

        /// <summary>
        /// Handlers must be attached before ShowDialog, because ShowDialog does not return until
        /// the view closes and every later interaction arrives through these events.
        /// Percent-complete progress is only subscribed for the older method; the newer one reports
        /// progress through the timer instead.
        /// </summary>
        public void PerformCalibration()
        {
            if (!_useNewCalMethod)
            {
                _model.PercentCompleteUpdatedEvent += Model_PercentCompleteUpdatedEvent;
            }

            _model.CalibrationComplete += Model_CalibrationComplete;
            _view.StartCalibrationRequested += _view_StartCalibrationRequested;

            
            _view.QuitRequested += _view_QuitRequested;
            _view.WriteParametersRequested += _view_WriteParametersRequested;
            _view.CopyParametersToClipboardRequested += _view_CopyParametersToClipboardRequested;
            _view.StopProcessingRequested += ViewStopProcessingRequested;
            _view.FinishedRequested += _view_FinishedRequested;
            _view.RequestExportDataSet += ViewOnRequestExportDataSet;

            _view.ShowDialog();
        }

        private void ViewOnRequestExportDataSet(object sender, EventArgs eventArgs)
        {
            // The raw-data feed is stopped, then half a second passes on the UI thread before the
            // stored measurement lists and communication log are read and exported.
            _model.StopListeningToRawData();
            Thread.Sleep(500);
            ExportDataSet(_view.UserSuppliedLatitude, _view.UserSuppliedLongitude, _model.CalibrationParameters, _model.GetNewHsiCal(), _model.GetCommunicationLog());
        }

        /// <summary>
        /// Writes a tab-separated text report: the coordinates, the twelve computed parameters as
        /// three rows of three soft iron values plus one hard iron value, one row per stored
        /// magnetic and attitude sample, and the rendered communication log. computedParams needs
        /// at least twelve entries, and the attitude list needs at least as many entries as the
        /// magnetic list. Cancelling the save dialog writes nothing.
        /// </summary>
        internal static void ExportDataSet(double latitude, double longitude, double[] computedParams, NewMagneticHardSoftIronCalibration newHsiCal, TerminalSystem.SentReceiveData[] commLog)
        {
            string format = "+0.000000E+00;-0.000000E+00";

            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.DefaultExt = "dat";
            saveDialog.Filter = "3D HSI Data File (*.dat)|*.dat";
            
            if (saveDialog.ShowDialog() != DialogResult.OK) return;

            StreamWriter sw = new StreamWriter(saveDialog.OpenFile());

            sw.WriteLine("[3D Hard/Soft Iron Data File]");
            sw.WriteLine();
            sw.WriteLine("(Latitude, Longitude)");
            // Coordinates use the default double formatting of the current culture, not the fixed
            // format used for the samples.
            sw.WriteLine(latitude + ", " + longitude);
            sw.WriteLine();
            
            sw.WriteLine("(Computed HSI Values)");
            // Row i holds parameters 3i to 3i+2, followed by parameter 9+i after a double tab; for
            // example, the second row is parameters 3, 4, 5 and 10.
            sw.WriteLine("{0}\t{1}\t{2}\t\t{3}", computedParams[0], computedParams[1], computedParams[2], computedParams[9]);
            sw.WriteLine("{0}\t{1}\t{2}\t\t{3}", computedParams[3], computedParams[4], computedParams[5], computedParams[10]);
            sw.WriteLine("{0}\t{1}\t{2}\t\t{3}", computedParams[6], computedParams[7], computedParams[8], computedParams[11]);
            sw.WriteLine();
            sw.WriteLine("(CMV Values)");
            sw.WriteLine("Magnetic.X\tMagnetic.Y\tMagnetic.Z\tYawPitchRoll.Yaw\tYawPitchRoll.Pitch\tYawPitchRoll.Roll");

            // Show CMV axis values 
            var magMeasList = newHsiCal.GetStoredMagForEndProcessing();
            var yprList = newHsiCal.GetStoredYprForEndProcessing();
            // Both lists are read by the same index, which pairs each magnetic measurement with
            // the attitude stored at that position.
            for (int i = 0; i < magMeasList.Count; i++)
            {
                Vector3 mag = magMeasList[i];
                YawPitchRoll ypr = yprList[i];
                sw.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", mag[0].ToString(format), mag[1].ToString(format), mag[2].ToString(format), ypr.YawInDegs.ToString(format), ypr.PitchInDegs.ToString(format), ypr.RollInDegs.ToString(format));
            }

            sw.WriteLine();
            sw.WriteLine("(Communication Log)");
            bool? dataPacketPreScan;
            bool responsePacketVerificationError;
            // The log is rendered with the terminal's display conversion; the two out results it
            // produces are not written to the file.
            string asciiHexText = TerminalSystem.ConvertToTerminalDisplay(commLog, null, out dataPacketPreScan, false, out responsePacketVerificationError);
            sw.WriteLine(asciiHexText);
            sw.Close();
        }

        /// <summary>
        /// Builds clipboard text from the current local time, the sensor serial number, and each
        /// parameter on its own CRLF-terminated line in SinglePointFormat, in the order the array
        /// currently holds. Passing true keeps the text on the clipboard after the application
        /// exits.
        /// </summary>
        private void _view_CopyParametersToClipboardRequested(object sender, EventArgs e)
        {
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append(DateTime.Now.ToString() + "\r\n");
            sBuilder.Append(_model.SensorSn + "\r\n");
            foreach (double coefficient in _model.CalibrationParameters)
            {
                sBuilder.Append(coefficient.ToString(SinglePointFormat) + "\r\n");
            }

            Clipboard.SetDataObject(sBuilder.ToString(), true);
        }

        private void _view_WriteParametersRequested(object sender, EventArgs e)
        {
            // The view moves to its finished page only after the model's write call returns.
            _model.WriteCalibrationParametersToChip();
            _view.TransitionToProgramChipFinished();
        }

        private void _view_QuitRequested(object sender, EventArgs e)
        {
            if (_useNewCalMethod)
            {
                _updateRealtimeHsiTimer.Stop();
                
            }

            if (_haveStartedCalibrationProcess)
            {
                _model.AbortCalibration();
            }
            _view.Close();
        }

        /// <summary>
        /// Unlike quitting, finishing never aborts the model; it only stops the live timer and
        /// closes the view.
        /// </summary>
        private void _view_FinishedRequested(object sender, EventArgs e)
        {
            if (_useNewCalMethod)
            {
                _updateRealtimeHsiTimer.Stop();
            }
            _view.Close();
        }

        /// <summary>
        /// Can be raised from a non-UI thread; Invoke re-enters this handler on the view's thread
        /// and waits for it, so the parameter update and page change happen on the UI thread.
        /// </summary>
        private void Model_CalibrationComplete(object sender, EventArgs e)
        {
            if (_view.InvokeRequired)
            {
                _view.Invoke(new EventHandler(Model_CalibrationComplete), sender, e);
            }
            else
            {
                // NOTE: Matlab reports these readings in column major format, so we need to account for that. Basically, we need to transpose the soft iron matrix
                // and get it in the correct coordinate system
                
                double[] softAndHardIronCalibrationParameters = _model.CalibrationParameters;

                // Treating parameters 0 to 8 as a 3x3 matrix stored row by row, swapping the pairs
                // (1,3), (2,6) and (5,7) mirrors it across the diagonal; for example [a b c; d e
                // f; g h i] becomes [a d g; b e h; c f i]. Entries 0, 4 and 8 and the hard iron
                // values 9 to 11 stay in place.
                double temp = softAndHardIronCalibrationParameters[1];
                softAndHardIronCalibrationParameters[1] = softAndHardIronCalibrationParameters[3];
                softAndHardIronCalibrationParameters[3] = temp;

                temp = softAndHardIronCalibrationParameters[2];
                softAndHardIronCalibrationParameters[2] = softAndHardIronCalibrationParameters[6];
                softAndHardIronCalibrationParameters[6] = temp;

                temp = softAndHardIronCalibrationParameters[5];
                softAndHardIronCalibrationParameters[5] = softAndHardIronCalibrationParameters[7];
                softAndHardIronCalibrationParameters[7] = temp;
                
                // The transposed array is stored on the program, where
                // WriteLastComputedHsiParameters reads it later to rebuild the matrix and vector.
                _program.LastComputedHsiCalibrationParameters = softAndHardIronCalibrationParameters;

                _view.UpdateCalibrationParameters(_model.CalibrationParameters);
                _view.TransitionToDisplayResults();
            }
        }

        /// <summary>
        /// Stops the live timer and the model, then runs the completion handler directly, so the
        /// results page shows whatever parameters the model holds at that point.
        /// </summary>
        private void ViewStopProcessingRequested(object sender, EventArgs e)
        {
            if (_useNewCalMethod)
            {
                _updateRealtimeHsiTimer.Stop();
            }

            _model.StopProcessing();
            Model_CalibrationComplete(this, new EventArgs());
        }

        private void _view_StartCalibrationRequested(object sender, EventArgs e)
        {
            // The flag is set before anything else, so a later quit aborts the model even if the
            // start fails.
            _haveStartedCalibrationProcess = true;

            if (!_useNewCalMethod)
            {
                // The older method starts its progress display at zero out of the requested
                // measurement count.
                _view.UpdateNumberOfMeasurements(0, _view.NumberOfMeasurements);
            }

            _view.TransitionToCalibrating();

            // DoEvents lets the view process pending messages, including painting the calibrating
            // page, before the five-second sleep below blocks the UI thread.
            Application.DoEvents();

            if (_useNewCalMethod)
            {
                _model.Latitude = _view.UserSuppliedLatitude;
                _model.Longitude = _view.UserSuppliedLongitude;

                // Every 500 ms the tick handler copies the model's current parameters and
                // processed count into the view.
                _updateRealtimeHsiTimer.Interval = 500;
                _updateRealtimeHsiTimer.Tick += UpdateRealtimeHsiTimerTick;
                _updateRealtimeHsiTimer.Start();
            }

            // The UI thread sleeps five seconds before the model is told to start, and no view
            // messages are handled during that time.
            Thread.Sleep(5000);

            try
            {
                _model.StartCalibration(_view.NumberOfMeasurements);
            }
            catch (ArgumentException ex)
            {
                // Only an ArgumentException with the message "RFR" gets a response: a message that
                // the reference frame rotation must be identity, then the view closes and the
                // timer stops. Other ArgumentExceptions are caught with no action, and other
                // exception types propagate.
                if (ex.Message == "RFR")
                {
                    MessageBox.Show("The reference frame rotation register must be set to identity. Please follow the steps below to properly configure the sensor and then try rerunning the hard/soft iron calibration algorithm.\n\n 1. Set the Reference Frame Rotation register to identity (shown below).\n\n   1 0 0\n   0 1 0\n   0 0 1\n\n 2. Save settings to the sensor's non-volitale memory.\n\n 3. Reset the sensor.\n\n 4. Rerun this algorithm.", "Reference Frame Rotation Not Identity", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _view.Close();
                    if (_useNewCalMethod)
                    {
                        _updateRealtimeHsiTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the model's current parameters and processed-measurement count and passes them to
        /// the view, going through Invoke when called off the view's thread.
        /// </summary>
        private void UpdateRealtimeHsiTimerTick(object sender, EventArgs e)
        {
            if (_view.InvokeRequired)
            {
                _view.Invoke(new VoidReturnDoubleArrayParamsDelegate(_view.UpdateRealtimeCalibrationParameters), new object[]{_model.CalibrationParameters});
                _view.Invoke(new Action<int>(_view.UpdateNumberOfMeasurementsProcessed), new object[]{_model.NumberOfMeasurementsProcessed});
            }
            else
            {
                _view.UpdateRealtimeCalibrationParameters(_model.CalibrationParameters);
                _view.UpdateNumberOfMeasurementsProcessed(_model.NumberOfMeasurementsProcessed);
            }
        }

        private delegate void Model_PercentCompleteUpdateEventDelegate(int percent);
        /// <summary>
        /// BeginInvoke posts the update to the UI thread without waiting, unlike the synchronous
        /// Invoke used by the other handlers.
        /// </summary>
        private void Model_PercentCompleteUpdatedEvent(int percent)
        {
            if (_view.InvokeRequired)
            {
                _view.BeginInvoke(new Model_PercentCompleteUpdateEventDelegate(Model_PercentCompleteUpdatedEvent), new object[]{percent});
            }
            else
            {
                if (!_useNewCalMethod)
                {
                    // Scales the percentage against the largest multiple of nine not above the
                    // requested total. With 100 measurements, 100 / 9 is 11 in integer division,
                    // so 50 percent gives 50 * 9 * 11 / 100 = 49 and 100 percent gives 99 of 100.
                    _view.UpdateNumberOfMeasurements(percent*9*(_view.NumberOfMeasurements/9)/100, _view.NumberOfMeasurements);
                }
            }
        }

        private delegate void VoidReturnVoidParamsDelegate();
        /// <summary>
        /// Matches the signature of UpdateRealtimeCalibrationParameters so it can be passed to
        /// Invoke in the tick handler.
        /// </summary>
        private delegate void VoidReturnDoubleArrayParamsDelegate(double[] a);
    }
}
