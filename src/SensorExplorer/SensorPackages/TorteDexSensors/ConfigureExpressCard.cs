/*
 * Shows a dialog where the user picks the ExpressCard's side; Cancel closes without touching the
 * device. Confirm runs a fixed sequence on the UI thread: configure for the chosen side, read the
 * filter basic control values, write them back with only the magnetic mode set to One, write
 * settings, wait 2 s, reset, wait 1 s, then close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.Devices;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model.Graphics;

namespace TorteDex.SensorExplorer.SensorPackages.TorteDexSensors
{
	public class ConfigureExpressCard : KryptonForm
	{
		private readonly VnDevice _vnDevice;

		private IContainer components;
		private KryptonManager kryptonManager;
		private KryptonPanel kryptonPanel;
		private KryptonLabel kryptonLabel1;
		private KryptonWrapLabel kryptonWrapLabel1;
		private KryptonComboBox _cmbExpressCardLocation;
		private KryptonButton _btnConfigureAndWriteSettings;
		private KryptonButton _btnCancel;

		public ConfigureExpressCard(VnDevice vnDevice)
		{
			_vnDevice = vnDevice;

			InitializeComponent();

			// Each item pairs the enum value with its label. DisplayMember "Item2" shows the
			// label, and the click handler reads Item1. Index 0 makes Left the default, so
			// SelectedItem is set before any click, and DropDownList keeps it from being cleared.
			_cmbExpressCardLocation.Items.Add( new Tuple<ExpressCardLocation, string>( ExpressCardLocation.Left, "Left-Side" ) );
			_cmbExpressCardLocation.Items.Add( new Tuple<ExpressCardLocation, string>( ExpressCardLocation.Right, "Right-Side" ) );
			_cmbExpressCardLocation.SelectedIndex = 0;
		}

		private void BtnCancelClick( object sender, EventArgs e )
		{
			Close();
		}

		private void BtnConfigureAndWriteSettingsClick( object sender, EventArgs e )
		{
			//
			// Get the ExpressCard location
			//

			ExpressCardLocation expressCardLocation = ( _cmbExpressCardLocation.SelectedItem as Tuple<ExpressCardLocation, string> ).Item1;

			//
			// Configure the device
			//

			TorteDexDevicePackage.ConfigureDeviceForExpressCardLocation( _vnDevice, expressCardLocation );

			//
			// When the ExpressCard is set the HSI can usually use mag2 and mag3 in the HSI instead
			// of just mag1, so attempt to switch mag2 to use mag3.
			//

			var vn100 = _vnDevice as Vn100;

			// Get the existing values we may be writing over so we don't change what the user has 
			// set for registers we are not doing ourselves
			
			Vn100.MagneticMode dummyMagneticMode;
			Vn100.ExternalSensorMode dummyAccMode;
			Vn100.ExternalSensorMode dummyAngRateMode;
			Vn100.ExternalSensorMode dummyPressureMode;
			Vector3 dummyPosition;
			// The magnetic mode read here is discarded; the other four values go back unchanged in
			// the next call.
			vn100.GetFilterBasicControl( out dummyMagneticMode, out dummyAccMode, out dummyAngRateMode, out dummyPressureMode, out dummyPosition ); 

			// Switch the magnetic mode so mag2 uses mag3
			vn100.SetFilterBasicControl( Vn100.MagneticMode.One, dummyAccMode, dummyAngRateMode, dummyPressureMode, dummyPosition, suppressAutoWrite: true );

			//
			// Write settings and reset the device so the settings take effect and the device stops 
			// spinning if in a full 360-degree roll with damping enabled as it was in the VN-100 
			// version
			//
			
			_vnDevice.WriteSettings( true );

			// Both pauses block the calling thread, so the dialog stays unresponsive for about 3 s
			// before it closes.
			System.Threading.Thread.Sleep( 2000 );

			_vnDevice.Reset( true );

			System.Threading.Thread.Sleep( 1000 );

			Close();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager( typeof( ConfigureExpressCard ) );
			kryptonManager = new KryptonManager( components );
			kryptonPanel = new KryptonPanel();
			kryptonLabel1 = new KryptonLabel();
			kryptonWrapLabel1 = new KryptonWrapLabel();
			_cmbExpressCardLocation = new KryptonComboBox();
			_btnConfigureAndWriteSettings = new KryptonButton();
			_btnCancel = new KryptonButton();
			( (ISupportInitialize)kryptonPanel ).BeginInit();
			kryptonPanel.SuspendLayout();
			( (ISupportInitialize)_cmbExpressCardLocation ).BeginInit();
			SuspendLayout();
			//
			// kryptonPanel
			//
			kryptonPanel.Controls.Add( kryptonLabel1 );
			kryptonPanel.Controls.Add( kryptonWrapLabel1 );
			kryptonPanel.Controls.Add( _cmbExpressCardLocation );
			kryptonPanel.Controls.Add( _btnConfigureAndWriteSettings );
			kryptonPanel.Controls.Add( _btnCancel );
			kryptonPanel.Dock = DockStyle.Fill;
			kryptonPanel.Location = new Point( 0, 0 );
			kryptonPanel.Name = "kryptonPanel";
			kryptonPanel.Size = new Size( 611, 259 );
			kryptonPanel.TabIndex = 0;
			//
			// kryptonLabel1
			//
			kryptonLabel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			kryptonLabel1.LabelStyle = LabelStyle.BoldControl;
			kryptonLabel1.Location = new Point( 120, 181 );
			kryptonLabel1.Name = "kryptonLabel1";
			kryptonLabel1.Size = new Size( 140, 20 );
			kryptonLabel1.TabIndex = 5;
			kryptonLabel1.Values.Text = "ExpressCard34 Position";
			//
			// kryptonWrapLabel1
			//
			kryptonWrapLabel1.AutoSize = false;
			kryptonWrapLabel1.Font = new Font( "Segoe UI", 9F );
			kryptonWrapLabel1.ForeColor = Color.FromArgb( 30, 57, 91 );
			kryptonWrapLabel1.LabelStyle = LabelStyle.BoldControl;
			kryptonWrapLabel1.Location = new Point( 12, 9 );
			kryptonWrapLabel1.Name = "kryptonWrapLabel1";
			kryptonWrapLabel1.Size = new Size( 587, 148 );
			kryptonWrapLabel1.Text = resources.GetString( "kryptonWrapLabel1.Text" );
			//
			// _cmbExpressCardLocation
			//
			_cmbExpressCardLocation.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_cmbExpressCardLocation.DisplayMember = "Item2";
			_cmbExpressCardLocation.DropDownStyle = ComboBoxStyle.DropDownList;
			_cmbExpressCardLocation.DropDownWidth = 152;
			_cmbExpressCardLocation.Location = new Point( 266, 180 );
			_cmbExpressCardLocation.Name = "_cmbExpressCardLocation";
			_cmbExpressCardLocation.Size = new Size( 152, 21 );
			_cmbExpressCardLocation.TabIndex = 3;
			//
			// _btnConfigureAndWriteSettings
			//
			_btnConfigureAndWriteSettings.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnConfigureAndWriteSettings.Location = new Point( 338, 231 );
			_btnConfigureAndWriteSettings.Name = "_btnConfigureAndWriteSettings";
			_btnConfigureAndWriteSettings.Size = new Size( 174, 25 );
			_btnConfigureAndWriteSettings.TabIndex = 1;
			_btnConfigureAndWriteSettings.Values.Text = "Configure and Write Settings";
			_btnConfigureAndWriteSettings.Click += BtnConfigureAndWriteSettingsClick;
			//
			// _btnCancel
			//
			_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnCancel.Location = new Point( 518, 231 );
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new Size( 90, 25 );
			_btnCancel.TabIndex = 0;
			_btnCancel.Values.Text = "Cancel";
			_btnCancel.Click += BtnCancelClick;
			//
			// ConfigureExpressCard
			//
			AutoScaleDimensions = new SizeF( 6F, 13F );
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size( 611, 259 );
			Controls.Add( kryptonPanel );
			Icon = (Icon)resources.GetObject( "$this.Icon" );
			Name = "ConfigureExpressCard";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Configure ExpressCard34";
			( (ISupportInitialize)kryptonPanel ).EndInit();
			kryptonPanel.ResumeLayout( false );
			kryptonPanel.PerformLayout();
			( (ISupportInitialize)_cmbExpressCardLocation ).EndInit();
			ResumeLayout( false );
		}
	}
}
