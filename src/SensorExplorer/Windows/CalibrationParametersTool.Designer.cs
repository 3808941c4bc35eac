namespace TorteDex.SensorExplorer.Windows
{
	partial class CalibrationParametersTool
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationParametersTool));
            this.kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this._btnClose = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this._btnSaveCalibrationParameters = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this._btnOpenCalibrationParameters = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this._btnWriteCalibrationParameters = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this._btnReadCalibrationParameters = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.kryptonWrapLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
            this._dgvCalParams = new ComponentFactory.Krypton.Toolkit.KryptonDataGridView();
            this.Index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CalParamColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.kryptonWrapLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
            this._tbLog = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).BeginInit();
            this.kryptonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dgvCalParams)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonPanel
            // 
            this.kryptonPanel.Controls.Add(this.kryptonWrapLabel2);
            this.kryptonPanel.Controls.Add(this._tbLog);
            this.kryptonPanel.Controls.Add(this.kryptonWrapLabel1);
            this.kryptonPanel.Controls.Add(this._dgvCalParams);
            this.kryptonPanel.Controls.Add(this._btnClose);
            this.kryptonPanel.Controls.Add(this._btnSaveCalibrationParameters);
            this.kryptonPanel.Controls.Add(this._btnOpenCalibrationParameters);
            this.kryptonPanel.Controls.Add(this._btnWriteCalibrationParameters);
            this.kryptonPanel.Controls.Add(this._btnReadCalibrationParameters);
            this.kryptonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel.Name = "kryptonPanel";
            this.kryptonPanel.Size = new System.Drawing.Size(777, 584);
            this.kryptonPanel.TabIndex = 0;
            // 
            // _btnClose
            // 
            this._btnClose.Location = new System.Drawing.Point(13, 154);
            this._btnClose.Name = "_btnClose";
            this._btnClose.Size = new System.Drawing.Size(225, 25);
            this._btnClose.TabIndex = 4;
            this._btnClose.Values.Text = "Close";
            this._toolTip.SetToolTip(this._btnClose, "Close this tool window.");
            this._btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // _btnSaveCalibrationParameters
            // 
            this._btnSaveCalibrationParameters.Enabled = false;
            this._btnSaveCalibrationParameters.Location = new System.Drawing.Point(12, 123);
            this._btnSaveCalibrationParameters.Name = "_btnSaveCalibrationParameters";
            this._btnSaveCalibrationParameters.Size = new System.Drawing.Size(225, 25);
            this._btnSaveCalibrationParameters.TabIndex = 3;
            this._btnSaveCalibrationParameters.Values.Text = "Save Calibration Parameters";
            this._toolTip.SetToolTip(this._btnSaveCalibrationParameters, "Saves the calibration parameters to a file.");
            this._btnSaveCalibrationParameters.Click += new System.EventHandler(this.BtnSaveCalibrationParameters_Click);
            // 
            // _btnOpenCalibrationParameters
            // 
            this._btnOpenCalibrationParameters.Location = new System.Drawing.Point(13, 92);
            this._btnOpenCalibrationParameters.Name = "_btnOpenCalibrationParameters";
            this._btnOpenCalibrationParameters.Size = new System.Drawing.Size(224, 25);
            this._btnOpenCalibrationParameters.TabIndex = 2;
            this._btnOpenCalibrationParameters.Values.Text = "Open Calibration Parameters";
            this._toolTip.SetToolTip(this._btnOpenCalibrationParameters, "Load calibration parameters from a file. This action does NOT write any values to" +
                    " the sensor.");
            this._btnOpenCalibrationParameters.Click += new System.EventHandler(this.BtnOpenCalibrationParameters_Click);
            // 
            // _btnWriteCalibrationParameters
            // 
            this._btnWriteCalibrationParameters.Enabled = false;
            this._btnWriteCalibrationParameters.Location = new System.Drawing.Point(12, 61);
            this._btnWriteCalibrationParameters.Name = "_btnWriteCalibrationParameters";
            this._btnWriteCalibrationParameters.Size = new System.Drawing.Size(225, 25);
            this._btnWriteCalibrationParameters.TabIndex = 1;
            this._btnWriteCalibrationParameters.Values.Text = "Write Calibration Parameters";
            this._toolTip.SetToolTip(this._btnWriteCalibrationParameters, "Writes all of the currently loaded calibration parameters to the sensor.");
            this._btnWriteCalibrationParameters.Click += new System.EventHandler(this.BtnWriteCalibrationParameters_Click);
            // 
            // _btnReadCalibrationParameters
            // 
            this._btnReadCalibrationParameters.Location = new System.Drawing.Point(13, 30);
            this._btnReadCalibrationParameters.Name = "_btnReadCalibrationParameters";
            this._btnReadCalibrationParameters.Size = new System.Drawing.Size(224, 25);
            this._btnReadCalibrationParameters.TabIndex = 0;
            this._btnReadCalibrationParameters.Values.Text = "Read Calibration Parameters";
            this._toolTip.SetToolTip(this._btnReadCalibrationParameters, "Read all of the calibration parameters from the sensor.");
            this._btnReadCalibrationParameters.Click += new System.EventHandler(this.BtnReadCalibrationParameters_Click);
            // 
            // kryptonWrapLabel1
            // 
            this.kryptonWrapLabel1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.kryptonWrapLabel1.ForeColor = System.Drawing.Color.White;
            this.kryptonWrapLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
            this.kryptonWrapLabel1.Location = new System.Drawing.Point(41, 198);
            this.kryptonWrapLabel1.Name = "kryptonWrapLabel1";
            this.kryptonWrapLabel1.Size = new System.Drawing.Size(169, 15);
            this.kryptonWrapLabel1.Text = "Loaded Calibration Parameters";
            // 
            // _dgvCalParams
            // 
            this._dgvCalParams.AllowUserToAddRows = false;
            this._dgvCalParams.AllowUserToDeleteRows = false;
            this._dgvCalParams.AllowUserToResizeColumns = false;
            this._dgvCalParams.AllowUserToResizeRows = false;
            this._dgvCalParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Index,
            this.CalParamColumn});
            this._dgvCalParams.Location = new System.Drawing.Point(13, 216);
            this._dgvCalParams.Name = "_dgvCalParams";
            this._dgvCalParams.RowHeadersVisible = false;
            this._dgvCalParams.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._dgvCalParams.Size = new System.Drawing.Size(225, 356);
            this._dgvCalParams.TabIndex = 5;
            // 
            // Index
            // 
            this.Index.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Index.FillWeight = 20F;
            this.Index.HeaderText = "Index";
            this.Index.Name = "Index";
            this.Index.ReadOnly = true;
            this.Index.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Index.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Index.Width = 45;
            // 
            // CalParamColumn
            // 
            this.CalParamColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.CalParamColumn.HeaderText = "Calibration Parameter";
            this.CalParamColumn.Name = "CalParamColumn";
            this.CalParamColumn.ReadOnly = true;
            this.CalParamColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // kryptonWrapLabel2
            // 
            this.kryptonWrapLabel2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.kryptonWrapLabel2.ForeColor = System.Drawing.Color.White;
            this.kryptonWrapLabel2.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
            this.kryptonWrapLabel2.Location = new System.Drawing.Point(457, 13);
            this.kryptonWrapLabel2.Name = "kryptonWrapLabel2";
            this.kryptonWrapLabel2.Size = new System.Drawing.Size(70, 15);
            this.kryptonWrapLabel2.Text = "Activity Log";
            // 
            // _tbLog
            // 
            this._tbLog.Location = new System.Drawing.Point(244, 31);
            this._tbLog.Multiline = true;
            this._tbLog.Name = "_tbLog";
            this._tbLog.ReadOnly = true;
            this._tbLog.Size = new System.Drawing.Size(521, 541);
            this._tbLog.TabIndex = 7;
            // 
            // CalibrationParametersTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(777, 584);
            this.Controls.Add(this.kryptonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CalibrationParametersTool";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Calibration Parameters Tool";
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).EndInit();
            this.kryptonPanel.ResumeLayout(false);
            this.kryptonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dgvCalParams)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonButton _btnClose;
		private ComponentFactory.Krypton.Toolkit.KryptonButton _btnSaveCalibrationParameters;
		private ComponentFactory.Krypton.Toolkit.KryptonButton _btnOpenCalibrationParameters;
		private ComponentFactory.Krypton.Toolkit.KryptonButton _btnWriteCalibrationParameters;
		private ComponentFactory.Krypton.Toolkit.KryptonButton _btnReadCalibrationParameters;
		private System.Windows.Forms.ToolTip _toolTip;
		private ComponentFactory.Krypton.Toolkit.KryptonWrapLabel kryptonWrapLabel2;
		private ComponentFactory.Krypton.Toolkit.KryptonTextBox _tbLog;
		private ComponentFactory.Krypton.Toolkit.KryptonWrapLabel kryptonWrapLabel1;
		private ComponentFactory.Krypton.Toolkit.KryptonDataGridView _dgvCalParams;
		private System.Windows.Forms.DataGridViewTextBoxColumn Index;
		private System.Windows.Forms.DataGridViewTextBoxColumn CalParamColumn;
	}
}
