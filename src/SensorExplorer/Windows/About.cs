/*
 * An About dialog showing the product title, the running assembly's version, contact links and a
 * logo. The version label starts with designer text and is overwritten from the assembly file when
 * the form loads. Double-clicking the logo raises an enable or disable event, chosen by whether
 * the extra-features label is visible. The form never changes that label itself, so subscribers
 * must set IsExtraFeaturesEnabled to keep later double-clicks toggling.
 */
using System;
using System.Reflection;
using ComponentFactory.Krypton.Toolkit;
using Diagnostics = System.Diagnostics;
using Path = System.IO.Path;

namespace TorteDex.SensorExplorer.Windows
{
	public class About : KryptonForm
	{
        #region Events
        /// <summary>
        /// Raised when the logo is double-clicked while the extra-features label is hidden.
        /// </summary>
        public event EventHandler ExtraFeaturesEnabled;
        private void OnExtraFeaturesEnabled()
        {
            // With no subscribers the delegate is null, so the event is skipped.
            if (ExtraFeaturesEnabled != null)
            {
                ExtraFeaturesEnabled(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised when the logo is double-clicked while the extra-features label is visible.
        /// </summary>
        public event EventHandler ExtraFeaturesDisabled;
        private void OnExtraFeaturesDisabled()
        {
            if (ExtraFeaturesDisabled != null)
            {
                ExtraFeaturesDisabled(this, EventArgs.Empty);
            }
        }
        #endregion Events

		#region Controls
        private System.ComponentModel.IContainer components;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel;
        private KryptonLabel _lblExtraFeaturesEnabled;
        private System.Windows.Forms.PictureBox _picLogo;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel1;
        private ComponentFactory.Krypton.Toolkit.KryptonButton _okButton;
        private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel kryptonLinkLabel2;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel3;
		private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel _vnWebsiteLabel;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel2;
        private ComponentFactory.Krypton.Toolkit.KryptonWrapLabel kryptonWrapLabel1;
        KryptonWrapLabel _versionLabel;
		#endregion Controls

        #region Construction
		public About()
		{
            InitializeComponent();
		}
        #endregion Construction

        #region Properties
        /// <summary>
        /// The label's visibility is the only stored state for extra features; it starts false from
        /// the designer.
        /// </summary>
        public bool IsExtraFeaturesEnabled
        {
            get { return _lblExtraFeaturesEnabled.Visible; }
            set { _lblExtraFeaturesEnabled.Visible = value; }
        }
        #endregion Properties

        #region Event Handlers
        private void OkButton_Click( object sender, EventArgs e )
        {
            Close();
        }

		private void VnWebsiteLabel_LinkClicked( object sender, EventArgs e )
		{
			Diagnostics.Process.Start( "http://www.vendor.example/" );
		}

		private void About_Load( object sender, EventArgs e )
		{
			UpdateDisplayedVersion();
		}

		private void UpdateDisplayedVersion()
		{
			// Get the location of the current executable.
			string filePath = Assembly.GetAssembly( GetType() ).Location;

			// Check whether it worked.
			if ( filePath == null )
			{
				// The version label keeps its designer placeholder text when no path is returned.
				return;
			}

			// Parse the version info.
			var aName = AssemblyName.GetAssemblyName( filePath );
			_versionLabel.Text = "v" + aName.Version;
		}

        /// <summary>
        /// Only raises an event, so without a subscriber setting IsExtraFeaturesEnabled every
        /// double-click raises the enable event again.
        /// </summary>
        private void PicLogo_DoubleClick(object sender, EventArgs e)
        {
            if (IsExtraFeaturesEnabled)
            {
                OnExtraFeaturesDisabled();
            }
            else
            {
                OnExtraFeaturesEnabled();
            }
        }
        #endregion Event Handlers

        #region Disposal
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Disposal

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			_lblExtraFeaturesEnabled = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            _versionLabel = new KryptonWrapLabel();
			_okButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			kryptonLinkLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			kryptonLabel3 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			_vnWebsiteLabel = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			kryptonLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			kryptonWrapLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonWrapLabel();
			kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			_picLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).BeginInit();
            this.kryptonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// kryptonPanel
			// 
            this.kryptonPanel.Controls.Add(this._lblExtraFeaturesEnabled);
            this.kryptonPanel.Controls.Add(this._versionLabel);
            this.kryptonPanel.Controls.Add(this._okButton);
            this.kryptonPanel.Controls.Add(this.kryptonLinkLabel2);
            this.kryptonPanel.Controls.Add(this.kryptonLabel3);
            this.kryptonPanel.Controls.Add(this._vnWebsiteLabel);
            this.kryptonPanel.Controls.Add(this.kryptonLabel2);
            this.kryptonPanel.Controls.Add(this.kryptonWrapLabel1);
            this.kryptonPanel.Controls.Add(this.kryptonLabel1);
            this.kryptonPanel.Controls.Add(this._picLogo);
            this.kryptonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel.Name = "kryptonPanel";
            this.kryptonPanel.Size = new System.Drawing.Size(216, 305);
            this.kryptonPanel.TabIndex = 0;
			// 
			// _lblExtraFeaturesEnabled
			// 
            this._lblExtraFeaturesEnabled.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this._lblExtraFeaturesEnabled.Location = new System.Drawing.Point(41, 158);
			this._lblExtraFeaturesEnabled.Name = "_lblExtraFeaturesEnabled";
			this._lblExtraFeaturesEnabled.Size = new System.Drawing.Size(134, 16);
			this._lblExtraFeaturesEnabled.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._lblExtraFeaturesEnabled.TabIndex = 11;
			this._lblExtraFeaturesEnabled.Values.Text = "Extra Features Enabled";
			this._lblExtraFeaturesEnabled.Visible = false;
			// 
			// _versionLabel
			// 
			this._versionLabel.AutoSize = false;
			this._versionLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
			this._versionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
            this._versionLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this._versionLabel.Location = new System.Drawing.Point(0, 144);
			this._versionLabel.Name = "_versionLabel";
			this._versionLabel.Size = new System.Drawing.Size(216, 18);
			this._versionLabel.Text = "v1.1.1.1808";
			this._versionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// _okButton
			// 
			this._okButton.Location = new System.Drawing.Point(63, 270);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(90, 25);
			this._okButton.TabIndex = 1;
			this._okButton.Values.Text = "OK";
			this._okButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// kryptonLinkLabel2
			// 
            ((ComponentFactory.Krypton.Toolkit.KryptonLabel)(this.kryptonLinkLabel2)).LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this.kryptonLinkLabel2.Location = new System.Drawing.Point(63, 198);
			this.kryptonLinkLabel2.Name = "kryptonLinkLabel2";
			this.kryptonLinkLabel2.Size = new System.Drawing.Size(144, 20);
			this.kryptonLinkLabel2.TabIndex = 9;
            ((ComponentFactory.Krypton.Toolkit.KryptonLabel)(this.kryptonLinkLabel2)).Values.Text = "support@vendor.example";
			// 
			// kryptonLabel3
			// 
            this.kryptonLabel3.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this.kryptonLabel3.Location = new System.Drawing.Point(10, 198);
			this.kryptonLabel3.Name = "kryptonLabel3";
			this.kryptonLabel3.Size = new System.Drawing.Size(43, 20);
			this.kryptonLabel3.TabIndex = 8;
			this.kryptonLabel3.Values.Text = "email:";
			// 
			// _vnWebsiteLabel
			// 
            ((ComponentFactory.Krypton.Toolkit.KryptonLabel)(this._vnWebsiteLabel)).LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this._vnWebsiteLabel.Location = new System.Drawing.Point(63, 174);
			this._vnWebsiteLabel.Name = "_vnWebsiteLabel";
			this._vnWebsiteLabel.Size = new System.Drawing.Size(119, 20);
			this._vnWebsiteLabel.TabIndex = 7;
            ((ComponentFactory.Krypton.Toolkit.KryptonLabel)(this._vnWebsiteLabel)).Values.Text = "www.vendor.example";
			this._vnWebsiteLabel.LinkClicked += new System.EventHandler(this.VnWebsiteLabel_LinkClicked);
			// 
			// kryptonLabel2
			// 
            this.kryptonLabel2.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this.kryptonLabel2.Location = new System.Drawing.Point(10, 175);
			this.kryptonLabel2.Name = "kryptonLabel2";
			this.kryptonLabel2.Size = new System.Drawing.Size(55, 20);
			this.kryptonLabel2.TabIndex = 6;
			this.kryptonLabel2.Values.Text = "website:";
			// 
			// kryptonWrapLabel1
			// 
			this.kryptonWrapLabel1.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.kryptonWrapLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
            this.kryptonWrapLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicControl;
			this.kryptonWrapLabel1.Location = new System.Drawing.Point(27, 230);
			this.kryptonWrapLabel1.Name = "kryptonWrapLabel1";
			this.kryptonWrapLabel1.Size = new System.Drawing.Size(162, 30);
			this.kryptonWrapLabel1.Text = "Copyright © 2014 by\r\nTorteDex Technologies, LLC\r\n";
			this.kryptonWrapLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// kryptonLabel1
			// 
			this.kryptonLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitleControl;
			this.kryptonLabel1.Location = new System.Drawing.Point(34, 116);
			this.kryptonLabel1.Name = "kryptonLabel1";
			this.kryptonLabel1.Size = new System.Drawing.Size(149, 29);
			this.kryptonLabel1.TabIndex = 2;
			this.kryptonLabel1.Values.Text = "Sensor Explorer";
			// 
			// _picLogo
			// 
			this._picLogo.BackgroundImage = global::TorteDex.SensorExplorer.Properties.Resources.about_logo;
			this._picLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this._picLogo.InitialImage = global::TorteDex.SensorExplorer.Properties.Resources.about_logo;
			this._picLogo.Location = new System.Drawing.Point(0, 0);
			this._picLogo.Name = "_picLogo";
			this._picLogo.Size = new System.Drawing.Size(216, 110);
			this._picLogo.TabIndex = 1;
			this._picLogo.TabStop = false;
            this._picLogo.DoubleClick += new System.EventHandler(this.PicLogo_DoubleClick);
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(216, 305);
            this.Controls.Add(this.kryptonPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About TorteDex Sensor Explorer";
			this.Load += new System.EventHandler(this.About_Load);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).EndInit();
            this.kryptonPanel.ResumeLayout(false);
            this.kryptonPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._picLogo)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Windows Form Designer generated code
	}
}
