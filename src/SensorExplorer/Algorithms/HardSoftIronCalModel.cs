/*
 * Runs a magnetometer hard/soft iron calibration on a connected sensor. StartCalibration starts
 * logging raw traffic and builds either the new or the old calibration object, then hands off to a
 * worker thread. The worker saves the sensor's settings and puts the sensor into a calibration
 * state, then feeds async samples to the calibration object through Sensor_AsyncDataOutputReceived
 * until it reports Complete or AbortCalibration clears the flag. It then restores the settings,
 * computes the parameters, raises CalibrationComplete and signals _finishedDataProcessing.
 * WriteCalibrationParametersToChip and AbortCalibration block on that signal while pumping Windows
 * Forms messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteDex.Algorithms;
using TorteDex.Devices;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.ErrorSystem;
using TorteDex.SensorExplorer.Model.Tools.Terminal;

namespace TorteDex.SensorExplorer.Algorithms
{
    class HardSoftIronCalModel
    {
        # region Members

        /// <summary>
        /// Polled by the worker loop every 100 ms. It is cleared by the async-data handler when the
        /// status is Complete, or by AbortCalibration. Nothing sets it back to true, so an instance
        /// supports one collection run.
        /// </summary>
        bool _stillCollectingData = true;

        readonly VnDevice _sensor;
        /// <summary>
        /// Read in StartCalibration and used by the worker to choose which HSI control values to
        /// write.
        /// </summary>
        Version _firmwareVersion;

        /// <summary>
        /// Only one of these two is constructed in StartCalibration, chosen by UseNewMethod, so the
        /// other stays null. StopProcessing, NumberOfMeasurementsProcessed and the new-method paths
        /// therefore need UseNewMethod to have been true at start.
        /// </summary>
        MagneticHardSoftIronCalibration _cal;
        NewMagneticHardSoftIronCalibration _newCal;

        // The algorithm will occur in a separate thread to avoid data loss due to a timeout.
        System.Threading.Thread _calThread;
        // The array of calibration parameters.
        double[] _calParams;

        /// <summary>
        /// Auto-reset: each Set releases one waiter and then resets. The worker sets it after its
        /// last step, and the thread's finally block sets it again, even after a failure.
        /// </summary>
        System.Threading.AutoResetEvent _finishedDataProcessing = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// Sensor values captured before calibration so the worker can put them back afterwards.
        /// </summary>
        VnDevice.HsiMode _curHsiMode;
        VnDevice.HsiOutput _curHsiOutput;
        byte _curScenario;
        byte _curAhrsAiding;
        byte _curEstBaseline;
        byte _curHsiConvergeRate;
        /// <summary>
        /// Becomes true only in WriteCalibrationParametersToChip. The worker checks it before
        /// restoring the saved HSI control values.
        /// </summary>
        bool _hsiParametersWrittenToSensor;
        /// <summary>
        /// Collection rate. A lower starting baud rate is raised to this value and restored after
        /// collection.
        /// </summary>
        const int DataCollectionBaudrate = 115200;
        #endregion

        /// <summary>
        /// Must be set before StartCalibration, because that call decides which calibration object
        /// exists.
        /// </summary>
        public bool UseNewMethod { get; set; }
        /// <summary>
        /// Static, so all instances share it, and each StartCalibration clears it. The lock
        /// serializes the stream event handlers with GetCommunicationLog.
        /// </summary>
        static readonly Queue<TerminalSystem.SentReceiveData> _sentReceiveDataQueue = new Queue<TerminalSystem.SentReceiveData>();

       public HardSoftIronCalModel(VnDevice sensor)
        {
            // Only stores the device. No sensor I/O happens until StartCalibration.
            _sensor = sensor;
       
        }


        public delegate void PercentCompleteUpdatedEventHandler(int percent);

        /// <summary>
        /// Raised on the worker thread after the parameters are computed, so UI subscribers have to
        /// marshal back to their own thread.
        /// </summary>
        public event EventHandler CalibrationComplete;

        private void OnCalibrationComplete()
        {
            if (CalibrationComplete != null) CalibrationComplete(this, new EventArgs());
        }

        /// <summary>
        /// Empty until the worker has read the serial number from the sensor.
        /// </summary>
        string _sn = "";
        public string SensorSn
        {
            get { return _sn; }
        }

        /// <summary>
        /// Latitude and Longitude are passed only to the new-method calibration constructor.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// Runs on the caller's thread up to the thread start. A reference-frame rotation throws
        /// here, and the raw-log handlers already added stay subscribed until
        /// StopListeningToRawData.
        /// </summary>
        public void StartCalibration(int numOfMeasurements)
        {
            _sentReceiveDataQueue.Clear();
            _sensor.AssociatedSafeSimpleStream.DataReceived += AssociatedSafeSimpleStreamOnDataReceived;
            _sensor.AssociatedSafeSimpleStream.DataSent += AssociatedSafeSimpleStreamOnDataSent;

            _firmwareVersion = _sensor.GetFirmwareVersion();
            if (UseNewMethod)
                _newCal = new NewMagneticHardSoftIronCalibration(Latitude, Longitude, _sensor.IsVn100, _firmwareVersion);
            else
                _cal = new MagneticHardSoftIronCalibration();
            if (UseNewMethod)
                _newCal.NumberOfMeasurements = numOfMeasurements;
            else _cal.NumberOfMeasurements = numOfMeasurements;
            TorteDex.Maths.Kinematics.Dcm refFrameRotation = _sensor.GetReferenceFrameRotation();
            // Any rotation other than Dcm.NoRotation is rejected before any sensor setting is
            // changed.
            if (!refFrameRotation.Equals(TorteDex.Maths.Kinematics.Dcm.NoRotation))
            {
               throw new ArgumentException("RFR");
            }

            // Exceptions from the worker are reported through ErrorSystem instead of escaping the
            // thread.
            _calThread = new System.Threading.Thread(() =>
            {
                try
                {
                    CalibrationWorker();
                }
                catch (Exception ex)
                {
                    ErrorSystem.ErrorSystem.AlertUser("Error", "The calibration could not be completed.\n\n" + ex.Message);
                }
                finally
                {
                    // Also when the worker failed: stop collecting and release whoever waits for it
                    _sensor.AsyncDataReceived -= Sensor_AsyncDataOutputReceived;
                    // Keeps WriteCalibrationParametersToChip and AbortCalibration from waiting
                    // forever when the worker throws.
                    _finishedDataProcessing.Set();
                }
            });
            _calThread.Start();
        }

        private void AssociatedSafeSimpleStreamOnDataSent(object sender, TorteDex.Communication.StreamDataEventArgs e)
        {
            lock (_sentReceiveDataQueue)
            {
                // The last argument is false for traffic sent to the sensor; the received handler
                // below passes true.
                _sentReceiveDataQueue.Enqueue(new TerminalSystem.SentReceiveData(e.TimeStamp, e.Data, false)); 
            }
        }

        private void AssociatedSafeSimpleStreamOnDataReceived(object sender, TorteDex.Communication.StreamDataEventArgs e)
        {
            lock (_sentReceiveDataQueue)
            {
                _sentReceiveDataQueue.Enqueue(new TerminalSystem.SentReceiveData(e.TimeStamp, e.Data, true)); 
            }
        }

        /// <summary>
        /// The worker never removes these logging handlers, so the caller decides when raw logging
        /// ends.
        /// </summary>
        public void StopListeningToRawData()
        {
            _sensor.AssociatedSafeSimpleStream.DataReceived -= AssociatedSafeSimpleStreamOnDataReceived;
            _sensor.AssociatedSafeSimpleStream.DataSent -= AssociatedSafeSimpleStreamOnDataSent;
        }

        /// <summary>
        /// The order matters. Settings are read first, the sensor is put into the calibration
        /// state, and samples are collected. The settings are then restored before the parameters
        /// are computed, so a completed run leaves the sensor as it was found.
        /// </summary>
        private void CalibrationWorker()
        {
            _sn = _sensor.GetSerialNumber();
            int startingBaudrate = _sensor.GetSerialBaudrate();

            // Save presaved compensation values
            Matrix curSoftIronCompensation;
            TorteDex.Maths.LinearAlgebra.Vector curHardIronCompensation;
            // The current compensation is saved. Collection later runs with an identity matrix and
            // a zero vector, so the samples are uncompensated.
            _sensor.GetMagnetometerCompensation(out curSoftIronCompensation, out curHardIronCompensation);


            //Save present hsi configuration
            if ((_sensor.IsVn100 && _firmwareVersion >= new Version("1.1")) ||
                (_sensor.IsVn200 || _sensor.IsVn300))
            {
                // Reached for a VN100 at firmware 1.1 or later, or for any VN200 or VN300. The
                // saved converge rate is reused, while mode and output are overridden below.
                _sensor.GetMagnetometerBasicCalibrationControl(out _curHsiMode, out _curHsiOutput, out _curHsiConvergeRate);
                if ((_sensor.IsVn100 && _firmwareVersion >= new Version("2.0")) ||
                    (_sensor.IsVn200 && _firmwareVersion >= new Version("1.0")) || _sensor.IsVn300)
                {
                    // A VN100 at 2.0 or later, a VN200 at 1.0 or later, or any VN300 gets output
                    // Off. An older VN100 (1.1 up to below 2.0) gets output Body.
                    _sensor.SetMagnetometerBasicCalibrationControl(VnDevice.HsiMode.Off, VnDevice.HsiOutput.Off,
                                                                   _curHsiConvergeRate);
                }
                else
                {
                    _sensor.SetMagnetometerBasicCalibrationControl(VnDevice.HsiMode.Off, VnDevice.HsiOutput.Body,
                                                                   _curHsiConvergeRate);
                }

            }

            // Get the current values of the async output registers
            VnDevice.AsyncOutputType prevAsyncType = _sensor.GetAsyncDataOutputType();
            // The async type and frequency are saved here and restored after collection.
            int prevAsyncFreq = _sensor.GetAsyncDataOutputFrequency();

            // Go faster than that, because non-new HSI method needs it
            if (startingBaudrate < DataCollectionBaudrate)
                _sensor.ChangeBaudrate(DataCollectionBaudrate, false);

            // Set calibration state
            _sensor.SetMagnetometerCompensation(Matrix.CreateIdentity(3), new Vector(3));

            // We want zero async data so we can grab packets back in the polling algorithm
            _sensor.SetAsyncDataOutputType(VnDevice.AsyncOutputType.None);
            // Output type is None while the frequency is set to 50. The type is chosen below.
            _sensor.SetAsyncDataOutputFrequency(50);

            // Determine what async data to use
            if (UseNewMethod)
            {
                if (_sensor.IsVn200 || _sensor.IsVn300)
                {
                    // The INS configuration is saved so it can be written back after collection.
                    _sensor.GetInsBasicConfiguration(out _curScenario, out _curAhrsAiding, out _curEstBaseline);
                    if (_sensor.IsVn200)
                    {
                        // Current values to turn all estimation stuff off
                        _sensor.SetInsBasicConfiguration(0, 0, 0);
                    }
                    else if (_sensor.IsVn300)
                    {
                        // Current values to turn all estimation stuff off
                        _sensor.SetInsBasicConfiguration(0, 1, 0);
                    }
                    // Wait 5 seconds, the VN200 may not be done configuring
                    System.Threading.Thread.Sleep(5000);
                }

                // Needed for new HSI cal
                _sensor.SetAsyncDataOutputType(VnDevice.AsyncOutputType.YprMagAccGyr); 
            }
            else
            {
                // The old method uses this output type, which carries the uncompensated angular
                // rate the handler requires.
                _sensor.SetAsyncDataOutputType(VnDevice.AsyncOutputType.CpfMagAccRaw);
            }

            // Subscribed only after the sensor is configured, so every sample fed to the
            // calibration reflects the calibration state.
            _sensor.AsyncDataReceived += Sensor_AsyncDataOutputReceived;

            // Collect the data
            while (_stillCollectingData)
            {
                // Progress is reported only for the old method, once per 100 ms poll.
                System.Threading.Thread.Sleep(100);
                if(!UseNewMethod)
                    OnPercentCompleteUpdatedEvent(_cal.PercentComplete);
            }

            // Done collecting data, stop the stream
            _sensor.AsyncDataReceived -= Sensor_AsyncDataOutputReceived;

            // Restore ASCII Async Output Type; Restore compensation parameters if not already done so; Set baudrate
            if ((_sensor.IsVn100 && _firmwareVersion >= new Version("1.1")) ||
                (_sensor.IsVn200 || _sensor.IsVn300))
            {
                // The saved HSI control values are written back unless
                // WriteCalibrationParametersToChip has already run.
                if (!_hsiParametersWrittenToSensor)
                    _sensor.SetMagnetometerBasicCalibrationControl(_curHsiMode, _curHsiOutput, _curHsiConvergeRate);

            }
            if (UseNewMethod && (_sensor.IsVn200 || _sensor.IsVn300))
            {
                _sensor.SetInsBasicConfiguration(_curScenario, _curAhrsAiding, _curEstBaseline);
            }
            // Output stays None through the frequency and baud changes. The saved type is applied
            // only after the original baud rate is back.
            _sensor.SetAsyncDataOutputType(VnDevice.AsyncOutputType.None);
            _sensor.SetAsyncDataOutputFrequency(prevAsyncFreq);
            if (startingBaudrate < DataCollectionBaudrate)
            {
                _sensor.ChangeBaudrate(startingBaudrate, false);
            }

            // Restore sensor to previous settings
            _sensor.SetAsyncDataOutputType(prevAsyncType);
            // The original compensation is restored. The new parameters reach the sensor only
            // through WriteCalibrationParametersToChip.
            _sensor.SetMagnetometerCompensation(curSoftIronCompensation, curHardIronCompensation);

            // We record the firmware version for association with CalParams.
            Version firmware = _sensor.GetFirmwareVersion();
            // Calculate the new calibration parameters.
            if (UseNewMethod)
                _calParams = _newCal.GetCalibrationParameters(firmware.ToString());
            else _calParams = _cal.GetCalibrationParameters(firmware.ToString());

            // Notify user of the new cal parameters
            OnCalibrationComplete();

            // Signals the waiters that the parameters are ready.
            _finishedDataProcessing.Set();
        }


        /// <summary>
        /// Waits in 200 ms slices and pumps the message loop between them, so the UI stays
        /// responsive while the worker finishes.
        /// </summary>
        public void WriteCalibrationParametersToChip()
        {
            while (!_finishedDataProcessing.WaitOne(200,false))
                System.Windows.Forms.Application.DoEvents();

            Matrix mat;
            TorteDex.Maths.LinearAlgebra.Vector vect;

            if (UseNewMethod)
            {
                vect = _newCal.CurrentHsiVector;
                mat = _newCal.CurrentHsiMatrix;
            }
            else
            {
                // Construct hsi vector from the cal parameters
                vect = new Vector(new double[] { _cal.CalibrationParameters[9], _cal.CalibrationParameters[10], _cal.CalibrationParameters[11] });

                // Construct hsi matrix from the cal parameters
                double[][] iron = new double[3][];
                for (int i = 0; i < 3; i++)
                {
                    double[] row = new double[3];
                    for (int j = 0; j < 3; j++)
                    {
                        // Row-major fill from the first nine parameters. For example, i=1 and j=2
                        // reads index 3*1+2 = 5.
                        row[j] = _calParams[3 * i + j];
                    }
                    iron[i] = row;
                }

                mat = new Matrix(iron);
            }

            // Only 100 and 200 support HSI Basic Control
            if ((_sensor.IsVn100 && _firmwareVersion.CompareTo(new Version(1, 1, 0, 0)) >= 0)
                || _sensor.IsVn200)
                    _sensor.SetMagnetometerBasicCalibrationControl(
                        VnDevice.HsiMode.Off, VnDevice.HsiOutput.Body,
                        _curHsiConvergeRate
                        );

            // Set the hsi matrix and vector
            _sensor.SetMagnetometerCompensation(mat, vect);
                        
            // Commit the hsi parameters to the chip.
            _sensor.WriteSettings();
            // Tells a later worker restore not to overwrite the HSI control written here.
            _hsiParametersWrittenToSensor = true;
        }

        /// <summary>
        /// The copy is taken under the lock, so callers get a snapshot that later stream events do
        /// not change.
        /// </summary>
        public TerminalSystem.SentReceiveData[] GetCommunicationLog()
        {
            TerminalSystem.SentReceiveData[] commLog;
            lock (_sentReceiveDataQueue)
            {
                commLog = _sentReceiveDataQueue.ToArray();
            }
            return commLog;
        }

        /// <summary>
        /// Clearing the flag ends the worker loop at its next 100 ms check. The worker still
        /// restores settings, computes parameters and raises CalibrationComplete before this
        /// returns.
        /// </summary>
        public void AbortCalibration()
        {
            // They cancelled so stop listening for async data and stop forwarding raw data

            _stillCollectingData = false;


            // Look for calibration thread resource to become available so we can begin the string of serial events
            while (!_finishedDataProcessing.WaitOne(200,false))
                System.Windows.Forms.Application.DoEvents();
        }

        public void StopProcessing()
        {
            _newCal.StopProcessing();
        }

        /// <summary>
        /// Available only when the new-method object exists.
        /// </summary>
        public int NumberOfMeasurementsProcessed
        {
            get { return _newCal.NumberOfMeasurementsProcessed; }
        }

        // Checks for bad data, collects data until it is time to stop
        private void Sensor_AsyncDataOutputReceived(object sender, VnDevice.AsyncDataReceivedEventArgs args)
        {
            // Samples missing any field the active method needs are dropped without counting.
            if (UseNewMethod)
            {
                if (args.Data.Magnetic == null || args.Data.Acceleration == null || args.Data.AngularRate == null ||
                    args.Data.YawPitchRoll == null)
                    return;
            }
            else if (args.Data.Magnetic == null || args.Data.Acceleration == null || args.Data.AngularUncompensated == null)
                    return; // Do not use bad samples!

            // The flattened order is yaw-pitch-roll (new method only), then magnetic, then
            // acceleration, then angular rate (the new method) or uncompensated angular rate (the
            // old method).
            List<double> readings = new List<double>();
            if (UseNewMethod)
                readings.AddRange(args.Data.YawPitchRoll.ToArray());
            readings.AddRange(args.Data.Magnetic.ToArray());
            readings.AddRange(args.Data.Acceleration.ToArray());
            if (UseNewMethod)
                readings.AddRange(args.Data.AngularRate.ToArray());
            else readings.AddRange(args.Data.AngularUncompensated.ToArray());

            if (UseNewMethod)
                _newCal.AddReading(readings.ToArray());
            else _cal.AddReading(readings.ToArray());

            if(UseNewMethod)
            {
                // A Complete status stops the worker's polling loop.
                if(_newCal.CalibrationStatus == NewMagneticHardSoftIronCalibration.Status.Complete)
                    _stillCollectingData = false;
            }
            else
                if (_cal.CalibrationStatus == MagneticHardSoftIronCalibration.Status.Complete)
                    _stillCollectingData = false;
        }

        /// <summary>
        /// The old method returns _calParams, which stays null until the worker has computed it.
        /// The new method builds 12 values: the nine matrix entries row by row, then the three
        /// vector entries.
        /// </summary>
        public double[] CalibrationParameters
        {
            get
            {
                try
                {
                    if(!UseNewMethod)
                        return _calParams;
                    // Package the new calibration matrix into a calibration parameters array
                    return new double[]
                           {
                               _newCal.CurrentHsiMatrix[0, 0], _newCal.CurrentHsiMatrix[0, 1], _newCal.CurrentHsiMatrix[0, 2], _newCal.CurrentHsiMatrix[1, 0],
                               _newCal.CurrentHsiMatrix[1, 1], _newCal.CurrentHsiMatrix[1, 2], _newCal.CurrentHsiMatrix[2, 0], _newCal.CurrentHsiMatrix[2, 1],
                               _newCal.CurrentHsiMatrix[2, 2],
                               _newCal.CurrentHsiVector[0], _newCal.CurrentHsiVector[1], _newCal.CurrentHsiVector[2]
                           };
                }
                catch(Exception)
                {
                    // Reports which new-method pieces are null, then rethrows the original
                    // exception.
                    ErrorSystem.ErrorSystem.AlertUser("Error", String.Format("Exception received when trying to access property Calibration Paramters.\n\n" +
                                                                             "UseNewMethod = {0}\n" +
                                                                             "Is _newCal null? {1}\n" +
                                                                             "Is _newCal.CurrentHsiMatrix null? {2}\n" +
                                                                             "Is _newCal.CurrentHsiVector null? {3}", UseNewMethod, _newCal == null, _newCal == null || _newCal.CurrentHsiMatrix == null, _newCal == null || _newCal.CurrentHsiVector == null));
                    throw;
                }
                
            }
        }

        /// <summary>
        /// Returns null when the old method was used.
        /// </summary>
        public NewMagneticHardSoftIronCalibration GetNewHsiCal()
        {
            return _newCal;
        }

        public event PercentCompleteUpdatedEventHandler PercentCompleteUpdatedEvent;

        /// <summary>
        /// Called from the worker thread, so handlers run on that thread.
        /// </summary>
        private void OnPercentCompleteUpdatedEvent(int percent)
        {
            if (PercentCompleteUpdatedEvent != null)
                PercentCompleteUpdatedEvent(percent);
        }

    }
}
