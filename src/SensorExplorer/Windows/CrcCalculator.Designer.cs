#region

using ComponentFactory.Krypton.Toolkit;

#endregion

namespace TorteDex.SensorExplorer.Windows
{
    partial class CrcCalculator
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._txtCommand = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.kryptonPanel3 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this._lblComputedCrc = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonPanel2 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this._btnCopyCommand = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this._btnClearText = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel3)).BeginInit();
            this.kryptonPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel2)).BeginInit();
            this.kryptonPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.tableLayoutPanel1);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(612, 113);
            this.kryptonPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._txtCommand, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.kryptonPanel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.kryptonLabel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.kryptonPanel2, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(612, 113);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _txtCommand
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._txtCommand, 2);
            this._txtCommand.Dock = System.Windows.Forms.DockStyle.Fill;
            this._txtCommand.Location = new System.Drawing.Point(0, 20);
            this._txtCommand.Margin = new System.Windows.Forms.Padding(0);
            this._txtCommand.Multiline = true;
            this._txtCommand.Name = "_txtCommand";
            this._txtCommand.Size = new System.Drawing.Size(612, 61);
            this._txtCommand.StateCommon.Content.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._txtCommand.TabIndex = 7;
            this._txtCommand.TextChanged += new System.EventHandler(this.TxtCommandTextChanged);
            // 
            // kryptonPanel3
            // 
            this.kryptonPanel3.Controls.Add(this._lblComputedCrc);
            this.kryptonPanel3.Controls.Add(this.kryptonLabel2);
            this.kryptonPanel3.Location = new System.Drawing.Point(0, 81);
            this.kryptonPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonPanel3.Name = "kryptonPanel3";
            this.kryptonPanel3.Size = new System.Drawing.Size(231, 32);
            this.kryptonPanel3.TabIndex = 5;
            // 
            // _lblComputedCrc
            // 
            this._lblComputedCrc.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitleControl;
            this._lblComputedCrc.Location = new System.Drawing.Point(167, 3);
            this._lblComputedCrc.Name = "_lblComputedCrc";
            this._lblComputedCrc.Size = new System.Drawing.Size(48, 29);
            this._lblComputedCrc.TabIndex = 1;
            this._lblComputedCrc.Values.Text = "N/A";
            // 
            // kryptonLabel2
            // 
            this.kryptonLabel2.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitleControl;
            this.kryptonLabel2.Location = new System.Drawing.Point(3, 3);
            this.kryptonLabel2.Name = "kryptonLabel2";
            this.kryptonLabel2.Size = new System.Drawing.Size(149, 29);
            this.kryptonLabel2.TabIndex = 0;
            this.kryptonLabel2.Values.Text = "Computed CRC:";
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
            this.kryptonLabel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonLabel1.Name = "kryptonLabel1";
            this.kryptonLabel1.Size = new System.Drawing.Size(181, 20);
            this.kryptonLabel1.TabIndex = 1;
            this.kryptonLabel1.Values.Text = "Command to Compute CRC for";
            // 
            // kryptonPanel2
            // 
            this.kryptonPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.kryptonPanel2.AutoSize = true;
            this.kryptonPanel2.Controls.Add(this._btnCopyCommand);
            this.kryptonPanel2.Controls.Add(this._btnClearText);
            this.kryptonPanel2.Location = new System.Drawing.Point(410, 81);
            this.kryptonPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonPanel2.Name = "kryptonPanel2";
            this.kryptonPanel2.Size = new System.Drawing.Size(202, 32);
            this.kryptonPanel2.TabIndex = 6;
            // 
            // _btnCopyCommand
            // 
            this._btnCopyCommand.Location = new System.Drawing.Point(3, 4);
            this._btnCopyCommand.Name = "_btnCopyCommand";
            this._btnCopyCommand.Size = new System.Drawing.Size(100, 25);
            this._btnCopyCommand.TabIndex = 4;
            this._btnCopyCommand.Values.Text = "Copy Command";
            this._btnCopyCommand.Click += new System.EventHandler(this.BtnCopyCommandClick);
            // 
            // _btnClearText
            // 
            this._btnClearText.Location = new System.Drawing.Point(109, 4);
            this._btnClearText.Name = "_btnClearText";
            this._btnClearText.Size = new System.Drawing.Size(90, 25);
            this._btnClearText.TabIndex = 3;
            this._btnClearText.Values.Text = "Clear Text";
            this._btnClearText.Click += new System.EventHandler(this.BtnClearTextClick);
            // 
            // CrcCalculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kryptonPanel1);
            this.Name = "CrcCalculator";
            this.Size = new System.Drawing.Size(612, 113);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel3)).EndInit();
            this.kryptonPanel3.ResumeLayout(false);
            this.kryptonPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel2)).EndInit();
            this.kryptonPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private KryptonPanel kryptonPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private KryptonLabel kryptonLabel1;
        private KryptonPanel kryptonPanel3;
        private KryptonLabel _lblComputedCrc;
        private KryptonLabel kryptonLabel2;
        private KryptonPanel kryptonPanel2;
        private KryptonButton _btnCopyCommand;
        private KryptonButton _btnClearText;
        private KryptonTextBox _txtCommand;
    }
}
