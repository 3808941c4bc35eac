/*
 * Runs a wizard that has the user rotate a connected sensor, records its magnetometer readings and
 * produces hard/soft iron compensation values. The constructor opens on the settings page (tab
 * index 3), fills latitude/longitude from the device's GPS when it can, and starts a background
 * thread that polls the device for orientation. OnLoad sets up the 3D view and a second thread
 * that asks for a repaint about every 30 ms. Next on the settings page builds the calibration
 * object and zones and moves to the collection page. There, START/STOP toggles
 * _collectMeasurements, which the reader thread checks before feeding readings and marking zones,
 * and the next Next shows the results. The reader thread and the paint handler share _latestYpr
 * and _zonesToTriggerAsFound under lock(this), and Cancel or closing the form stops both threads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using nii = NationalInstruments.UI.WindowsForms;
using nic = NationalInstruments.UI;

using vnm = vnse.Math;
using devices = TorteDex.Devices;
using TorteDex.Algorithms;
using TorteDex.Algorithms.Matlab;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model.Tools.Terminal;

namespace TorteDex.SensorExplorer.Algorithms
{
    /// <summary>
    /// The spherically weighted hard/soft iron calibration (SWHSI) wizard.
    /// </summary>
    partial class HardSoftIronCalibrationWizard : Form
    {
        /// <summary>
        /// Represents a quadrant of a spherical triangle that should be sampled during data collection.
        /// </summary>
        class Zone
        {
            /// <summary>
            /// The triangle ID that corresponds to our poorly-named Views object.
            /// </summary>
            public readonly uint TriangleId;

            /// <summary>
            /// Set to true once the sensor has been oriented within this zone.
            /// </summary>
            public bool ZoneFound;
            /// <summary>
            /// The normal vector to the triangle.
            /// </summary>
            public readonly vnm.vec3f Normal;

            /// <summary>
            /// Create a spherical quadrant instance.
            /// </summary>
            /// <param name="triangleId"></param>
            /// <param name="normal"></param>
            public Zone(uint triangleId, vnm.vec3f normal)
            {
                // A zone starts unfound and is marked found at most once, by the reader thread,
                // which skips found zones from then on.
                TriangleId = triangleId;
                ZoneFound = false;
                Normal = normal;
            }
        }

        private const int DataCollectionBaudrate = 115200;
        private int _prevAsyncFreq;
        private int _prevBaudRate;
        private bool _isCollectingData;
        /// <summary>
        /// Filled from the device when collection starts and written back when it stops, so the
        /// sensor keeps its earlier compensation afterwards.
        /// </summary>
        private Matrix _curSoftIronCompensation;
        private Vector _curHardIronCompensation;
        private double _latitude;
        private double _longitude;
        /// <summary>
        /// Grey (173/255 on each channel), used for every triangle at load and again whenever the
        /// division count changes.
        /// </summary>
        private readonly vnm.vec3f _initialGrayedColor = new vnm.vec3f(173f / 255f, 173f / 255f, 173f / 255f);
        private byte _curHsiConvergeRate;
        /// <summary>
        /// Each entry pairs a division count, shown in the divisions combo through DisplayMember
        /// "Item1", with half of the given angle in radians. A reading lands in a zone when its
        /// direction is closer than that to the zone normal. For 80 divisions: 18.029102° / 2 =
        /// 9.0146°, about 0.1573 rad.
        /// </summary>
        private readonly Tuple<uint, float>[] Options = new Tuple<uint, float>[]
            {
                new Tuple<uint, float> ( 20, vnm.Conv.Deg2Rad(41.810314f)/2 ),
                new Tuple<uint, float> ( 32, vnm.Conv.Deg2Rad(24.374416f)/2 ),
                new Tuple<uint, float> ( 80, vnm.Conv.Deg2Rad(18.029102f)/2 ),
                new Tuple<uint, float> ( 128, vnm.Conv.Deg2Rad(3.581785f)/2),
            };


        private float[] _lastMagMeas = new float[3];
        private readonly double[] _gravityVector = new double[3];
        private readonly double[] _deltaTheta = new double[1];
        /// <summary>
        /// Loop flag for the redraw thread; Cancel clears it.
        /// </summary>
        private bool _keepRunning = true;
        private readonly vnse.GraphicsWindow _gw = new vnse.GraphicsWindow();
        private readonly vnse.WHsiCalibrationView _hcv = new vnse.WHsiCalibrationView();
        /// <summary>
        /// Triangle ids found by the reader thread and waiting to be painted green; written and
        /// drained only under lock(this).
        /// </summary>
        private readonly Queue<uint> _zonesToTriggerAsFound = new Queue<uint>();
        /// <summary>
        /// Filled in FinalizeStep0 with one zone per view normal, so a zone's index equals its
        /// TriangleId.
        /// </summary>
        private readonly List<Zone> _zones = new List<Zone>();
        private readonly Queue<Tuple<vnm.vec3f, vnm.vec3f>> _dataToProcess = new Queue<Tuple<vnm.vec3f, vnm.vec3f>>();
        private Thread _drawThread;
        private bool _isInitialized;
        private bool _collectMeasurements;
        /// <summary>
        /// May be null; when set it receives the 12 reordered parameters from FinalizeStep2.
        /// </summary>
        private readonly Action<double[]> _saveHsiParameters;
        private NewMagneticHardSoftIronCalibration _newCal;
        /// <summary>
        /// Radians; copied from Item2 of the chosen division option when the settings page is
        /// finished.
        /// </summary>
        private float _withinZoneDelta;
        /// <summary>
        /// Seconds left before collection starts. It is decremented after each display, so a delay
        /// of N shows N down to 1.
        /// </summary>
        private uint _startDelayCountDown;
        /// <summary>
        /// A Forms timer, so its ticks and the button changes they make run on the UI thread.
        /// </summary>
        private readonly System.Windows.Forms.Timer _startDelayTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Shutdown handshake: clearing the flag ends the reader loop, and the loop then sets the
        /// event, which Cancel waits on.
        /// </summary>
        private bool _keepReadingSensorData;
        private readonly AutoResetEvent _readSensorDataThreadFinished = new AutoResetEvent(false);
        private vnm.vec3f _latestYpr;
        private bool _isGraphicsLoaded;

        /// <summary>
        /// Cause a control to be reoriented relative to its original design making it easier to change the overall dialog layout.
        /// </summary>
        public void OffsetControl(Control c, int xOffset, int yOffset)
        {
            // Point is a struct, so the offset is applied to a copy and assigned back. Changing
            // c.Location in place would not move the control.
            Point location = c.Location;
            location.Offset(xOffset, yOffset);
            c.Location = location;
        }

        private readonly devices.VnDevice _vnDevice;

        /// <summary>
        /// Create a spherically weighted hard/soft iron calibration (SWHSI) wizard.
        /// </summary>
        /// <param name="saveHsiParameters">Provides the computed hard/soft iron parameters</param>
        /// <param name="connectedVnDevice">
        /// A reference to the live connected TorteDex device. When running this wizard, it is assumed you are not trying to
        /// read data from the sensor -- this object will be used to communicate with the sensor.
        /// </param>
        public HardSoftIronCalibrationWizard(Action<double[]> saveHsiParameters, devices.VnDevice connectedVnDevice)
        {
            _saveHsiParameters = saveHsiParameters;
            _vnDevice = connectedVnDevice;
            InitializeComponent();

            _txtCollectData.GotFocus += TxtCollectDataGotFocus;
            _txtError.GotFocus += TxtErrorGotFocus;



            _txtErrorMessage.GotFocus += TxtErrorGotFocus;

            // Tab index 3 is the settings page. Pages are added as collection (0), success (1),
            // error (2) and settings (3).
            _wizardPages.SelectedIndex = 3;

            // The device is already connected, so the COM port and baud rate controls and their
            // notes are hidden. The calls below shift the remaining controls up into the gap.
            _cmbComPort.Visible = false;
            _cmbBaudrate.Visible = false;
            _lblComPort.Visible = false;
            _lblBaudrate.Visible = false;
            _txtConfigureCom.Visible = false;
            _txtLeaveBlank.Visible = false;

            OffsetControl(_cmbDivisions, 0, -130);
            OffsetControl(_lblDivisions, 0, -130);
            OffsetControl(_txtLatitudeLongitudeRequired, 0, -130);
            // The latitude/longitude fields move 50 pixels more than the notes above them because
            // the hidden leave-blank note sat between them.
            OffsetControl(_txtLatitude, 0, -180);
            OffsetControl(_txtLongitude, 0, -180);
            OffsetControl(_lblLatitude, 0, -180);
            OffsetControl(_lblLongitude, 0, -180);

            // Runs before the reader thread starts, so this GPS query does not overlap with the
            // reader's polling of _vnDevice.
            PopulateLatitudeLongitudeIfPossible();

            // The reader starts at once and only updates _latestYpr. Readings are not fed to
            // _newCal until START, which is reachable only after FinalizeStep0 has created
            // _newCal.
            StartReadSensorDataThread();

            _cmbDivisions.DisplayMember = "Item1";
            _cmbDivisions.Items.AddRange(Options);

            // Index 2 selects 80 divisions. The change handler fires here but returns early,
            // because _isGraphicsLoaded is still false until OnLoad.
            _cmbDivisions.SelectedIndex = 2;

            _startDelayTimer.Interval = 1000;
            _startDelayTimer.Tick += StartDelayTimerOnTick;
        }

        /// <summary>
        /// Compare serial ports so "COM10" sorts after "COM9".
        /// </summary>
        public static int CompareComPorts(string x, string y)
        {
            // Falls back to plain string comparison unless both names contain "COM". The number is
            // then parsed from the fourth character onward, so "COM10" vs "COM9" compares 10 with
            // 9 and returns 1.
            if (!x.Contains("COM") || !y.Contains("COM"))
                return x.CompareTo(y);

            int xval, yval;
            bool bx = int.TryParse(x.Substring(3), out xval);
            bool by = int.TryParse(y.Substring(3), out yval);

            // If only one side parses, the other keeps the value 0 from TryParse. "COMx" vs "COM3"
            // therefore compares 0 with 3 and returns -1.
            if (!bx && !by)
                return x.CompareTo(y);

            if (xval == yval)
                return 0;
            if (xval > yval)
                return 1;
            return -1;
        }

        protected override void OnLoad(EventArgs e)
        {
            _view.OpenGlPaintNeeded += ViewOnPaint;
            // The graphics window is bound to the panel's handle here, because the handle exists
            // by load time. The view is then sized to the panel, cleared to the form's back colour
            // and greyed before the redraw thread starts.
            _gw.Initialize(_view.Handle);
            _hcv.Initialize();
            _hcv.Resize(_view.Size.Width, _view.Size.Height);
            _hcv.SetClearColor(BackColor.R / 255f, BackColor.G / 255f, BackColor.B / 255f);
            _hcv.SetAllTriangleColor(_initialGrayedColor);
            _isInitialized = true;
            _isGraphicsLoaded = true;
            _drawThread = new Thread(WorkerThread);
            _drawThread.Start();
            base.OnLoad(e);
        }

        /// <summary>
        /// Copies the orientation and pending zone ids under the lock, then does the slower GL work
        /// outside it. This keeps the reader thread from waiting on rendering.
        /// </summary>
        private void ViewOnPaint(object sender, EventArgs paintEventArgs)
        {
            vnm.vec3f ypr;
            var zonesReadyToAccept = new Queue<uint>();
            lock (this)
            {
                ypr = _latestYpr;
                while (_zonesToTriggerAsFound.Count > 0)
                {
                    zonesReadyToAccept.Enqueue(_zonesToTriggerAsFound.Dequeue());
                }
            }

            while (zonesReadyToAccept.Count > 0)
            {
                // Green marks a triangle whose zone has been covered by the sensor's orientation.
                _hcv.SetTriangleColor(zonesReadyToAccept.Dequeue(), new vnm.vec3f(0, 1, 0));
            }
            _hcv.SetRotation(ypr.X, ypr.Y, ypr.Z);
            _gw.MakeCurrent();
            _hcv.Render();
            _gw.SwapBuffers();
        }

        /// <summary>
        /// About 33 repaint requests per second until Cancel clears _keepRunning. Each request ends
        /// in ViewOnPaint.
        /// </summary>
        private void WorkerThread()
        {
            while (_keepRunning)
            {
                _view.Invalidate();
                Thread.Sleep(30);
            }

        }


        /// <summary>
        /// Next depends on the page. Settings (3) starts collection, collection (0) computes
        /// results, and the success or error pages (1, 2) close the wizard, which is why the button
        /// reads "Finished" there.
        /// </summary>
        private void BtnNextClick(object sender, EventArgs e)
        {
            switch (_wizardPages.SelectedIndex)
            {
                case 0:
                    FinalizeStep2();
                    break;

                case 1:
                case 2:
                    BtnCancelClick(sender, e);
                    break;

                case 3:
                    FinalizeStep0();
                    break;
            }
        }

        private void StartReadSensorDataThread()
        {
            _keepReadingSensorData = true;
            Thread readSensorDataThread = new Thread(ReadSensorData);
            readSensorDataThread.Start();
        }

        /// <summary>
        /// The COM controls are hidden in this form, so disabling them has no visible effect.
        /// </summary>
        private void FinalizeStep0()
        {
            _cmbBaudrate.Enabled = false;
            _cmbComPort.Enabled = false;
            // ReSharper disable RedundantBoolCompare
            if (double.TryParse(_txtLatitude.Text, out _latitude) == false || double.TryParse(_txtLongitude.Text, out _longitude) == false)
            // ReSharper restore RedundantBoolCompare
            {
                // On a parse failure the wizard stays on the settings page. Parsing uses the
                // current culture, so the decimal separator must match it.
                MessageBox.Show("Unable to parse the provided latitude and longitude values. Please check that these are correct.", "Invalid Values", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _newCal = new NewMagneticHardSoftIronCalibration(_latitude, _longitude, _vnDevice.IsVn100, _vnDevice.GetFirmwareVersion());
            // The zones are built from the normals of the mesh as last set by the divisions combo,
            // which cannot change once the settings page is left.
            var normals = _hcv.GetNormals();
            for (uint triangleId = 0; triangleId < normals.Length; triangleId++)
            {
                _zones.Add(new Zone(triangleId, normals[triangleId]));
            }
            _wizardPages.SelectedIndex = 0;
            _withinZoneDelta = (_cmbDivisions.SelectedItem as Tuple<uint, float>).Item2;
            _btnNext.Enabled = false;
            // Collection starts by zeroing the sensor's compensation right away, while START on
            // the collection page only controls when readings are recorded.
            BtnStartCollectingDataClick(null, EventArgs.Empty);
        }

        private bool DoesSensorHasGpsModule()
        {
            string model = _vnDevice.GetModelNumber();
            // Only the model number prefix decides whether GPS values are queried.
            return model.StartsWith("VN-200") || model.StartsWith("VN-300");
        }

        private void PopulateLatitudeLongitudeIfPossible()
        {
            if (!DoesSensorHasGpsModule())
                return;

            var vn200 = _vnDevice as devices.Vn200;
            var vn300 = _vnDevice as devices.Vn300;
            devices.CompositeData cd = null;

            if (vn200 != null)
            {
                cd = vn200.GetGpsSolutionLla();
            }
            else if (vn300 != null)
            {
                cd = vn300.GetGpsSolutionLla();
            }
            else
            {
                // Reached when the model number reports a GPS unit but the device object is
                // neither GPS type.
                throw new Exception();
            }

            double lat = cd.GpsPositionLla.X;
            double lon = cd.GpsPositionLla.Y;

            // A latitude within 0.000001 of zero is taken as no GPS fix, and the fields stay empty
            // for the user to fill.
            if (!(System.Math.Abs(lat) > 0.000001))
                return;

            // Four decimals: 37.123456 becomes "37.1235".
            _txtLatitude.Text = lat.ToString("##0.0000");
            _txtLongitude.Text = lon.ToString("##0.0000");
        }



        private void FinalizeStep2()
        {
            _newCal.StopProcessing();
            var p = _newCal.CalibrationParameters;
            // Stored column by column, as the other wizards store it and Write Last Computed reads it.
            var hsiParameters = new[] { 0, 3, 6, 1, 4, 7, 2, 5, 8, 9, 10, 11 }.Select(i => p[i]).ToList();
            _mvSoftIron.DisplayedMatrix = _newCal.CurrentHsiMatrix;
            // The 3-element hard iron vector is wrapped as a 3x1 matrix to match the view's 3x1
            // dimensions.
            _mvHardIron.DisplayedMatrix = new Matrix(3, 1, _newCal.CurrentHsiVector.ToArray(), true);
            if (_saveHsiParameters != null)
            {
                _saveHsiParameters(hsiParameters.ToArray());
            }
            // Success page; the next click of Next goes through Cancel and closes the form.
            _wizardPages.SelectedIndex = 1;
            _btnNext.Text = "Finished";
            _btnCancel.Enabled = false;
        }

        private void BtnStartCollectingDataClick(object sender, EventArgs e)
        {
            _isCollectingData = true;
            // Save presaved compensation values and collect without compensation
            _vnDevice.GetMagnetometerCompensation(out _curSoftIronCompensation, out _curHardIronCompensation);
            _vnDevice.SetMagnetometerCompensation(Matrix.CreateIdentity(3), new Vector(3));
        }

        private void BtnStopCollectingDataClick(object sender, EventArgs e)
        {
            _isCollectingData = false;
            // Restore sensor to previous settings
            _vnDevice.SetMagnetometerCompensation(_curSoftIronCompensation, _curHardIronCompensation);
        }

        private void BtnClearCollectedDataClick(object sender, EventArgs e)
        {
            // Only disables Next; the readings already in _newCal are left as they are.
            _btnNext.Enabled = false;
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            // Restores the saved compensation only if collection is still active; STOP has already
            // restored it otherwise.
            if (_isCollectingData)
                BtnStopCollectingDataClick(null, EventArgs.Empty);

            _keepRunning = false;

            if (_keepReadingSensorData)
            {
                _keepReadingSensorData = false;
                // Let's wait for the sensor reading thread to finish before exiting to avoid race conditions.
                _readSensorDataThreadFinished.WaitOne();
            }
            // By now _keepReadingSensorData is false, so OnFormClosing does not run Cancel a
            // second time.
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closed in another way than Cancel (the close box): the same steps as Cancel.
            if (_keepReadingSensorData)
                BtnCancelClick(this, EventArgs.Empty);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Returns to the collection page with Next and Cancel re-enabled.
        /// </summary>
        private void BtnRerunWizardClick(object sender, EventArgs e)
        {
            BtnClearCollectedDataClick(this, EventArgs.Empty);
            _wizardPages.SelectedIndex = 0;
            _btnNext.Text = "Next >>";
            _btnNext.Enabled = true;
            _btnCancel.Enabled = true;
        }

        private void BtnWriteParamsToSensorClick(object sender, EventArgs e)
        {
            // Uses the matrix and vector held by _newCal, not the reordered array passed to the
            // save callback.
            WriteLastComputedHsiParameters.WriteParametersToSensor(_vnDevice, _newCal.CurrentHsiMatrix, _newCal.CurrentHsiVector);
        }

        private void BtnCopyParametersToClipboardClick(object sender, EventArgs e)
        {
            WriteLastComputedHsiParameters.CopyParametersToClipboard(_vnDevice, _newCal.CurrentHsiMatrix, _newCal.CurrentHsiVector);
        }

        private void BtnExportCollectedDataSetClick(object sender, EventArgs e)
        {
            // Passes an empty terminal log, because this wizard records no terminal traffic.
            HardSoftIronCalController.ExportDataSet(_latitude, _longitude, _newCal.CalibrationParameters, _newCal, new TerminalSystem.SentReceiveData[0]);
        }

        private void TxtIntroGotFocus(object sender, EventArgs e)
        {
            _txtLatitude.Focus();
        }

        private void TxtCollectDataGotFocus(object sender, EventArgs e)
        {
        }

        private void TxtErrorGotFocus(object sender, EventArgs e)
        {
            // Keeps the cursor off the read-only error text by moving focus to the Rerun button.
            _btnRerunWizard.Focus();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            var streamWriter = new StreamWriter(saveFileDialog.OpenFile());
            streamWriter.Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            var streamReader = new StreamReader(openFileDialog.OpenFile());

            while (!streamReader.EndOfStream)
            {
                streamReader.ReadLine().Split('\t');
            }
        }

        /// <summary>
        /// Each pass makes one synchronous request to the device and dispatches on its concrete
        /// type. An unsupported type throws on this thread.
        /// </summary>
        private void ReadSensorData()
        {
            while (_keepReadingSensorData)
            {
                var vn100 = _vnDevice as devices.Vn100;
                var vn200 = _vnDevice as devices.Vn200;
                var vn300 = _vnDevice as devices.Vn300;
                devices.CompositeData asyncData = null;

                if (vn100 != null)
                {
                    asyncData = vn100.GetYawPitchRollMagneticAccelerationAndAngularRates();
                }
                else if (vn200 != null)
                {
                    asyncData = vn200.GetYawPitchRollMagneticAccelerationAndAngularRates();
                }
                else if (vn300 != null)
                {
                    asyncData = vn300.GetYawPitchRollMagneticAccelerationAndAngularRates();
                }
                else
                {
                    throw new Exception();
                }

                vnm.vec3f latestYpr = new vnm.vec3f((float)asyncData.YawPitchRoll.Yaw, (float)asyncData.YawPitchRoll.Pitch, (float)asyncData.YawPitchRoll.Roll);
                lock (this)
                {
                    _latestYpr = latestYpr;
                }

                if (_collectMeasurements)
                {
                    // Each reading is nine values in this order: yaw, pitch, roll, then magnetic
                    // x, y, z, then acceleration x, y, z.
                    _newCal.AddReading(asyncData.YawPitchRoll.ToArray().Concat(asyncData.Magnetic.ToArray()).Concat(asyncData.Acceleration.ToArray()).ToArray());
                    var yprAsVector = _hcv.DetermineVectorFromYpr(latestYpr);
                    foreach (var zone in _zones)
                    {
                        if (zone.ZoneFound)
                            continue;
                        // Acos of the dot product gives the angle in radians between the
                        // orientation direction and the zone normal. This matches the radian
                        // threshold in _withinZoneDelta.
                        var angle =
                            System.Math.Abs(System.Math.Acos(yprAsVector.DotProduct(zone.Normal)));
                        if (angle < _withinZoneDelta)
                        {
                            lock (this)
                            {
                                _zonesToTriggerAsFound.Enqueue(zone.TriangleId);
                            }

                            zone.ZoneFound = true;
                            // At most one zone is marked per reading: the first unfound zone in
                            // list order that is within range.
                            break;
                        }
                    }
                }
            }
            // Set only after the loop exits, which releases Cancel's WaitOne.
            _readSensorDataThreadFinished.Set();
        }

        private void CmbDivisions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isGraphicsLoaded)
                return;
            var Divisions = (_cmbDivisions.SelectedItem as Tuple<uint, float>).Item1;
            // The GL context is made current before the mesh is rebuilt. The recoloring resets any
            // green triangles to grey.
            _gw.MakeCurrent();
            _hcv.SetNumberOfDivisions(Divisions);
            _hcv.SetAllTriangleColor(_initialGrayedColor);
        }

        private void BtnStartStop_Click(object sender, EventArgs e)
        {
            // The button text holds the state: "START", "STOP", or a countdown "N\nCancel", which
            // falls to the final branch. With a delay of 5, the click shows 5 and ticks show 4, 3,
            // 2, 1; the fifth tick finds 0 and switches to STOP, about 5 seconds after the click.
            if (_btnStartStop.Text == "START")
            {
                _nudStartDelay.Enabled = false;
                _startDelayCountDown = (uint)_nudStartDelay.Value;
                if (_startDelayCountDown == 0)
                {
                    _btnStartStop.Text = "STOP";
                    // All triangles turn red when recording begins, and each one turns green as
                    // its zone is found.
                    _hcv.SetAllTriangleColor(new vnm.vec3f(1, 0f, 0f));
                    _collectMeasurements = true;
                }
                else
                {
                    _btnStartStop.Text = _startDelayCountDown + "\nCancel";
                    _startDelayCountDown--;
                    _startDelayTimer.Start();
                }
            }
            else if (_btnStartStop.Text == "STOP")
            {
                // The button stays disabled after STOP, so a collection run can be stopped only
                // once.
                _btnStartStop.Enabled = false;
                _collectMeasurements = false;
                BtnStopCollectingDataClick(null, EventArgs.Empty);
                // The fit needs a measurement for each of the estimator's parameters.
                _btnNext.Enabled = _newCal.NumberOfMeasurementsProcessed >= HardSoftIronCalibration3d.X0Size;
            }
            else
            {
                // Cancels a running countdown and lets the user edit the delay again.
                _startDelayTimer.Stop();
                _btnStartStop.Text = "START";
                _nudStartDelay.Enabled = true;
            }
        }

        private void StartDelayTimerOnTick(object sender, EventArgs eventArgs)
        {
            // At zero, recording starts exactly as with a zero delay in BtnStartStop_Click.
            if (_startDelayCountDown == 0)
            {
                _btnStartStop.Text = "STOP";
                _startDelayTimer.Stop();
                _hcv.SetAllTriangleColor(new vnm.vec3f(1, 0f, 0f));
                _collectMeasurements = true;
            }
            else
            {
                _btnStartStop.Text = _startDelayCountDown + "\nCancel";
                _startDelayCountDown--;
            }
        }
    }
}
