using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.SensorExplorer.Algorithms
{
    partial class WriteLastComputedHsiParameters
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Vector2 hardIronDimensions = new Vector2();
            Vector2 softIronDimensions = new Vector2();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TwoDHardSoftIronCalibrationWizard));
            this._btnNext = new System.Windows.Forms.Button();
            this._wizardPages = new WizardPages();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._btnCopyParametersToClipboard = new System.Windows.Forms.Button();
            this._btnWriteParamsToSensor = new System.Windows.Forms.Button();
            this._txtSucessfulMessage = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._mvHardIron = new TorteDex.Windows.MatrixView();
            this._mvSoftIron = new TorteDex.Windows.MatrixView();
            this._wizardPages.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnNext
            // 
            this._btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnNext.Location = new System.Drawing.Point(448, 346);
            this._btnNext.Name = "_btnNext";
            this._btnNext.Size = new System.Drawing.Size(75, 23);
            this._btnNext.TabIndex = 3;
            this._btnNext.Text = "Finished";
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this.BtnNextClick);
            // 
            // _wizardPages
            // 
            this._wizardPages.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this._wizardPages.Controls.Add(this.tabPage1);
            this._wizardPages.Location = new System.Drawing.Point(3, 3);
            this._wizardPages.Name = "_wizardPages";
            this._wizardPages.SelectedIndex = 0;
            this._wizardPages.Size = new System.Drawing.Size(524, 341);
            this._wizardPages.TabIndex = 1;
            // 
            // tabPage1
            // 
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
            this.tabPage1.Size = new System.Drawing.Size(516, 312);
            this.tabPage1.TabIndex = 2;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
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
            this._txtSucessfulMessage.Text = "Displayed below are the last successfully computed had/soft iron calibration parameters. Please click the \"Write Parameters To Sensor\" button to write to the sensor.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(175, 88);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Soft Iron";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(382, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Hard Iron";
            // 
            // _mvHardIron
            // 
            this._mvHardIron.AutoSize = true;
            this._mvHardIron.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._mvHardIron.DisplayedMatrix = null;
            hardIronDimensions.X = 3D;
            hardIronDimensions.Y = 1D;
            this._mvHardIron.DisplayedMatrixDimensions = hardIronDimensions;
            this._mvHardIron.Location = new System.Drawing.Point(358, 104);
            this._mvHardIron.Name = "_mvHardIron";
            this._mvHardIron.Size = new System.Drawing.Size(101, 67);
            this._mvHardIron.TabIndex = 2;
            // 
            // _mvSoftIron
            // 
            this._mvSoftIron.AutoSize = true;
            this._mvSoftIron.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._mvSoftIron.DisplayedMatrix = null;
            softIronDimensions.X = 3D;
            softIronDimensions.Y = 3D;
            this._mvSoftIron.DisplayedMatrixDimensions = softIronDimensions;
            this._mvSoftIron.Location = new System.Drawing.Point(48, 104);
            this._mvSoftIron.Name = "_mvSoftIron";
            this._mvSoftIron.Size = new System.Drawing.Size(301, 67);
            this._mvSoftIron.TabIndex = 0;
            // 
            // WriteLastComputedHsiParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 372);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._wizardPages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "TwoDHardSoftIronCalibrationWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Last Computed Magnetic Hard/Soft Iron Parameters";
            this._wizardPages.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.ResumeLayout(false);
        }

        private WizardPages _wizardPages;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.TabPage tabPage1;
        private TorteDex.Windows.MatrixView _mvSoftIron;
        private TorteDex.Windows.MatrixView _mvHardIron;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button _btnCopyParametersToClipboard;
        private System.Windows.Forms.Button _btnWriteParamsToSensor;
        private System.Windows.Forms.TextBox _txtSucessfulMessage;
    }
}
