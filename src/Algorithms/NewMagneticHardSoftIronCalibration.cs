/*
 * Runs a magnetometer hard/soft-iron calibration from a stream of readings, each holding
 * yaw/pitch/roll, magnetic field and acceleration. The constructor initializes filter state
 * through HardSoftIronCalibration3d and extracts a starting matrix and vector. AddReading filters
 * readings in three stages: gravity magnitude, a one-time 90° rotation from the first valid
 * attitude, then at least 1° from the last processed one. Each accepted reading is stored and fed
 * to a filter step that refreshes the current HSI. StopProcessing marks the calibration complete
 * and replaces the HSI with a bulk result over all stored readings.
 */
using System.Collections.Generic;
using System;
using TorteDex.Algorithms.Matlab;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.ErrorSystem;

namespace TorteDex.Algorithms
{
    public class NewMagneticHardSoftIronCalibration
    {
        #region Constants and Enumerations

        /// <summary>
        /// Readings whose acceleration magnitude falls outside this window are dropped, e.g. (0, 0,
        /// 9.81) gives 9.81 and is kept, while (0, 0, 11) is discarded.
        /// </summary>
        private const double MinimumGravityMagnitude = 9.6f; // m/s2
        private const double MaximumGravityMagnitude = 10.4f; // m/s2

        private const int DefaultNumberOfMeasurements = 100;

        /// <summary>
        /// An integer firmware number below this value gets the three vector entries negated in
        /// GetCalibrationParameters.
        /// </summary>
        private const int FirstFwVersionWithHsiSignChange = 9;

        /// <summary>
        /// Indices into the data array passed to AddReading: attitude in 0–2, magnetic field in
        /// 3–5, acceleration in 6–8, so the array needs at least nine entries.
        /// </summary>
        private const int YprYLoc = 0;
        private const int YprPLoc = 1;
        private const int YprRLoc = 2;
        private const int MagXLoc = 3;
        private const int MagYLoc = 4;
        private const int MagZLoc = 5;
        private const int AccelXLoc = 6;
        private const int AccelYLoc = 7;
        private const int AccelZLoc = 8;
        public enum Status { Complete, Incomplete };
        #endregion

        #region Fields
        private readonly double _latitude;
        private readonly double _longitude;
        private readonly bool _isVn100;
        private readonly Version _fwVersion;

        /// <summary>
        /// Latched once the device has turned at least 90° from the first valid reading, and never
        /// cleared.
        /// </summary>
        private bool _haveStartedMovingTheDevice;
        /// <summary>
        /// Set to Complete only by StopProcessing; after that AddReading no longer overwrites
        /// CurrentHsiMatrix or CurrentHsiVector.
        /// </summary>
        private Status _status = Status.Incomplete;
        private double[] _calParams = new double[12];
        private int _numOfMeasurements = DefaultNumberOfMeasurements;
        public int NumberOfMeasurementsProcessed { get; private set; }
        /// <summary>
        /// Filter state and covariance. _x0 is replaced by a fresh array after every step, while
        /// the same _p0 array is passed to each step.
        /// </summary>
        private double[] _x0 = new double[HardSoftIronCalibration3d.X0Size];
        private double[] _p0 = new double[HardSoftIronCalibration3d.P0Size];
        private YawPitchRoll _firstValidMeasurementReceived;
        private YawPitchRoll _lastProcessedMeasurement;
        public Matrix CurrentHsiMatrix { get; private set; }
        public Vector3 CurrentHsiVector { get; private set; }
        /// <summary>
        /// This list also serves as the lock guarding both stored lists and the HSI updates.
        /// </summary>
        private readonly List<YawPitchRoll> _storedYprForEndProcessing = new List<YawPitchRoll>();
        private readonly List<Vector3> _storedMagForEndProcessing = new List<Vector3>();
        #endregion

        #region Properties

        public Status CalibrationStatus
        {
            get { return _status; }
        }

        public int NumberOfMeasurements
        {
            set { _numOfMeasurements = value; }
        }
        /// <summary>
        /// Flattened as the row-major matrix followed by the vector. A new array is built on every
        /// get, so GetCalibrationParameters can negate entries without changing the stored
        /// properties.
        /// </summary>
        public double[] CalibrationParameters
        {
            get { return new double[]
            {
                CurrentHsiMatrix[0,0],CurrentHsiMatrix[0,1],CurrentHsiMatrix[0,2],
                CurrentHsiMatrix[1,0],CurrentHsiMatrix[1,1],CurrentHsiMatrix[1,2],
                CurrentHsiMatrix[2,0],CurrentHsiMatrix[2,1],CurrentHsiMatrix[2,2],
                CurrentHsiVector[0],CurrentHsiVector[1],CurrentHsiVector[2]
            }; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Latitude, longitude, device type and firmware are only used later by StopProcessing. If
        /// initialization or extraction throws, the user is alerted and the exception is rethrown,
        /// so no instance is created.
        /// </summary>
        public NewMagneticHardSoftIronCalibration(double latitude, double longitude, bool isVn100, Version fwVersion)
        {
            _latitude = latitude;
            _longitude = longitude;
            _isVn100 = isVn100;
            _fwVersion = fwVersion;

            try
            {
                HardSoftIronCalibration3d.Initialize(_x0, _p0);
            }
            catch(Exception ex)
            {
                ErrorSystem.AlertUser("Error", "Error encountered when trying to initialize the 3D HSI calibration.");
                throw;
            }

            // Deriving the HSI from the initialized state makes CalibrationParameters readable
            // before any reading arrives.
            var hsiM = new Matrix(3, 3);
            var hsiV = new Vector3();
            try
            {
                HardSoftIronCalibration3d.ExtractHsi(_x0, hsiM, hsiV);
            }
            catch (Exception ex)
            {
                ErrorSystem.AlertUser("Error", string.Format("Error encountered when trying to extract the HSI parameters.\n\n_x0 = {0}\nhsiM = {1}\nhsiV = {2}", new Vector(_x0), hsiM, hsiV));
                throw;
            }
            CurrentHsiMatrix = hsiM;
            CurrentHsiVector = hsiV;
        }

        #endregion

        #region Processing Methods

        public void AddReading(double[] data)
        {
            var accelMag = Math.Sqrt(Math.Pow(data[AccelXLoc], 2) + Math.Pow(data[AccelYLoc], 2) + Math.Pow(data[AccelZLoc], 2));
            // It is important to note that this simple gravity check will only validate YPR when the device is in a valid orientation for this stage of calibration (standing up on a flat surface).
            // This means that we can't check whether we've covered a full sphere to launch into end game processing.
            if (accelMag < MinimumGravityMagnitude || accelMag > MaximumGravityMagnitude)
            {
                return;
            }

            // The first gravity-valid reading only becomes the rotation reference and is not
            // processed.
            var currentYpr = new YawPitchRoll(data[YprYLoc], data[YprPLoc], data[YprRLoc]);
            if (_firstValidMeasurementReceived == null)
            {
                _firstValidMeasurementReceived = currentYpr;
                return;
            }

            Quaternion diff;
            // For example, a reading 45° from the reference is discarded; one at 95° sets the
            // latch and continues into processing.
            if (!_haveStartedMovingTheDevice)
            {
                var curQ = MConv.YprToQuat(currentYpr);
                var firstQ = MConv.YprToQuat(_firstValidMeasurementReceived);
                diff = curQ.Subtract(firstQ);
                if (Math.Abs(diff.ComputePrincipleRotationAngleInDegs()) >= 90)
                {
                    _haveStartedMovingTheDevice = true;
                }
                else
                {
                    return;
                }
            }

            var currentQ = MConv.YprToQuat(currentYpr);
            // The very first processed reading has no predecessor and skips this check. Later
            // readings within 1° of the last processed one are discarded.
            Quaternion lastProcessedQ = _lastProcessedMeasurement == null ? null : MConv.YprToQuat(_lastProcessedMeasurement);
            if (_lastProcessedMeasurement != null && (Math.Abs(currentQ.Subtract(lastProcessedQ).ComputePrincipleRotationAngleInDegs()) < 1))
            {
                return;
            }

            // Save it for end of cal processing, under the lock that StopProcessing copies them in
            lock (_storedYprForEndProcessing)
            {
                _storedMagForEndProcessing.Add(new Vector3(data[MagXLoc], data[MagYLoc], data[MagZLoc]));
                _storedYprForEndProcessing.Add(currentYpr);
            }

            // Gravity is computed from the attitude rather than from the measured acceleration.
            // RunFilterStep writes into a new state array.
            var g = new double[3];
            HardSoftIronCalibration3d.ComputeGravityFromYpr(currentYpr.ToArray(), g);
            var newX0 = new double[HardSoftIronCalibration3d.X0Size];
            HardSoftIronCalibration3d.RunFilterStep(new[]{data[MagXLoc], data[MagYLoc], data[MagZLoc]}, g, _x0, _p0, newX0);
            _x0 = newX0;

            lock (_storedYprForEndProcessing)
            {
                // Status is checked under the lock so that a StopProcessing call that has already
                // finished keeps its bulk result instead of having it replaced by this incremental
                // one.
                if (CalibrationStatus != Status.Complete)
                {
                    var hsiM = new Matrix(3, 3);
                    var hsiV = new Vector3();
                    HardSoftIronCalibration3d.ExtractHsi(_x0, hsiM, hsiV);
                    CurrentHsiMatrix = hsiM;
                    CurrentHsiVector = hsiV;
                }
            }

            // Counts only readings that reached the filter; rejected readings do not advance it.
            ++NumberOfMeasurementsProcessed;
            _lastProcessedMeasurement = currentYpr;
        }

        public void StopProcessing()
        {
            lock (_storedYprForEndProcessing)
            {
                _status = Status.Complete;
                
                var hsiM = new Matrix(3, 3);
                var hsiV = new Vector3();

                // The device type picks the threshold, e.g. firmware 1.5 yields 1 on a VN100 but 2
                // otherwise.
                int forceVersion;
                // Call Bulk Processing
                if (_isVn100)
                {
                    if (_fwVersion < new Version("2.0"))
                        forceVersion = 1;
                    else
                        forceVersion = 2;
                }
                else
                {
                    if (_fwVersion < new Version("1.0"))
                        forceVersion = 1;
                    else
                        forceVersion = 2;
                }
                // Bulk processing works on snapshots of every stored reading together with the
                // latitude and longitude given at construction.
                HardSoftIronCalibration3d.BulkProcess(_storedMagForEndProcessing.ToArray(), _storedYprForEndProcessing.ToArray(), _latitude, _longitude, hsiM, hsiV, forceVersion);

                CurrentHsiMatrix = hsiM;
                CurrentHsiVector = hsiV;
            }
        }

        /// <summary>
        /// A non-integer string returns the parameters unchanged. For example, "8" negates indices
        /// 9–11, the vector, while "9" or higher leaves them as they are.
        /// </summary>
        public double[] GetCalibrationParameters(string firmwareVersion)
        {
            int version;
            if (!int.TryParse(firmwareVersion, out version))
            {
                return CalibrationParameters;
            }
            // Older FW versions used a positive sign
            if (version < FirstFwVersionWithHsiSignChange)
            {
                var ret = CalibrationParameters;
                for (var i = 9; i < 12; i++)
                {
                    ret[i] = -ret[i];
                }
                return ret;
            }
            return CalibrationParameters;
        }

        /// <summary>
        /// Returns the list itself rather than a copy; AddReading keeps appending to it under the
        /// lock on the YPR list.
        /// </summary>
        public List<Vector3> GetStoredMagForEndProcessing()
        {
            return _storedMagForEndProcessing;
        }

        public List<YawPitchRoll> GetStoredYprForEndProcessing()
        {
            return _storedYprForEndProcessing;
        }
        #endregion
    }
}
