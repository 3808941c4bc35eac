namespace TorteDex.SensorExplorer.Algorithms
{
    partial class HardSoftIronCalibrationWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HardSoftIronCalibrationWizard));
            TorteDex.Maths.LinearAlgebra.Vector2 hardIronDimensions = new TorteDex.Maths.LinearAlgebra.Vector2();
            TorteDex.Maths.LinearAlgebra.Vector2 softIronDimensions = new TorteDex.Maths.LinearAlgebra.Vector2();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnNext = new System.Windows.Forms.Button();
            this._view = new TorteDex.SensorExplorer.OpenGlPanel();
            this._wizardPages = new TorteDex.SensorExplorer.Algorithms.WizardPages();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this._nudStartDelay = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._btnStartStop = new System.Windows.Forms.Button();
            this._txtCollectData = new System.Windows.Forms.TextBox();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._btnExportCollectedDataSet = new System.Windows.Forms.Button();
            this._btnCopyParametersToClipboard = new System.Windows.Forms.Button();
            this._btnWriteParamsToSensor = new System.Windows.Forms.Button();
            this._txtSucessfulMessage = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._mvHardIron = new TorteDex.Windows.MatrixView();
            this._mvSoftIron = new TorteDex.Windows.MatrixView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.button1 = new System.Windows.Forms.Button();
            this._txtErrorMessage = new System.Windows.Forms.TextBox();
            this._btnRerunWizard = new System.Windows.Forms.Button();
            this._txtError = new System.Windows.Forms.TextBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this._txtLeaveBlank = new System.Windows.Forms.TextBox();
            this._txtConfigureCom = new System.Windows.Forms.TextBox();
            this._txtLatitudeLongitudeRequired = new System.Windows.Forms.TextBox();
            this._txtLongitude = new System.Windows.Forms.TextBox();
            this._txtLatitude = new System.Windows.Forms.TextBox();
            this._lblLongitude = new System.Windows.Forms.Label();
            this._lblLatitude = new System.Windows.Forms.Label();
            this._lblDivisions = new System.Windows.Forms.Label();
            this._cmbDivisions = new System.Windows.Forms.ComboBox();
            this._cmbBaudrate = new System.Windows.Forms.ComboBox();
            this._cmbComPort = new System.Windows.Forms.ComboBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this._lblBaudrate = new System.Windows.Forms.Label();
            this._lblComPort = new System.Windows.Forms.Label();
            this._wizardPages.SuspendLayout();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudStartDelay)).BeginInit();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.Location = new System.Drawing.Point(769, 522);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 2;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // _btnNext
            // 
            this._btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnNext.Location = new System.Drawing.Point(688, 522);
            this._btnNext.Name = "_btnNext";
            this._btnNext.Size = new System.Drawing.Size(75, 23);
            this._btnNext.TabIndex = 3;
            this._btnNext.Text = "Next >>";
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this.BtnNextClick);
            // 
            // _view
            // 
            this._view.Location = new System.Drawing.Point(5, 3);
            this._view.Name = "_view";
            this._view.Size = new System.Drawing.Size(460, 542);
            this._view.TabIndex = 4;
            // 
            // _wizardPages
            // 
            this._wizardPages.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this._wizardPages.Controls.Add(this.tabPage4);
            this._wizardPages.Controls.Add(this.tabPage1);
            this._wizardPages.Controls.Add(this.tabPage2);
            this._wizardPages.Controls.Add(this.tabPage5);
            this._wizardPages.Location = new System.Drawing.Point(463, 3);
            this._wizardPages.Name = "_wizardPages";
            this._wizardPages.SelectedIndex = 0;
            this._wizardPages.Size = new System.Drawing.Size(381, 513);
            this._wizardPages.TabIndex = 1;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this._nudStartDelay);
            this.tabPage4.Controls.Add(this.label1);
            this.tabPage4.Controls.Add(this._btnStartStop);
            this.tabPage4.Controls.Add(this._txtCollectData);
            this.tabPage4.Location = new System.Drawing.Point(4, 25);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(373, 484);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // _nudStartDelay
            // 
            this._nudStartDelay.Location = new System.Drawing.Point(210, 240);
            this._nudStartDelay.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this._nudStartDelay.Name = "_nudStartDelay";
            this._nudStartDelay.Size = new System.Drawing.Size(53, 20);
            this._nudStartDelay.TabIndex = 14;
            this._nudStartDelay.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(114, 242);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Start Delay (secs)";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _btnStartStop
            // 
            this._btnStartStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnStartStop.Location = new System.Drawing.Point(118, 131);
            this._btnStartStop.Name = "_btnStartStop";
            this._btnStartStop.Size = new System.Drawing.Size(139, 89);
            this._btnStartStop.TabIndex = 12;
            this._btnStartStop.Text = "START";
            this._btnStartStop.UseVisualStyleBackColor = true;
            this._btnStartStop.Click += new System.EventHandler(this.BtnStartStop_Click);
            // 
            // _txtCollectData
            // 
            this._txtCollectData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtCollectData.Location = new System.Drawing.Point(4, 4);
            this._txtCollectData.Multiline = true;
            this._txtCollectData.Name = "_txtCollectData";
            this._txtCollectData.ReadOnly = true;
            this._txtCollectData.Size = new System.Drawing.Size(366, 101);
            this._txtCollectData.TabIndex = 8;
            this._txtCollectData.TabStop = false;
            this._txtCollectData.Text = resources.GetString("_txtCollectData.Text");
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._btnExportCollectedDataSet);
            this.tabPage1.Controls.Add(this._btnCopyParametersToClipboard);
            this.tabPage1.Controls.Add(this._btnWriteParamsToSensor);
            this.tabPage1.Controls.Add(this._txtSucessfulMessage);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this._mvHardIron);
            this.tabPage1.Controls.Add(this._mvSoftIron);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(373, 484);
            this.tabPage1.TabIndex = 2;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _btnExportCollectedDataSet
            // 
            this._btnExportCollectedDataSet.Location = new System.Drawing.Point(167, 262);
            this._btnExportCollectedDataSet.Name = "_btnExportCollectedDataSet";
            this._btnExportCollectedDataSet.Size = new System.Drawing.Size(172, 23);
            this._btnExportCollectedDataSet.TabIndex = 9;
            this._btnExportCollectedDataSet.Text = "Export Collected Data Set";
            this._btnExportCollectedDataSet.UseVisualStyleBackColor = true;
            this._btnExportCollectedDataSet.Click += new System.EventHandler(this.BtnExportCollectedDataSetClick);
            // 
            // _btnCopyParametersToClipboard
            // 
            this._btnCopyParametersToClipboard.Location = new System.Drawing.Point(167, 233);
            this._btnCopyParametersToClipboard.Name = "_btnCopyParametersToClipboard";
            this._btnCopyParametersToClipboard.Size = new System.Drawing.Size(172, 23);
            this._btnCopyParametersToClipboard.TabIndex = 8;
            this._btnCopyParametersToClipboard.Text = "Copy Parameters To Clipboard";
            this._btnCopyParametersToClipboard.UseVisualStyleBackColor = true;
            this._btnCopyParametersToClipboard.Click += new System.EventHandler(this.BtnCopyParametersToClipboardClick);
            // 
            // _btnWriteParamsToSensor
            // 
            this._btnWriteParamsToSensor.Location = new System.Drawing.Point(167, 204);
            this._btnWriteParamsToSensor.Name = "_btnWriteParamsToSensor";
            this._btnWriteParamsToSensor.Size = new System.Drawing.Size(172, 23);
            this._btnWriteParamsToSensor.TabIndex = 7;
            this._btnWriteParamsToSensor.Text = "Write Parameters To Sensor";
            this._btnWriteParamsToSensor.UseVisualStyleBackColor = true;
            this._btnWriteParamsToSensor.Click += new System.EventHandler(this.BtnWriteParamsToSensorClick);
            // 
            // _txtSucessfulMessage
            // 
            this._txtSucessfulMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtSucessfulMessage.Location = new System.Drawing.Point(88, 42);
            this._txtSucessfulMessage.Multiline = true;
            this._txtSucessfulMessage.Name = "_txtSucessfulMessage";
            this._txtSucessfulMessage.ReadOnly = true;
            this._txtSucessfulMessage.Size = new System.Drawing.Size(331, 39);
            this._txtSucessfulMessage.TabIndex = 6;
            this._txtSucessfulMessage.Text = "The 2D hard/soft iron calibration was successful. The computed parameters are lis" +
                "ted below.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(100, 88);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Soft Iron";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(275, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Hard Iron";
            // 
            // _mvHardIron
            // 
            this._mvHardIron.AutoSize = true;
            this._mvHardIron.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            hardIronDimensions.X = 3;
            hardIronDimensions.Y = 1;
            this._mvHardIron.DisplayedMatrixDimensions = hardIronDimensions;
            this._mvHardIron.Location = new System.Drawing.Point(260, 104);
            this._mvHardIron.Name = "_mvHardIron";
            this._mvHardIron.TabIndex = 2;
            // 
            // _mvSoftIron
            // 
            this._mvSoftIron.AutoSize = true;
            this._mvSoftIron.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            softIronDimensions.X = 3;
            softIronDimensions.Y = 3;
            this._mvSoftIron.DisplayedMatrixDimensions = softIronDimensions;
            this._mvSoftIron.Location = new System.Drawing.Point(20, 104);
            this._mvSoftIron.Name = "_mvSoftIron";
            this._mvSoftIron.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.button1);
            this.tabPage2.Controls.Add(this._txtErrorMessage);
            this.tabPage2.Controls.Add(this._btnRerunWizard);
            this.tabPage2.Controls.Add(this._txtError);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(373, 484);
            this.tabPage2.TabIndex = 3;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(393, 21);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 11;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // _txtErrorMessage
            // 
            this._txtErrorMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtErrorMessage.Location = new System.Drawing.Point(110, 128);
            this._txtErrorMessage.Multiline = true;
            this._txtErrorMessage.Name = "_txtErrorMessage";
            this._txtErrorMessage.ReadOnly = true;
            this._txtErrorMessage.Size = new System.Drawing.Size(317, 39);
            this._txtErrorMessage.TabIndex = 10;
            this._txtErrorMessage.Text = "There was an error encountered in computing the hard/soft iron calibration parame" +
                "ters. The error message is listed below.";
            // 
            // _btnRerunWizard
            // 
            this._btnRerunWizard.Location = new System.Drawing.Point(172, 198);
            this._btnRerunWizard.Name = "_btnRerunWizard";
            this._btnRerunWizard.Size = new System.Drawing.Size(172, 23);
            this._btnRerunWizard.TabIndex = 9;
            this._btnRerunWizard.Text = "Rerun Hard/Soft Iron Wizard";
            this._btnRerunWizard.UseVisualStyleBackColor = true;
            this._btnRerunWizard.Click += new System.EventHandler(this.BtnRerunWizardClick);
            // 
            // _txtError
            // 
            this._txtError.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtError.Location = new System.Drawing.Point(110, 65);
            this._txtError.Multiline = true;
            this._txtError.Name = "_txtError";
            this._txtError.ReadOnly = true;
            this._txtError.Size = new System.Drawing.Size(317, 39);
            this._txtError.TabIndex = 8;
            this._txtError.Text = "There was an error encountered in computing the hard/soft iron calibration parame" +
                "ters. The error message is listed below.";
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this._txtLeaveBlank);
            this.tabPage5.Controls.Add(this._txtConfigureCom);
            this.tabPage5.Controls.Add(this._txtLatitudeLongitudeRequired);
            this.tabPage5.Controls.Add(this._txtLongitude);
            this.tabPage5.Controls.Add(this._txtLatitude);
            this.tabPage5.Controls.Add(this._lblLongitude);
            this.tabPage5.Controls.Add(this._lblLatitude);
            this.tabPage5.Controls.Add(this._lblDivisions);
            this.tabPage5.Controls.Add(this._cmbDivisions);
            this.tabPage5.Controls.Add(this._cmbBaudrate);
            this.tabPage5.Controls.Add(this._cmbComPort);
            this.tabPage5.Controls.Add(this.textBox1);
            this.tabPage5.Controls.Add(this._lblBaudrate);
            this.tabPage5.Controls.Add(this._lblComPort);
            this.tabPage5.Location = new System.Drawing.Point(4, 25);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(373, 484);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // _txtLeaveBlank
            // 
            this._txtLeaveBlank.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtLeaveBlank.Location = new System.Drawing.Point(6, 300);
            this._txtLeaveBlank.Multiline = true;
            this._txtLeaveBlank.Name = "_txtLeaveBlank";
            this._txtLeaveBlank.ReadOnly = true;
            this._txtLeaveBlank.Size = new System.Drawing.Size(364, 43);
            this._txtLeaveBlank.TabIndex = 15;
            this._txtLeaveBlank.Text = "If you have a VN-200 or VN-300, you may leave the fields blank and the wizard will" +
                " attempt to retrieve these values from the sensor\'s onboard GPS module.";
            // 
            // _txtConfigureCom
            // 
            this._txtConfigureCom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtConfigureCom.Location = new System.Drawing.Point(6, 43);
            this._txtConfigureCom.Multiline = true;
            this._txtConfigureCom.Name = "_txtConfigureCom";
            this._txtConfigureCom.ReadOnly = true;
            this._txtConfigureCom.Size = new System.Drawing.Size(364, 32);
            this._txtConfigureCom.TabIndex = 14;
            this._txtConfigureCom.Text = "Please configure the COM Port and Baudrate fields for the connection parameters f" +
                "or your attached TorteDex sensor.";
            // 
            // _txtLatitudeLongitudeRequired
            // 
            this._txtLatitudeLongitudeRequired.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtLatitudeLongitudeRequired.Location = new System.Drawing.Point(6, 263);
            this._txtLatitudeLongitudeRequired.Multiline = true;
            this._txtLatitudeLongitudeRequired.Name = "_txtLatitudeLongitudeRequired";
            this._txtLatitudeLongitudeRequired.ReadOnly = true;
            this._txtLatitudeLongitudeRequired.Size = new System.Drawing.Size(364, 31);
            this._txtLatitudeLongitudeRequired.TabIndex = 13;
            this._txtLatitudeLongitudeRequired.Text = "Latitude and longitude values are required to determine the angle of the existing" +
                " earth magnetic field.";
            // 
            // _txtLongitude
            // 
            this._txtLongitude.Location = new System.Drawing.Point(112, 388);
            this._txtLongitude.Name = "_txtLongitude";
            this._txtLongitude.Size = new System.Drawing.Size(121, 20);
            this._txtLongitude.TabIndex = 12;
            // 
            // _txtLatitude
            // 
            this._txtLatitude.Location = new System.Drawing.Point(112, 362);
            this._txtLatitude.Name = "_txtLatitude";
            this._txtLatitude.Size = new System.Drawing.Size(121, 20);
            this._txtLatitude.TabIndex = 11;
            // 
            // _lblLongitude
            // 
            this._lblLongitude.AutoSize = true;
            this._lblLongitude.Location = new System.Drawing.Point(52, 391);
            this._lblLongitude.Name = "_lblLongitude";
            this._lblLongitude.Size = new System.Drawing.Size(54, 13);
            this._lblLongitude.TabIndex = 10;
            this._lblLongitude.Text = "Longitude";
            this._lblLongitude.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblLatitude
            // 
            this._lblLatitude.AutoSize = true;
            this._lblLatitude.Location = new System.Drawing.Point(61, 365);
            this._lblLatitude.Name = "_lblLatitude";
            this._lblLatitude.Size = new System.Drawing.Size(45, 13);
            this._lblLatitude.TabIndex = 9;
            this._lblLatitude.Text = "Latitude";
            this._lblLatitude.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblDivisions
            // 
            this._lblDivisions.AutoSize = true;
            this._lblDivisions.Location = new System.Drawing.Point(53, 199);
            this._lblDivisions.Name = "_lblDivisions";
            this._lblDivisions.Size = new System.Drawing.Size(49, 13);
            this._lblDivisions.TabIndex = 8;
            this._lblDivisions.Text = "Divisions";
            this._lblDivisions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _cmbDivisions
            // 
            this._cmbDivisions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbDivisions.FormattingEnabled = true;
            this._cmbDivisions.Location = new System.Drawing.Point(112, 196);
            this._cmbDivisions.Name = "_cmbDivisions";
            this._cmbDivisions.Size = new System.Drawing.Size(121, 21);
            this._cmbDivisions.TabIndex = 7;
            this._cmbDivisions.SelectedIndexChanged += new System.EventHandler(this.CmbDivisions_SelectedIndexChanged);
            // 
            // _cmbBaudrate
            // 
            this._cmbBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbBaudrate.FormattingEnabled = true;
            this._cmbBaudrate.Location = new System.Drawing.Point(112, 150);
            this._cmbBaudrate.Name = "_cmbBaudrate";
            this._cmbBaudrate.Size = new System.Drawing.Size(121, 21);
            this._cmbBaudrate.TabIndex = 6;
            // 
            // _cmbComPort
            // 
            this._cmbComPort.FormattingEnabled = true;
            this._cmbComPort.Location = new System.Drawing.Point(112, 123);
            this._cmbComPort.Name = "_cmbComPort";
            this._cmbComPort.Size = new System.Drawing.Size(121, 21);
            this._cmbComPort.TabIndex = 5;
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(6, 3);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(364, 34);
            this.textBox1.TabIndex = 4;
            this.textBox1.Text = "The Magnetic Hard/Soft Iron Calibration Wizard will walk you through performing a" +
                " calibration for in-body magnetic distortions.";
            // 
            // _lblBaudrate
            // 
            this._lblBaudrate.AutoSize = true;
            this._lblBaudrate.Location = new System.Drawing.Point(56, 153);
            this._lblBaudrate.Name = "_lblBaudrate";
            this._lblBaudrate.Size = new System.Drawing.Size(50, 13);
            this._lblBaudrate.TabIndex = 1;
            this._lblBaudrate.Text = "Baudrate";
            this._lblBaudrate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblComPort
            // 
            this._lblComPort.AutoSize = true;
            this._lblComPort.Location = new System.Drawing.Point(53, 126);
            this._lblComPort.Name = "_lblComPort";
            this._lblComPort.Size = new System.Drawing.Size(53, 13);
            this._lblComPort.TabIndex = 0;
            this._lblComPort.Text = "COM Port";
            this._lblComPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // HardSoftIronCalibrationWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(848, 548);
            this.Controls.Add(this._view);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._wizardPages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "HardSoftIronCalibrationWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Magnetic Hard/Soft Iron Calibration Wizard";
            this._wizardPages.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudStartDelay)).EndInit();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private WizardPages _wizardPages;

        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.TextBox _txtCollectData;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private TorteDex.Windows.MatrixView _mvSoftIron;
        private TorteDex.Windows.MatrixView _mvHardIron;
        private System.Windows.Forms.Button _btnCopyParametersToClipboard;
        private System.Windows.Forms.Button _btnWriteParamsToSensor;
        private System.Windows.Forms.TextBox _txtSucessfulMessage;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox _txtErrorMessage;
        private System.Windows.Forms.Button _btnRerunWizard;
        private System.Windows.Forms.TextBox _txtError;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button _btnExportCollectedDataSet;
        private OpenGlPanel _view;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.Label _lblBaudrate;
        private System.Windows.Forms.Label _lblComPort;
        private System.Windows.Forms.ComboBox _cmbBaudrate;
        private System.Windows.Forms.ComboBox _cmbComPort;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label _lblDivisions;
        private System.Windows.Forms.ComboBox _cmbDivisions;
        private System.Windows.Forms.TextBox _txtLongitude;
        private System.Windows.Forms.TextBox _txtLatitude;
        private System.Windows.Forms.Label _lblLongitude;
        private System.Windows.Forms.Label _lblLatitude;
        private System.Windows.Forms.TextBox _txtLatitudeLongitudeRequired;
        private System.Windows.Forms.TextBox _txtConfigureCom;
        private System.Windows.Forms.TextBox _txtLeaveBlank;
        private System.Windows.Forms.Button _btnStartStop;
        private System.Windows.Forms.NumericUpDown _nudStartDelay;
        private System.Windows.Forms.Label label1;
    }
}
