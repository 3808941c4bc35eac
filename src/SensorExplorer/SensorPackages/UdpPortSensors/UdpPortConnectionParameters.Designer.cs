using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
namespace TorteDex.SensorExplorer.SensorPackages.UdpPortSensors {
	partial class UdpPortConnectionParameters {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		
		public int SelectedUdpPortNumber {
			get { return int.Parse(_txtUdpPortNumber.Text); }
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.kryptonPanel1 = new KryptonPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.kryptonLabel1 = new KryptonLabel();
            this._txtUdpPortNumber = new KryptonTextBox();
            this.kryptonLabel2 = new KryptonLabel();
            this._dgPacketDefinition = new KryptonDataGridView();
            this.DataType = new KryptonDataGridViewTextBoxColumn();
            this.Bytes = new DataGridViewTextBoxColumn();
            this.DataStreamName = new KryptonDataGridViewTextBoxColumn();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this._btnAddRow = new KryptonButton();
            this._btnRemoveRow = new KryptonButton();
            ((ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this._dgPacketDefinition)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.tableLayoutPanel1);
            this.kryptonPanel1.Dock = DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(505, 307);
            this.kryptonPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.kryptonLabel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._dgPacketDefinition, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 3);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(505, 307);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.kryptonLabel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._txtUdpPortNumber, 1, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(221, 26);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.LabelStyle = LabelStyle.BoldControl;
            this.kryptonLabel1.Location = new System.Drawing.Point(3, 3);
            this.kryptonLabel1.Name = "kryptonLabel1";
            this.kryptonLabel1.Size = new System.Drawing.Size(109, 20);
            this.kryptonLabel1.TabIndex = 0;
            this.kryptonLabel1.Values.Text = "UDP Port Number";
            // 
            // _txtUdpPortNumber
            // 
            this._txtUdpPortNumber.Location = new System.Drawing.Point(118, 3);
            this._txtUdpPortNumber.Name = "_txtUdpPortNumber";
            this._txtUdpPortNumber.Size = new System.Drawing.Size(100, 20);
            this._txtUdpPortNumber.TabIndex = 1;
            // 
            // kryptonLabel2
            // 
            this.kryptonLabel2.LabelStyle = LabelStyle.BoldControl;
            this.kryptonLabel2.Location = new System.Drawing.Point(3, 29);
            this.kryptonLabel2.Margin = new Padding(3, 3, 3, 0);
            this.kryptonLabel2.Name = "kryptonLabel2";
            this.kryptonLabel2.Size = new System.Drawing.Size(200, 20);
            this.kryptonLabel2.TabIndex = 2;
            this.kryptonLabel2.Values.Text = "Incoming Packet Format Definition";
            // 
            // _dgPacketDefinition
            // 
            this._dgPacketDefinition.AllowUserToAddRows = false;
            this._dgPacketDefinition.AllowUserToDeleteRows = false;
            this._dgPacketDefinition.Columns.AddRange(new DataGridViewColumn[] {
            this.DataType,
            this.Bytes,
            this.DataStreamName});
            this._dgPacketDefinition.EditMode = DataGridViewEditMode.EditOnEnter;
            this._dgPacketDefinition.Location = new System.Drawing.Point(3, 52);
            this._dgPacketDefinition.Name = "_dgPacketDefinition";
            this._dgPacketDefinition.RowHeadersWidth = 25;
            this._dgPacketDefinition.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._dgPacketDefinition.Size = new System.Drawing.Size(499, 222);
            this._dgPacketDefinition.TabIndex = 3;
            // 
            // DataType
            // 
            this.DataType.HeaderText = "Data Type";
            this.DataType.Name = "DataType";
            this.DataType.ReadOnly = true;
            this.DataType.Resizable = DataGridViewTriState.False;
            this.DataType.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.DataType.Width = 100;
            // 
            // Bytes
            // 
            this.Bytes.HeaderText = "Bytes";
            this.Bytes.Name = "Bytes";
            this.Bytes.ReadOnly = true;
            this.Bytes.Resizable = DataGridViewTriState.False;
            this.Bytes.SortMode = DataGridViewColumnSortMode.Programmatic;
            this.Bytes.Width = 50;
            // 
            // DataStreamName
            // 
            this.DataStreamName.HeaderText = "Data Stream Name";
            this.DataStreamName.Name = "DataStreamName";
            this.DataStreamName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.DataStreamName.Width = 200;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this._btnAddRow, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._btnRemoveRow, 1, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 277);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(154, 30);
            this.tableLayoutPanel3.TabIndex = 4;
            // 
            // _btnAddRow
            // 
            this._btnAddRow.AutoSize = true;
            this._btnAddRow.Location = new System.Drawing.Point(3, 3);
            this._btnAddRow.Name = "_btnAddRow";
            this._btnAddRow.Size = new System.Drawing.Size(60, 24);
            this._btnAddRow.TabIndex = 0;
            this._btnAddRow.Values.Text = "Add Row";
            this._btnAddRow.Click += new System.EventHandler(this.BtnAddRowClick);
            // 
            // _btnRemoveRow
            // 
            this._btnRemoveRow.AutoSize = true;
            this._btnRemoveRow.Location = new System.Drawing.Point(69, 3);
            this._btnRemoveRow.Name = "_btnRemoveRow";
            this._btnRemoveRow.Size = new System.Drawing.Size(82, 24);
            this._btnRemoveRow.TabIndex = 1;
            this._btnRemoveRow.Values.Text = "Remove Row";
            this._btnRemoveRow.Click += new System.EventHandler(this.BtnRemoveRowClick);
            // 
            // UdpPortConnectionParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.kryptonPanel1);
            this.Name = "UdpPortConnectionParameters";
            this.Size = new System.Drawing.Size(505, 307);
            ((ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)(this._dgPacketDefinition)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private KryptonPanel kryptonPanel1;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private KryptonLabel kryptonLabel1;
        private KryptonTextBox _txtUdpPortNumber;
        private KryptonLabel kryptonLabel2;
        private KryptonDataGridView _dgPacketDefinition;
        private TableLayoutPanel tableLayoutPanel3;
        private KryptonButton _btnAddRow;
        private KryptonButton _btnRemoveRow;
        private KryptonDataGridViewTextBoxColumn DataType;
        private DataGridViewTextBoxColumn Bytes;
        private KryptonDataGridViewTextBoxColumn DataStreamName;
    }
}
