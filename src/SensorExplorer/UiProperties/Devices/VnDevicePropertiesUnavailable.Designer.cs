namespace TorteDex.SensorExplorer.UiProperties.Devices
{
  partial class VnDevicePropertiesUnavailable
  {
    private System.ComponentModel.IContainer components = null;
    private ComponentFactory.Krypton.Toolkit.KryptonWrapLabel kryptonWrapLabel1;
    private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private ComponentFactory.Krypton.Toolkit.KryptonButton _btnEnableSensorQuerying;
    private VisualHint.SmartPropertyGrid.PropertyGrid _propertyGrid;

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

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.kryptonWrapLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
      this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this._btnEnableSensorQuerying = new ComponentFactory.Krypton.Toolkit.KryptonButton();
      this._propertyGrid = new VisualHint.SmartPropertyGrid.PropertyGrid();
      ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
      this.kryptonPanel1.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._propertyGrid)).BeginInit();
      this.SuspendLayout();
      // 
      // kryptonWrapLabel1
      // 
      this.kryptonWrapLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.kryptonWrapLabel1.AutoSize = false;
      this.kryptonWrapLabel1.Font = new System.Drawing.Font("Segoe UI", 9F);
      this.kryptonWrapLabel1.ForeColor = System.Drawing.Color.Black;
      this.kryptonWrapLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalDataValue;
      this.kryptonWrapLabel1.Location = new System.Drawing.Point(3, 0);
      this.kryptonWrapLabel1.Name = "kryptonWrapLabel1";
      this.kryptonWrapLabel1.Size = new System.Drawing.Size(240, 65);
      this.kryptonWrapLabel1.StateCommon.TextColor = System.Drawing.Color.Black;
      this.kryptonWrapLabel1.Text = "Sensor properties are unavailable because sensor querying has been disabled. Plea" +
    "se click the button below to enable sensor querying and to show the sensor\'s pro" +
    "perties.";
      // 
      // kryptonPanel1
      // 
      this.kryptonPanel1.Controls.Add(this.tableLayoutPanel1);
      this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
      this.kryptonPanel1.Name = "kryptonPanel1";
      this.kryptonPanel1.Size = new System.Drawing.Size(246, 247);
      this.kryptonPanel1.StateCommon.Color1 = System.Drawing.Color.White;
      this.kryptonPanel1.TabIndex = 0;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.kryptonWrapLabel1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this._btnEnableSensorQuerying, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this._propertyGrid, 0, 2);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 3;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(246, 247);
      this.tableLayoutPanel1.TabIndex = 1;
      // 
      // _btnEnableSensorQuerying
      // 
      this._btnEnableSensorQuerying.Location = new System.Drawing.Point(3, 68);
      this._btnEnableSensorQuerying.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
      this._btnEnableSensorQuerying.Name = "_btnEnableSensorQuerying";
      this._btnEnableSensorQuerying.Size = new System.Drawing.Size(146, 25);
      this._btnEnableSensorQuerying.TabIndex = 1;
      this._btnEnableSensorQuerying.Values.Text = "Enable Sensor Querying";
      this._btnEnableSensorQuerying.Click += new System.EventHandler(this.BtnEnableSensorQueryingClick);
      // 
      // _propertyGrid
      // 
      this._propertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._propertyGrid.CommentsVisibility = true;
      this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propertyGrid.Location = new System.Drawing.Point(0, 99);
      this._propertyGrid.Margin = new System.Windows.Forms.Padding(0);
      this._propertyGrid.Name = "_propertyGrid";
      this._propertyGrid.Size = new System.Drawing.Size(246, 148);
      this._propertyGrid.TabIndex = 2;
      this._propertyGrid.Text = "propertyGrid1";
      // 
      // VnDevicePropertiesUnavailable
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.kryptonPanel1);
      this.Name = "VnDevicePropertiesUnavailable";
      this.Size = new System.Drawing.Size(246, 247);
      ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
      this.kryptonPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._propertyGrid)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
