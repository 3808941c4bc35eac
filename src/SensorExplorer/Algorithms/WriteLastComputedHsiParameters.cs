/*
 * Shows the program's last computed hard/soft iron parameters and lets the user write them to the
 * connected sensor or copy them to the clipboard. The constructor reads the twelve-entry parameter
 * array from the program, builds a 3x3 soft iron matrix from the first nine entries and a hard
 * iron vector from the last three, and displays both. Writing sets the sensor's magnetometer
 * compensation and can also save all settings and reset the device. Two more handlers save and
 * load tab-separated magnetic and acceleration samples kept in a list on the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Tools.Terminal;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Windows;

namespace TorteDex.SensorExplorer.Algorithms
{
    internal partial class WriteLastComputedHsiParameters : Form
    {
        private const int DataCollectionBaudrate = 115200;

        private readonly IProgram _program;
        private readonly VnDevice _vnDevice;

        private int _prevAsyncFreq;
        private int _prevBaudRate;
        private VnDevice.AsyncOutputType _prevAsyncOutputType;
        private bool _isCollectingData;
        private float[] _lastMagMeas = new float[3];
        private readonly double[] _gravityVector = new double[3];
        private readonly double[] _deltaTheta = new double[1];
        /// <summary>
        /// Samples written out by button1_Click and replaced by button2_Click; each holds a
        /// magnetic vector and an acceleration vector.
        /// </summary>
        private readonly List<CompositeData> _collectedData = new List<CompositeData>();

        private double _latitude;
        private double _longitude;

        private Matrix _computedSoftIron;
        private Vector3 _computedHardIron;

        private VnDevice.HsiMode _curHsiMode;
        private VnDevice.HsiOutput _curHsiOutput;
        private byte _curHsiConvergeRate;
        private Dcm _refFrameRotationTransposed;

        /// <summary>
        /// The program's LastComputedHsiCalibrationParameters must hold at least twelve entries
        /// when the form is built. InitializeComponent runs first because it creates the matrix
        /// views assigned at the end.
        /// </summary>
        public WriteLastComputedHsiParameters(IProgram program, VnDevice connectedVnDevice)
        {
            _program = program;
            _vnDevice = connectedVnDevice;

            InitializeComponent();

            double[] computedParameters = _program.LastComputedHsiCalibrationParameters;

            _computedSoftIron = new Matrix(3, 3);
            // Each consecutive triple fills one column: entries 0 to 2 form column 0, 3 to 5
            // column 1 and 6 to 8 column 2, so entry 3 lands at row 0, column 1.
            _computedSoftIron[0, 0] = computedParameters[0];
            _computedSoftIron[1, 0] = computedParameters[1];
            _computedSoftIron[2, 0] = computedParameters[2];

            _computedSoftIron[0, 1] = computedParameters[3];
            _computedSoftIron[1, 1] = computedParameters[4];
            _computedSoftIron[2, 1] = computedParameters[5];

            _computedSoftIron[0, 2] = computedParameters[6];
            _computedSoftIron[1, 2] = computedParameters[7];
            _computedSoftIron[2, 2] = computedParameters[8];

            _computedHardIron = new Vector3(computedParameters[9],
                computedParameters[10], computedParameters[11]);

            // The hard iron vector is wrapped as a 3x1 matrix so the matrix view can display it.
            Matrix computedHardIronMatrix = new Matrix(3, 1, _computedHardIron.ToArray(), true);

            _mvSoftIron.DisplayedMatrix = _computedSoftIron;
            _mvHardIron.DisplayedMatrix = computedHardIronMatrix;
        }

        private void BtnNextClick(object sender, EventArgs e)
        {
            Close();
        }

        private void BtnWriteParamsToSensorClick(object sender, EventArgs e)
        {
            WriteParametersToSensor(_vnDevice, _computedSoftIron, _computedHardIron);
        }

        /// <summary>
        /// Writes the compensation first and then asks whether to save. Answering No leaves the new
        /// values on the sensor without saving them to non-volatile memory, as the prompt explains;
        /// answering Yes saves all settings and then resets the sensor.
        /// </summary>
        internal static void WriteParametersToSensor(VnDevice vnDevice, Matrix computedSoftIron, Vector3 computedHardIron)
        {
            vnDevice.SetMagnetometerCompensation(computedSoftIron, computedHardIron, true);

            DialogResult writeToFlash = MessageBox.Show("The computed hard/soft iron calibration parameters have been successfully written to the sensor. However, the sensor's settings have not been saved to non-volatile memory so the parameters would be lost on power cycle.\n\nWould you like to write ALL settings to non-volatile memory now?",
                "Commit to Non-Volatile Memory?",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (writeToFlash != DialogResult.Yes) return;

            vnDevice.WriteSettings(true);
            vnDevice.Reset(false);
        }

        private void BtnCopyParametersToClipboardClick(object sender, EventArgs e)
        {
            CopyParametersToClipboard(_vnDevice, _computedSoftIron, _computedHardIron);
        }

        /// <summary>
        /// Builds the clipboard text from the current local time, the serial number read from the
        /// device, and headed blocks holding the matrix and the vector in their own text forms, one
        /// item per line.
        /// </summary>
        internal static void CopyParametersToClipboard(VnDevice vnDevice, Matrix computedSoftIron, Vector3 computedHardIron)
        {
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.AppendLine(DateTime.Now.ToString());
            sBuilder.AppendLine(vnDevice.GetSerialNumber());
            sBuilder.AppendLine("[Soft Iron Matrix]");
            sBuilder.AppendLine(computedSoftIron.ToString());
            sBuilder.AppendLine("[Hard Iron Vector]");
            sBuilder.AppendLine(computedHardIron.ToString());

            Clipboard.SetDataObject(sBuilder.ToString(), true);
        }

        /// <summary>
        /// Writes one line per collected sample with six tab-separated values, magnetic X, Y, Z
        /// then acceleration X, Y, Z, using default number formatting.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.ShowDialog();

            StreamWriter sw = new StreamWriter(saveDialog.OpenFile());

            foreach (CompositeData data in _collectedData)
            {
                sw.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                    data.Magnetic[0],
                    data.Magnetic[1],
                    data.Magnetic[2],
                    data.Acceleration[0],
                    data.Acceleration[1],
                    data.Acceleration[2]);
            }

            sw.Close();
        }

        /// <summary>
        /// Reads the format that button1_Click writes and replaces the list's contents. Each line
        /// is split on tabs and its first six values are parsed in the current culture, so a line
        /// with fewer than six fields or a non-numeric value throws.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.ShowDialog();

            StreamReader sr = new StreamReader(dialog.OpenFile());
            _collectedData.Clear();

            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                string[] values = line.Split('\t');

                CompositeData data = new CompositeData();
                data.Magnetic = new Vector3(double.Parse(values[0]),
                                            double.Parse(values[1]),
                                            double.Parse(values[2]));

                data.Acceleration = new Vector3(double.Parse(values[3]),
                                                double.Parse(values[4]),
                                                double.Parse(values[5]));

                _collectedData.Add(data);
            }
        }
    }
}
