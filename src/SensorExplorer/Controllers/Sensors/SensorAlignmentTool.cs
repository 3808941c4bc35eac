using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.Devices;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.Windows;

namespace TorteDex.SensorExplorer.Controllers.Sensors
{
    /// <summary>
    /// Measures how two sensors fixed to the same body are turned against each other: while
    /// collecting, every attitude of the sensor to align is paired with the latest attitude of the
    /// reference sensor, and the mean of the rotations between them is shown. The result can be
    /// written to the sensor to align as its reference frame rotation, so that it then reports
    /// its attitude in the reference sensor's frame.
    /// </summary>
    public class SensorAlignmentTool : UserControl
    {
        private readonly IElementRepository _elementRepo;
        private readonly IDataSystem _dataSystem;
        private readonly ISensorSystem _sensorSystem;

        private readonly KryptonComboBox _reference = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(140, 12), Width = 200 };
        private readonly KryptonComboBox _toAlign = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(140, 42), Width = 200 };
        private readonly KryptonButton _btnCollect = new KryptonButton { Text = "Start Collecting", Location = new Point(140, 74), Size = new Size(200, 25) };
        private readonly KryptonLabel _lblSamples = new KryptonLabel { Text = "Samples: 0", Location = new Point(12, 110) };
        private readonly MatrixView _mvRotation = new MatrixView { Location = new Point(12, 160), AutoSize = true, DisplayedMatrixDimensions = new Vector2(3, 3) };
        private readonly KryptonLabel _lblYpr = new KryptonLabel { Location = new Point(12, 250) };
        private readonly KryptonButton _btnWrite = new KryptonButton { Text = "Write Alignment to Sensor", Enabled = false, Location = new Point(12, 280), Size = new Size(200, 25) };
        private readonly Timer _refreshTimer = new Timer { Interval = 500 };

        private readonly object _sync = new object();
        private DataStream _referenceAttitude;
        private DataStream _toAlignAttitude;
        private Quaternion _latestReference;
        private double[] _sum = new double[4];
        private int _sampleCount;
        private Dcm _alignment;

        /// <param name="hacks">Not needed: the sensors come from the element repository.</param>
        public SensorAlignmentTool(IHacks hacks, IElementRepository elementRepo, IDataSystem dataSystem, ISensorSystem sensorSystem)
        {
            _elementRepo = elementRepo;
            _dataSystem = dataSystem;
            _sensorSystem = sensorSystem;

            var panel = new KryptonPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(new KryptonLabel { Text = "Reference sensor", Location = new Point(12, 15) });
            panel.Controls.Add(_reference);
            panel.Controls.Add(new KryptonLabel { Text = "Sensor to align", Location = new Point(12, 45) });
            panel.Controls.Add(_toAlign);
            panel.Controls.Add(_btnCollect);
            panel.Controls.Add(_lblSamples);
            panel.Controls.Add(new KryptonLabel { Text = "Rotation from the reference sensor's body frame to that of the sensor to align:", Location = new Point(12, 136) });
            panel.Controls.Add(_mvRotation);
            panel.Controls.Add(_lblYpr);
            panel.Controls.Add(_btnWrite);
            Controls.Add(panel);

            _btnCollect.Click += BtnCollectClick;
            _btnWrite.Click += BtnWriteClick;
            _refreshTimer.Tick += (s, e) => ShowResult();

            _elementRepo.RegisterElementListChangedListener(Model.Common.SensorTypeId, SensorsChanged);
            ListSensors();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopCollecting();
                _elementRepo.UnregisterElementListChangedListener(Model.Common.SensorTypeId, SensorsChanged);
                _refreshTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void SensorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke((Action)ListSensors);
            else
                ListSensors();
        }

        /// <summary>The connected sensors that give an attitude.</summary>
        private void ListSensors()
        {
            var sensors = _elementRepo.RetrieveElementList(Model.Common.SensorTypeId).Cast<Sensor>()
                .Where(x => AttitudeStream(x) != null).Cast<object>().ToArray();
            foreach (var comboBox in new[] { _reference, _toAlign })
            {
                var selected = comboBox.SelectedItem;
                comboBox.Items.Clear();
                comboBox.Items.AddRange(sensors);
                comboBox.SelectedItem = selected;
            }
            if (_reference.SelectedIndex < 0 && sensors.Length > 0)
                _reference.SelectedIndex = 0;
            if (_toAlign.SelectedIndex < 0 && sensors.Length > 1)
                _toAlign.SelectedIndex = 1;
        }

        private DataStream AttitudeStream(Sensor sensor)
        {
            return _sensorSystem.GetAllDataStreamsForSensor(sensor).FirstOrDefault(x => x.Name == "Attitude");
        }

        private void BtnCollectClick(object sender, EventArgs e)
        {
            if (_referenceAttitude != null)
            {
                StopCollecting();
                ShowResult();
                _btnWrite.Enabled = _alignment != null;
                return;
            }

            var reference = _reference.SelectedItem as Sensor;
            var toAlign = _toAlign.SelectedItem as Sensor;
            if (reference == null || toAlign == null || reference == toAlign)
            {
                ErrorSystem.ErrorSystem.AlertUser("Sensor Alignment", "Select two different sensors.");
                return;
            }

            lock (_sync)
            {
                _sum = new double[4];
                _sampleCount = 0;
                _latestReference = null;
                _alignment = null;
            }
            _referenceAttitude = AttitudeStream(reference);
            _toAlignAttitude = AttitudeStream(toAlign);
            _dataSystem.AddDataStreamListener(DataStreamListener, this, new[] { _referenceAttitude, _toAlignAttitude });

            _btnCollect.Text = "Stop Collecting";
            _btnWrite.Enabled = false;
            _reference.Enabled = _toAlign.Enabled = false;
            _refreshTimer.Start();
        }

        private void StopCollecting()
        {
            if (_referenceAttitude == null)
                return;
            _dataSystem.RemoveDataStreamListener(DataStreamListener, this);
            _referenceAttitude = null;
            _refreshTimer.Stop();
            _btnCollect.Text = "Start Collecting";
            _reference.Enabled = _toAlign.Enabled = true;
        }

        /// <summary>values[0] is a reference attitude, values[1] one of the sensor to align (or null).</summary>
        private void DataStreamListener(object listenId, object[] values)
        {
            lock (_sync)
            {
                var reference = values[0] as Attitude;
                if (reference != null)
                    _latestReference = reference.AsQuat;

                var toAlign = values[1] as Attitude;
                if (toAlign == null || _latestReference == null)
                    return;

                // The rotation R with C(toAlign) = R C(reference), as a quaternion; the sum of the
                // quaternions (all on the side of the first) gives their mean.
                Dcm rotation = MConv.QuatToDcm(toAlign.AsQuat).Multiply(MConv.QuatToDcm(_latestReference).Transpose());
                Quaternion q = MConv.YprToQuat(MConv.DcmToYpr(rotation));
                double sign = _sum[0] * q.X + _sum[1] * q.Y + _sum[2] * q.Z + _sum[3] * q.W < 0 ? -1 : 1;
                _sum[0] += sign * q.X;
                _sum[1] += sign * q.Y;
                _sum[2] += sign * q.Z;
                _sum[3] += sign * q.W;
                _sampleCount++;
            }
        }

        private void ShowResult()
        {
            lock (_sync)
            {
                _lblSamples.Text = "Samples: " + _sampleCount;
                if (_sampleCount == 0)
                    return;
                double norm = Math.Sqrt(_sum.Sum(x => x * x));
                var mean = new Quaternion(_sum[0] / norm, _sum[1] / norm, _sum[2] / norm, _sum[3] / norm);
                _alignment = MConv.QuatToDcm(mean);
            }
            _mvRotation.DisplayedMatrix = _alignment;
            var ypr = MConv.DcmToYpr(_alignment);
            _lblYpr.Text = string.Format("Yaw {0:F3}°, Pitch {1:F3}°, Roll {2:F3}°", ypr.Yaw, ypr.Pitch, ypr.Roll);
        }

        private void BtnWriteClick(object sender, EventArgs e)
        {
            var toAlign = (Sensor)_toAlign.SelectedItem;
            var device = toAlign.LowLevelAccess as VnDevice;
            if (device == null)
            {
                ErrorSystem.ErrorSystem.AlertUser("Sensor Alignment", "Only a TorteDex sensor can have its reference frame rotation set.");
                return;
            }

            // The sensor reports C' = F C for its reference frame rotation F; with F' = R^T F it
            // reports R^T C = C(reference).
            device.SetReferenceFrameRotation(_alignment.Transpose().Multiply(device.GetReferenceFrameRotation()), true);
            MessageBox.Show("The alignment has been written to " + toAlign.Name + " as its reference frame rotation. It is not yet saved in the sensor's non-volatile memory.",
                "Sensor Alignment", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
