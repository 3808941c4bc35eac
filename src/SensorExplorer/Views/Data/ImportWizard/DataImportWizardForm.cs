/*
 * A passive implementation of IDataImportWizardView. The caller sets ImportFilePath and
 * RequestStartDataImport, the user picks one of three radio buttons, and Import hands the whole
 * form to that callback, which can read the Selected* properties. Checking the data log raises
 * RequestAssignSensors, and GetSensorAssignments fills the sensor list from the file's first line.
 * SyncEnabledChoices leaves enabled only the controls that apply to the checked file type. The
 * dialog closes with OK only when the callback returns true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.Data.ImportWizard
{
    /// <summary>
    /// Asks what the file to import holds: asynchronous sensor output (of which sensor, at what
    /// rate), a Sensor Explorer 2.xx data log (showing its sensors) or one of the internal file types,
    /// then has the import system import it.
    /// </summary>
    internal class DataImportWizardForm : KryptonForm, IDataImportWizardView
    {
        /// <summary>
        /// The sample rates offered, in Hz; the constructor preselects 40.
        /// </summary>
        private static readonly int[] CaptureFrequencies = { 1, 2, 4, 5, 10, 20, 25, 40, 50, 100, 200 };

        /// <summary>
        /// Dictionary Keys and Values enumerate in matching order, and the combo box gets the
        /// Values. So row i of _internalFileTypeList names _internalFileTypes[i].
        /// </summary>
        private readonly List<object> _internalFileTypes;
        private readonly KryptonLabel _filePathLabel = new KryptonLabel();
        /// <summary>
        /// The three radio buttons share one parent panel, so checking one unchecks the others;
        /// asynchronous output starts checked.
        /// </summary>
        private readonly RadioButton _asyncDataButton = new RadioButton { Text = "Asynchronous output captured from a sensor", AutoSize = true, Checked = true };
        private readonly RadioButton _dataLogButton = new RadioButton { Text = "Sensor Explorer 2.xx data log", AutoSize = true };
        private readonly RadioButton _internalFileButton = new RadioButton { Text = "Internal file:", AutoSize = true };
        private readonly KryptonComboBox _internalFileTypeList = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 320 };
        private readonly KryptonComboBox _sensorTypeList = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly KryptonComboBox _frequencyList = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly ListBox _sensorList = new ListBox { Width = 460, Height = 80 };
        private string _importFilePath;

        public DataImportWizardForm(Dictionary<object, string> internalFileTypes)
        {
            Text = "Import Data";
            ClientSize = new Size(500, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;

            _internalFileTypes = internalFileTypes.Keys.ToList();
            _internalFileTypeList.Items.AddRange(internalFileTypes.Values.Cast<object>().ToArray());
            if (_internalFileTypeList.Items.Count > 0)
                _internalFileTypeList.SelectedIndex = 0;
            // Index 0 is VN-100 and index 1 is VN-200, as SelectedAsyncInputSensorType expects.
            _sensorTypeList.Items.AddRange(new object[] { "VN-100", "VN-200" });
            _sensorTypeList.SelectedIndex = 0;
            _frequencyList.Items.AddRange(CaptureFrequencies.Cast<object>().ToArray());
            // SelectedItem finds the item by Equals, so the boxed 40 matches the boxed 40 already
            // in the list.
            _frequencyList.SelectedItem = 40;

            var importButton = new KryptonButton { Text = "Import", Width = 90 };
            var cancelButton = new KryptonButton { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Width = 460, Height = 34 };
            buttons.Controls.AddRange(new Control[] { cancelButton, importButton });

            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12), WrapContents = false };
            layout.Controls.AddRange(new Control[]
                {
                    new KryptonLabel { Text = "File to import:", LabelStyle = LabelStyle.BoldControl }, _filePathLabel,
                    new KryptonLabel { Text = "The file holds:", LabelStyle = LabelStyle.BoldControl },
                    _asyncDataButton, _dataLogButton, _internalFileButton, _internalFileTypeList,
                    new KryptonLabel { Text = "Sensor type:" }, _sensorTypeList,
                    new KryptonLabel { Text = "Sample rate (Hz):" }, _frequencyList,
                    new KryptonLabel { Text = "Sensors in the data log:" }, _sensorList,
                    buttons
                });
            Controls.Add(layout);
            CancelButton = cancelButton;

            // A radio button raises CheckedChanged both when it is checked and when it is
            // unchecked, so every switch of choice reaches SyncEnabledChoices.
            _asyncDataButton.CheckedChanged += (s, e) => SyncEnabledChoices();
            _internalFileButton.CheckedChanged += (s, e) => SyncEnabledChoices();
            _dataLogButton.CheckedChanged += DataLogButtonCheckedChanged;
            importButton.Click += ImportButtonClick;
            // This sets the enabled state for the default asynchronous choice before any event has
            // fired.
            SyncEnabledChoices();
        }

        /// <summary>
        /// Asks the import system to import the file; it answers whether it did.
        /// </summary>
        public Func<IDataImportWizardView, bool> RequestStartDataImport { get; set; }

        /// <summary>
        /// Raised when the user chooses the data log type, whose sensors are then shown.
        /// </summary>
        public event EventHandler RequestAssignSensors;

        public string ImportFilePath
        {
            get { return _importFilePath; }
            set
            {
                _importFilePath = value;
                _filePathLabel.Text = value;
            }
        }

        public ImportFileType SelectedImportFileType
        {
            get
            {
                if (_dataLogButton.Checked)
                    return ImportFileType.SensorExplorerDataLog2xx;
                // Asynchronous data is the fallback when neither of the other buttons is checked.
                return _internalFileButton.Checked ? ImportFileType.TorteDexInternalFile : ImportFileType.AsyncData;
            }
        }

        public object SelectedTorteDexInternalFileType
        {
            // Null when there are no internal file types; otherwise the dictionary key at the
            // selected row.
            get { return _internalFileTypeList.SelectedIndex < 0 ? null : _internalFileTypes[_internalFileTypeList.SelectedIndex]; }
        }

        public AsyncInputSensorType SelectedAsyncInputSensorType
        {
            // Any index other than 1 gives VN-100.
            get { return _sensorTypeList.SelectedIndex == 1 ? AsyncInputSensorType.Vn200 : AsyncInputSensorType.Vn100; }
        }

        public int SelectedAsyncCaptureFrequency
        {
            // Unboxes the selected int. The list is disabled for data logs but keeps its
            // selection, so a value is still returned then.
            get { return (int)_frequencyList.SelectedItem; }
        }

        public void GetSensorAssignments()
        {
            // The list is cleared first, so rechecking the data log does not pile up rows. If
            // reading fails with IOException, the list stays empty.
            _sensorList.Items.Clear();
            string header;
            try
            {
                using (var reader = new StreamReader(ImportFilePath))
                    header = reader.ReadLine() ?? "";
            }
            catch (IOException)
            {
                return;
            }

            // The columns are headed "<sensor> - <value>".
            foreach (var sensor in header.Split('\t').Where(c => c.Contains(" - ")).Select(c => c.Substring(0, c.IndexOf(" - "))).Distinct())
                _sensorList.Items.Add(sensor);
        }

        private void SyncEnabledChoices()
        {
            _internalFileTypeList.Enabled = _internalFileButton.Checked;
            _sensorTypeList.Enabled = _asyncDataButton.Checked;
            // The sample rate applies to asynchronous output and internal files, but not to data
            // logs.
            _frequencyList.Enabled = !_dataLogButton.Checked;
            _sensorList.Enabled = _dataLogButton.Checked;
        }

        private void DataLogButtonCheckedChanged(object sender, EventArgs e)
        {
            SyncEnabledChoices();
            // The event is raised only when the button becomes checked, not when it is unchecked;
            // with no subscriber, no sensors are listed.
            if (_dataLogButton.Checked && RequestAssignSensors != null)
                RequestAssignSensors(this, EventArgs.Empty);
        }

        private void ImportButtonClick(object sender, EventArgs e)
        {
            // The callback runs synchronously on the UI thread, so the wait cursor shows for the
            // import's duration.
            Cursor = Cursors.WaitCursor;
            // With no callback assigned, or when it returns false, imported is false and the
            // dialog stays open for another try. Setting DialogResult closes the modal form.
            var imported = RequestStartDataImport != null && RequestStartDataImport(this);
            Cursor = Cursors.Default;
            if (imported)
                DialogResult = DialogResult.OK;
        }
    }
}
