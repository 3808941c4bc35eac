/*
 * Runs a calibration wizard window through its states (setup, calibrating, results, parameters
 * written) without doing any calibration math itself. The owner subscribes to its events, such as
 * StartCalibrationRequested and WriteParametersRequested, and calls the public Transition and
 * Update methods to move the window along and push values into it. The start and cancel buttons
 * double as state markers: the click handlers pick their action by comparing the button's current
 * Text. Results arrive as a flat double array whose indices 0 to 8 are the soft matrix in
 * row-major order and 9 to 11 the hard vector. _useUpdatedHsi picks between two modes. One
 * collects a fixed number of measurements with a progress bar. The other asks for latitude and
 * longitude, shows live diagonal values and lets the user stop once more than 500 measurements are
 * processed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TorteDex.SensorExplorer.Algorithms
{
    /// <summary>
    /// A window that instructs the user how to run the magnetic hard soft iron calibration and
    /// displays the calculated calibration parameters.
    /// </summary>
    public class HardSoftIronCalWizard : Form
    {
        /// <summary>
        /// Custom format with a positive and a negative section, so the sign is always shown: 1.5
        /// becomes "+1.500000E+00" and -0.00123 becomes "-1.230000E-03".
        /// </summary>
        public static string SINGLE_POINT_FORMAT = "+0.000000E+00;-0.000000E+00";
        /// <summary>
        /// One constant serves as the button label, the state test in _startButton_Click and the
        /// wording of the results text, so all three stay in step.
        /// </summary>
        private const string WRITE_PARAMS_TEXT = "WRITE PARAMETERS TO CHIP";
        /// <summary>
        /// Set once in Initialize and read by the transitions and the start handler to choose the
        /// updated-mode behaviour.
        /// </summary>
        private bool _useUpdatedHsi = false;

        private IContainer components = null;
        private Button _cancelButton;
        private Label _measurementsLabel;
        private TextBox _mainText;
        private ProgressBar _progressBar;
        private Button _startButton;
        private DataGridView _softMatrixDisplay;
        private DataGridView _hardVectorDisplay;
        private Label _softIronEffectsLabel;
        private Label _hardIronEffectsLabel;
        private Button _copyButton;
        private Panel _numOfMeasPanel;
        private NumericUpDown _numOfMeasurements;
        private Label label1;
        private TextBox _txtLongitude;
        private TextBox _txtLatitude;
        private Label _lblLongitude;
        private Label _lblLatitude;
        private Button _btnExportDataSet;

        /// <summary>
        /// Raised from the export button, which TransitionToDisplayResults shows and only
        /// TransitionToProgramChipFinished enables.
        /// </summary>
        public event EventHandler RequestExportDataSet;
        private void OnRequestExportDataSet()
        {
            // With no subscriber the event is simply not raised.
            if(RequestExportDataSet != null)
            {
                RequestExportDataSet(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Create a new window that uses the updated calibration, with the given latitude and
        /// longitude filled in.
        /// </summary>
        public HardSoftIronCalWizard(double latitude, double longitude)
        {
            // This constructor always selects updated mode, because only that mode shows the
            // latitude and longitude boxes it fills.
            Initialize(true);

            // Rounds to four decimals, e.g. 47.12345 becomes "47.1235", using the current
            // culture's separator; _startButton_Click parses with the same culture, so the text
            // round-trips.
            _txtLatitude.Text = latitude.ToString("##0.0000");
            _txtLongitude.Text = longitude.ToString("##0.0000");
        }


        /// <summary>
        /// Shared by both constructors. InitializeComponent must run first because every later step
        /// touches controls it creates, and the grids must be filled and resized before
        /// AlignControls centres them by width.
        /// </summary>
        private void Initialize(bool useUpdatedHsi)
        {
            _useUpdatedHsi = useUpdatedHsi;

            InitializeComponent();

            // A fixed-width font keeps the digits of the formatted numbers lined up across cells.
            _softMatrixDisplay.Font = new Font("Consolas", 9, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            _hardVectorDisplay.Font = new Font("Consolas", 9, FontStyle.Regular, GraphicsUnit.Point, (byte)0);

            if(_useUpdatedHsi)
            {
                _mainText.Text = "Welcome to the Magnetic Hard/Soft Iron Calibration Wizard. This wizard will help you calibrate the TorteDex module for any hard and soft iron effects present in your product (such as magnetic materials or batteries). Please consult the User Manual for more information regarding magenetic effects." + Environment.NewLine +
                                "\r\n" +  
                                "To calibrate the module, you will need to rotate your product into all orientations while Sensor Explorer collects measurements from the VN-100. While collecting measurements, the computed HSI calibration results will be updated as new measurements are processed. After collecting 500 measurements, keep rotating the device in all orientations until the displayed numbers stabilized. Then click the Stop Collecting button to finish the calibiration and view the final calibration results." + Environment.NewLine +
                                "\r\n" +
                                "To begin, first enter the latitude and longitude of your location. Then click the START CALIBRATION button below and start rotating your product within 5 seconds.";
                // Updated mode has no fixed target count, so the count spinner, count label and
                // progress bar are hidden; UpdateNumberOfMeasurementsProcessed later reshows the
                // label with a running total instead.
                _numOfMeasPanel.Visible = false;
                _measurementsLabel.Visible = false;
                _progressBar.Visible = false;

                _txtLatitude.Visible = true;
                _txtLongitude.Visible = true;
                _lblLatitude.Visible = true;
                _lblLongitude.Visible = true;
            }

            // setup result displays
            AdjustSoftMatrixDisplay();
            // Both grids get their final sizes here, ahead of AlignControls, which positions them
            // from those sizes.
            AdjustHardVectorDisplay();

            // align controls within window
            AlignControls();

            // Shows the starting text, e.g. "0 of 1,000 measurements collected" for the designer
            // default of 1000, with an empty bar.
            UpdateNumberOfMeasurements(0, NumberOfMeasurements);

            // Attached after setup, so the Value assignment inside InitializeComponent does not
            // fire it before the label is ready.
            _numOfMeasurements.ValueChanged += new EventHandler(_numOfMeasurements_ValueChanged);
        }

        public HardSoftIronCalWizard(bool useUpdatedHsi = false)
        {
            Initialize(useUpdatedHsi);
        }

        /// <summary>
        /// Keeps the label in step with the spinner before calibration starts; the collected count
        /// is always shown as zero here.
        /// </summary>
        void _numOfMeasurements_ValueChanged(object sender, EventArgs e)
        {
            UpdateNumberOfMeasurements(0, NumberOfMeasurements);
        }
        
        /// <summary>
        /// Set only by _startButton_Click in updated mode, after both boxes parse; otherwise both
        /// stay 0.
        /// </summary>
        public double UserSuppliedLatitude { get; private set; }
        public double UserSuppliedLongitude { get; private set; }

        /// <summary>
        /// Sets some formatting parameters of the soft matrix display.
        /// </summary>
        private void AdjustSoftMatrixDisplay()
        {
            // setup column names and styles
            _softMatrixDisplay.Columns.Add("Column1", "1");
            _softMatrixDisplay.Columns.Add("Column2", "2");
            _softMatrixDisplay.Columns.Add("Column3", "3");
            _softMatrixDisplay.BorderStyle = BorderStyle.None;
            _softMatrixDisplay.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _softMatrixDisplay.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _softMatrixDisplay.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _softMatrixDisplay.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            // add rows
            for (int i = 0; i < 3; i++)
                _softMatrixDisplay.Rows.Add(new string[] { "0.00000", "0.00000", "0.00000" });

            // resize to fit
            int width = 0;
            int height = 0;
            // Three column widths and three row heights, each plus one pixel, replace the designer
            // size so the grid just fits its 3x3 cells.
            width += 3 * _softMatrixDisplay.Columns[0].Width + 1;
            height += 3 * _softMatrixDisplay.Rows[0].Height + 1;
            _softMatrixDisplay.Size = new Size(width, height);

            // Setting the current cell and then clearing the selection leaves no cell highlighted
            // in the read-only grid.
            _softMatrixDisplay.CurrentCell = _softMatrixDisplay[0, 0];
            _softMatrixDisplay.ClearSelection();
        }

        /// <summary>
        /// Sets some formatting parameters of the hard vector display.
        /// </summary>
        private void AdjustHardVectorDisplay()
        {
            _hardVectorDisplay.Columns.Add("Column1", "1");
            _hardVectorDisplay.BorderStyle = BorderStyle.None;
            _hardVectorDisplay.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _hardVectorDisplay.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _hardVectorDisplay.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _hardVectorDisplay.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            // add rows
            for (int i = 0; i < 3; i++)
                _hardVectorDisplay.Rows.Add(new string[] { "0.00000" });

            // resize to fit
            int width = 0;
            int height = 0;
            // Same fitting as the matrix grid, but for one column of three rows.
            width += _hardVectorDisplay.Columns[0].Width + 1;
            height += 3 * _hardVectorDisplay.Rows[0].Height + 1;
            _hardVectorDisplay.Size = new Size(width, height);

            _hardVectorDisplay.CurrentCell = _hardVectorDisplay[0, 0];
            _hardVectorDisplay.ClearSelection();
        }

        /// <summary>
        /// Re-aligns the controls to the new client area.
        /// </summary>
        private void AlignControls()
        {
            CenterControl(_progressBar);
            CenterControl(_measurementsLabel);
            CenterControl(_startButton);
            CenterControl(_copyButton);
            CenterControl(_numOfMeasPanel);
            CenterControl(_btnExportDataSet);

            // align displays
            _softMatrixDisplay.Left = (ClientSize.Width - (_softMatrixDisplay.Width + _hardVectorDisplay.Width + 20)) / 2;
            _hardVectorDisplay.Left = _softMatrixDisplay.Left + _softMatrixDisplay.Width + 20;
            _softIronEffectsLabel.Left = _softMatrixDisplay.Left + (_softMatrixDisplay.Width - _softIronEffectsLabel.Width) / 2;
            _hardIronEffectsLabel.Left = _hardVectorDisplay.Left + (_hardVectorDisplay.Width - _hardIronEffectsLabel.Width) / 2;
        }

        /// <summary>
        /// Centers the given control horizontally in the parent client area.
        /// </summary>
        private void CenterControl(Control c)
        {
            // Integer division, so an odd leftover width is split with the extra pixel on the
            // right.
            c.Left = (ClientSize.Width - c.Width) / 2;
        }

        /// <summary>
        /// Gets the number of measurements that the user requested to take during the
        /// hard soft iron calibration.
        /// </summary>
        public int NumberOfMeasurements
        {
            // The spinner's bounds of 100 to 100000 keep this value nonzero, which
            // UpdateNumberOfMeasurements relies on as a divisor.
            get { return (int)_numOfMeasurements.Value; }
        }
        
        /// <summary>
        /// Updates the amount of measurements that are being collected during the
        /// hard soft iron calibration.
        /// </summary>
        public void UpdateNumberOfMeasurements(int numCollected, int numToTake)
        {
            // "N0" adds group separators, so 2250 becomes "2,250" in English cultures.
            _measurementsLabel.Text = numCollected.ToString("N0") + " of " + numToTake.ToString("N0") + " measurements collected";
            // The label is AutoSize, so its width changes with the new text and it has to be
            // recentred each time.
            _measurementsLabel.Left = (ClientSize.Width - _measurementsLabel.Width) / 2;

            // Integer math truncates: 250 of 1000 gives 25, and 999 of 1000 gives 99. The result
            // is then clamped to 0 to 100, the progress bar's default range. numToTake must not be
            // zero; callers here pass NumberOfMeasurements.
            int percentage = numCollected * 100 / numToTake;
            if (percentage < 0) percentage = 0;
            else if (percentage > 100) percentage = 100;

            _progressBar.Value = percentage;
        }

        
        /// <summary>
        /// Transitions the window to its calibrating state. In this state, the user is informed that 
        /// they are calibrating and should continue rotating their sensor into all orientations. Also,
        /// the amount of samples collected should get updated.
        /// </summary>
        public void TransitionToCalibrating()
        {
            // In updated mode the grids are shown while collecting. The six off-diagonal cells are
            // greyed and labelled because UpdateRealtimeCalibrationParameters writes only the
            // diagonal and the vector.
            if (_useUpdatedHsi)
            {
                _softMatrixDisplay.Visible = true;
                _hardVectorDisplay.Visible = true;

                _txtLatitude.Visible = false;
                _txtLongitude.Visible = false;
                _lblLatitude.Visible = false;
                _lblLongitude.Visible = false;

                _softMatrixDisplay.Rows[0].Cells[1].Style.BackColor = Color.DarkGray;
                _softMatrixDisplay.Rows[0].Cells[1].Value = "Small Effect";
                _softMatrixDisplay.Rows[0].Cells[2].Style.BackColor = Color.DarkGray;
                _softMatrixDisplay.Rows[0].Cells[2].Value = "Small Effect";
                _softMatrixDisplay.Rows[1].Cells[0].Style.BackColor = Color.DarkGray;
                _softMatrixDisplay.Rows[1].Cells[0].Value = "Small Effect";
                _softMatrixDisplay.Rows[1].Cells[2].Style.BackColor = Color.DarkGray;
                _softMatrixDisplay.Rows[1].Cells[2].Value = "Small Effect";
                _softMatrixDisplay.Rows[2].Cells[0].Style.BackColor = Color.DarkGray;
                _softMatrixDisplay.Rows[2].Cells[0].Value = "Small Effect";
                _softMatrixDisplay.Rows[2].Cells[1].Style.BackColor = Color.DarkGray;
                _softMatrixDisplay.Rows[2].Cells[1].Value = "Small Effect";
            }

            // The button stays disabled until UpdateNumberOfMeasurementsProcessed re-enables it as
            // the stop button, which happens only in updated mode.
            _startButton.Text = "CALIBRATING";
            _startButton.Enabled = false;
            _mainText.Text = "Sensor Explorer is collecting measurements from the VN-100 module." + Environment.NewLine +
                "\r\n" +
                "Please keep rotating your product into all orientations.";
            // Hiding the spinner stops the requested count from changing during collection.
            _numOfMeasPanel.Visible = false;
        }


        /// <summary>
        /// Transitions the window to its display results state. In this state, the calculated calibration
        /// parameters are displayed to the user, the cancel button is changed to finish, and the start button
        /// is changed to display the text WRITE PARAMETERS TO CHIP.
        /// </summary>
        public void TransitionToDisplayResults()
        {
            // Restores the greyed cells to white; their "Small Effect" text stays until
            // UpdateCalibrationParameters overwrites every cell.
            if (_useUpdatedHsi)
            {
                _softMatrixDisplay.Rows[0].Cells[1].Style.BackColor = Color.White;
                _softMatrixDisplay.Rows[0].Cells[2].Style.BackColor = Color.White;
                _softMatrixDisplay.Rows[1].Cells[0].Style.BackColor = Color.White;
                _softMatrixDisplay.Rows[1].Cells[2].Style.BackColor = Color.White;
                _softMatrixDisplay.Rows[2].Cells[0].Style.BackColor = Color.White;
                _softMatrixDisplay.Rows[2].Cells[1].Style.BackColor = Color.White;
            }

            // Passing the requested count for both arguments fills the label and bar to 100%.
            UpdateNumberOfMeasurements(NumberOfMeasurements, NumberOfMeasurements);
            if (_useUpdatedHsi)
                _measurementsLabel.Visible = false;
            // _cancelButton_Click tests for this exact text to raise FinishedRequested instead of
            // QuitRequested.
            _cancelButton.Text = "Finished";
            // Putting WRITE_PARAMS_TEXT on the button routes the next click to
            // WriteParametersRequested.
            _startButton.Text = WRITE_PARAMS_TEXT;
            _startButton.Enabled = true;
            _mainText.Text = "Sensor Explorer has finished calibrating the VN-100 module and the calculated parameters are listed below." + Environment.NewLine +
                "\r\n" +
                "To write the parameters to the VN-100 module and to save them to its memory, click the " + WRITE_PARAMS_TEXT + " button below.";

            _hardVectorDisplay.Visible = true;
            _softMatrixDisplay.Visible = true;
            _hardIronEffectsLabel.Visible = true;
            _softIronEffectsLabel.Visible = true;
            _copyButton.Visible = true;
            // Made visible here but left disabled until TransitionToProgramChipFinished.
            _btnExportDataSet.Visible = true;
        }

        /// <summary>
        /// Transitions the window to its finished state after the calibration parameters
        /// have been written to the chip.
        /// </summary>
        public void TransitionToProgramChipFinished()
        {
            // This text matches neither check in _startButton_Click, and the button is disabled,
            // so no further start-button action is possible.
            _startButton.Text = "PARAMETERS WRITTEN";
            _startButton.Enabled = false;
            _mainText.Text = "Sensor Explorer has written the hard/soft iron calibration parameters to the VN-100 module.";
            // This is the only place the export button is enabled.
            _btnExportDataSet.Enabled = true;
        }

        /// <summary>
        /// Updates the calibration parameters that are displayed in the window.
        /// </summary>
        public void UpdateCalibrationParameters(double[] p)
        {
            // soft matrix
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    _softMatrixDisplay.Rows[r].Cells[c].Value = p[r * 3 + c].ToString(SINGLE_POINT_FORMAT);

            // hard vector
            for (int i = 0; i < 3; i++)
                _hardVectorDisplay[0, i].Value = p[i + 9].ToString(SINGLE_POINT_FORMAT);
        }

        /// <summary>
        /// Expects the same 12-element layout as UpdateCalibrationParameters. Only the diagonal
        /// indices 0, 4 and 8 are shown (row 1 reads p[4]) with five fixed decimals, so the greyed
        /// off-diagonal cells keep their labels. The indexer [0, i] means column 0, row i.
        /// </summary>
        public void UpdateRealtimeCalibrationParameters(double[] p)
        {
            // soft matrix
            for (int r = 0; r < 3; r++)
            {
                // Only update diagonal elements
                _softMatrixDisplay.Rows[r].Cells[r].Value = p[r * 3 + r].ToString("N5");
            }
                
            // hard vector
            for (int i = 0; i < 3; i++)
                _hardVectorDisplay[0, i].Value = p[i + 9].ToString("N5");
        }

        /// <summary>
        /// Called during updated-mode collection. The button becomes the stop button only when the
        /// count exceeds 500, so at exactly 500 it stays disabled.
        /// </summary>
        public void UpdateNumberOfMeasurementsProcessed(int numOfMeas)
        {
            _measurementsLabel.Visible = true;
            _measurementsLabel.Text =  String.Format("{0} Measurements Processed", numOfMeas);

            if(numOfMeas > 500)
            {
                // _startButton_Click compares against this exact text to raise
                // StopProcessingRequested.
                _startButton.Text = "STOP PROCESSING";
                _startButton.Enabled = true;
            }
        }

        public event EventHandler StartCalibrationRequested;
        public event EventHandler StopProcessingRequested;
        public event EventHandler QuitRequested;
        public event EventHandler FinishedRequested;
        public event EventHandler WriteParametersRequested;
        public event EventHandler CopyParametersToClipboardRequested;

        private void OnStopProcessingRequested()
        {
            if (StopProcessingRequested != null)
                StopProcessingRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// The button text acts as the state: it is checked first for the write label, then for the
        /// stop label. Any other text, normally START CALIBRATION, falls through to starting a
        /// calibration.
        /// </summary>
        private void _startButton_Click(object sender, EventArgs e)
        {
            if (_startButton.Text == WRITE_PARAMS_TEXT)
            {
                OnWriteParametersRequested();
                return;
            }
            else if (_startButton.Text == "STOP PROCESSING")
            {
                OnStopProcessingRequested();
                return;
            }

            if (_useUpdatedHsi)
            {
                // check the entered latitude and longtude are acceptable numbers

                double tempValue;
                // Both boxes must parse as numbers in the current culture. The parsed value is
                // discarded here and the boxes are parsed again below.
                if (!double.TryParse(_txtLatitude.Text, out tempValue) || !double.TryParse(_txtLongitude.Text, out tempValue))
                {
                    MessageBox.Show("Please enter a valid value for the latitude and longitude.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    UserSuppliedLatitude = double.Parse(_txtLatitude.Text);
                    UserSuppliedLongitude = double.Parse(_txtLongitude.Text);
                }
            }

            // In the other mode calibration starts straight away and the latitude and longitude
            // properties stay unset.
            OnStartCalibrationRequested();
        }
        
        /// <summary>
        /// Like the other On helpers, this raises its event only when it has a subscriber.
        /// </summary>
        private void OnWriteParametersRequested()
        {
            if (WriteParametersRequested != null)
                WriteParametersRequested(this, new EventArgs());
        }

        private void OnStartCalibrationRequested()
        {
            if (StartCalibrationRequested != null)
                StartCalibrationRequested(this, new EventArgs());
        }

        private void OnCopyParametersToClipboardRequested()
        {
            if (CopyParametersToClipboardRequested != null)
                CopyParametersToClipboardRequested(this, new EventArgs());
        }



        /// <summary>
        /// The choice comes from the button text, which only TransitionToDisplayResults changes to
        /// "Finished"; before that, the button raises QuitRequested.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            if (_cancelButton.Text == "Finished")
            {
                if (FinishedRequested != null)
                    FinishedRequested(this, EventArgs.Empty);
            }
            else
            {
                if (QuitRequested != null)
                    QuitRequested(this, new EventArgs());
            }
        }

        private void _copyButton_Click(object sender, EventArgs e)
        {
            OnCopyParametersToClipboardRequested();
        }

        private void BtnExportDataSetClick(object sender, EventArgs e)
        {
            OnRequestExportDataSet();
        }

        /// <summary>
        /// Releases the designer components container, if one exists, before the base form disposes
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places every control. The grids start hidden, disabled and read-only. The
        /// horizontal positions set here for centred controls and the grid sizes are later
        /// overwritten by AlignControls and the Adjust methods.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HardSoftIronCalWizard));
            _progressBar = new ProgressBar();
            _cancelButton = new Button();
            _measurementsLabel = new Label();
            _mainText = new TextBox();
            _startButton = new Button();
            _softMatrixDisplay = new DataGridView();
            _hardVectorDisplay = new DataGridView();
            _softIronEffectsLabel = new Label();
            _hardIronEffectsLabel = new Label();
            _copyButton = new Button();
            _numOfMeasPanel = new Panel();
            label1 = new Label();
            _numOfMeasurements = new NumericUpDown();
            _txtLongitude = new TextBox();
            _txtLatitude = new TextBox();
            _lblLongitude = new Label();
            _lblLatitude = new Label();
            _btnExportDataSet = new Button();
            ((ISupportInitialize)_softMatrixDisplay).BeginInit();
            ((ISupportInitialize)_hardVectorDisplay).BeginInit();
            _numOfMeasPanel.SuspendLayout();
            ((ISupportInitialize)_numOfMeasurements).BeginInit();
            SuspendLayout();

            // _progressBar
            _progressBar.Location = new Point(36, 345);
            _progressBar.Name = "_progressBar";
            _progressBar.Size = new Size(516, 13);
            _progressBar.TabIndex = 0;

            // _cancelButton
            _cancelButton.Location = new Point(518, 380);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.TabIndex = 1;
            _cancelButton.Text = "Cancel";
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += new EventHandler(_cancelButton_Click);

            // _measurementsLabel
            _measurementsLabel.AutoSize = true;
            _measurementsLabel.Location = new Point(194, 328);
            _measurementsLabel.Name = "_measurementsLabel";
            _measurementsLabel.Size = new Size(126, 13);
            _measurementsLabel.TabIndex = 7;
            _measurementsLabel.Text = "0 of 2,250 measurements";

            // _mainText
            _mainText.BorderStyle = BorderStyle.None;
            _mainText.Location = new Point(12, 12);
            _mainText.Multiline = true;
            _mainText.Name = "_mainText";
            _mainText.ReadOnly = true;
            _mainText.Size = new Size(575, 156);
            _mainText.TabIndex = 8;
            _mainText.Text = resources.GetString("_mainText.Text");

            // _startButton
            _startButton.Location = new Point(197, 296);
            _startButton.Name = "_startButton";
            _startButton.Size = new Size(186, 23);
            _startButton.TabIndex = 10;
            _startButton.Text = "START CALIBRATION";
            _startButton.UseVisualStyleBackColor = true;
            _startButton.Click += new EventHandler(_startButton_Click);

            // _softMatrixDisplay
            _softMatrixDisplay.AllowUserToAddRows = false;
            _softMatrixDisplay.AllowUserToDeleteRows = false;
            _softMatrixDisplay.AllowUserToResizeColumns = false;
            _softMatrixDisplay.AllowUserToResizeRows = false;
            _softMatrixDisplay.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _softMatrixDisplay.ColumnHeadersVisible = false;
            _softMatrixDisplay.EditMode = DataGridViewEditMode.EditProgrammatically;
            _softMatrixDisplay.Enabled = false;
            _softMatrixDisplay.Location = new Point(17, 187);
            _softMatrixDisplay.Name = "_softMatrixDisplay";
            _softMatrixDisplay.ReadOnly = true;
            _softMatrixDisplay.RowHeadersVisible = false;
            _softMatrixDisplay.Size = new Size(271, 85);
            _softMatrixDisplay.TabIndex = 12;
            _softMatrixDisplay.Visible = false;

            // _hardVectorDisplay
            _hardVectorDisplay.AllowUserToAddRows = false;
            _hardVectorDisplay.AllowUserToDeleteRows = false;
            _hardVectorDisplay.AllowUserToResizeColumns = false;
            _hardVectorDisplay.AllowUserToResizeRows = false;
            _hardVectorDisplay.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _hardVectorDisplay.ColumnHeadersVisible = false;
            _hardVectorDisplay.Enabled = false;
            _hardVectorDisplay.Location = new Point(370, 187);
            _hardVectorDisplay.Name = "_hardVectorDisplay";
            _hardVectorDisplay.ReadOnly = true;
            _hardVectorDisplay.RowHeadersVisible = false;
            _hardVectorDisplay.Size = new Size(122, 85);
            _hardVectorDisplay.TabIndex = 13;
            _hardVectorDisplay.Visible = false;

            // _softIronEffectsLabel
            _softIronEffectsLabel.AutoSize = true;
            _softIronEffectsLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            _softIronEffectsLabel.Location = new Point(103, 171);
            _softIronEffectsLabel.Name = "_softIronEffectsLabel";
            _softIronEffectsLabel.Size = new Size(100, 13);
            _softIronEffectsLabel.TabIndex = 14;
            _softIronEffectsLabel.Text = "Soft Iron Effects";
            _softIronEffectsLabel.Visible = false;

            // _hardIronEffectsLabel
            _hardIronEffectsLabel.AutoSize = true;
            _hardIronEffectsLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            _hardIronEffectsLabel.Location = new Point(379, 171);
            _hardIronEffectsLabel.Name = "_hardIronEffectsLabel";
            _hardIronEffectsLabel.Size = new Size(104, 13);
            _hardIronEffectsLabel.TabIndex = 15;
            _hardIronEffectsLabel.Text = "Hard Iron Effects";
            _hardIronEffectsLabel.Visible = false;

            // _copyButton
            _copyButton.Location = new Point(197, 267);
            _copyButton.Name = "_copyButton";
            _copyButton.Size = new Size(186, 23);
            _copyButton.TabIndex = 16;
            _copyButton.Text = "COPY VALUES TO CLIPBOARD";
            _copyButton.UseVisualStyleBackColor = true;
            _copyButton.Visible = false;
            _copyButton.Click += new EventHandler(_copyButton_Click);

            // _numOfMeasPanel
            _numOfMeasPanel.Controls.Add(label1);
            _numOfMeasPanel.Controls.Add(_numOfMeasurements);
            _numOfMeasPanel.Location = new Point(120, 187);
            _numOfMeasPanel.Name = "_numOfMeasPanel";
            _numOfMeasPanel.Size = new Size(263, 29);
            _numOfMeasPanel.TabIndex = 17;

            // label1
            label1.AutoSize = true;
            label1.Location = new Point(3, 5);
            label1.Name = "label1";
            label1.Size = new Size(175, 13);
            label1.TabIndex = 1;
            label1.Text = "Number of Measurements to Collect";

            // _numOfMeasurements
            _numOfMeasurements.Location = new Point(184, 3);
            _numOfMeasurements.Maximum = 100000;
            _numOfMeasurements.Minimum = 100;
            _numOfMeasurements.Name = "_numOfMeasurements";
            _numOfMeasurements.Size = new Size(70, 20);
            _numOfMeasurements.TabIndex = 0;
            _numOfMeasurements.Value = 1000;

            // _txtLongitude
            _txtLongitude.Location = new Point(263, 233);
            _txtLongitude.Name = "_txtLongitude";
            _txtLongitude.Size = new Size(100, 20);
            _txtLongitude.TabIndex = 21;
            _txtLongitude.Visible = false;

            // _txtLatitude
            _txtLatitude.Location = new Point(263, 207);
            _txtLatitude.Name = "_txtLatitude";
            _txtLatitude.Size = new Size(100, 20);
            _txtLatitude.TabIndex = 20;
            _txtLatitude.Visible = false;

            // _lblLongitude
            _lblLongitude.AutoSize = true;
            _lblLongitude.Location = new Point(203, 236);
            _lblLongitude.Name = "_lblLongitude";
            _lblLongitude.Size = new Size(54, 13);
            _lblLongitude.TabIndex = 19;
            _lblLongitude.Text = "Longitude";
            _lblLongitude.Visible = false;

            // _lblLatitude
            _lblLatitude.AutoSize = true;
            _lblLatitude.Location = new Point(203, 210);
            _lblLatitude.Name = "_lblLatitude";
            _lblLatitude.Size = new Size(45, 13);
            _lblLatitude.TabIndex = 18;
            _lblLatitude.Text = "Latitude";
            _lblLatitude.Visible = false;

            // _btnExportDataSet
            _btnExportDataSet.Enabled = false;
            _btnExportDataSet.Location = new Point(197, 325);
            _btnExportDataSet.Name = "_btnExportDataSet";
            _btnExportDataSet.Size = new Size(186, 23);
            _btnExportDataSet.TabIndex = 22;
            _btnExportDataSet.Text = "EXPORT DATA SET";
            _btnExportDataSet.UseVisualStyleBackColor = true;
            _btnExportDataSet.Visible = false;
            _btnExportDataSet.Click += new EventHandler(BtnExportDataSetClick);

            // HardSoftIronCalWizard
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(599, 409);
            Controls.Add(_btnExportDataSet);
            Controls.Add(_txtLongitude);
            Controls.Add(_txtLatitude);
            Controls.Add(_lblLongitude);
            Controls.Add(_lblLatitude);
            Controls.Add(_numOfMeasPanel);
            Controls.Add(_copyButton);
            Controls.Add(_hardIronEffectsLabel);
            Controls.Add(_softIronEffectsLabel);
            Controls.Add(_hardVectorDisplay);
            Controls.Add(_softMatrixDisplay);
            Controls.Add(_startButton);
            Controls.Add(_mainText);
            Controls.Add(_measurementsLabel);
            Controls.Add(_cancelButton);
            Controls.Add(_progressBar);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "HardSoftIronCalWizard";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "3D Magnetic Hard/Soft Iron Calibration Wizard";
            ((ISupportInitialize)_softMatrixDisplay).EndInit();
            ((ISupportInitialize)_hardVectorDisplay).EndInit();
            _numOfMeasPanel.ResumeLayout(false);
            _numOfMeasPanel.PerformLayout();
            ((ISupportInitialize)_numOfMeasurements).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
