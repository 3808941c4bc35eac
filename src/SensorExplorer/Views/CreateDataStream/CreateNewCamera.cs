/*
 * A fixed-size dialog with three numeric fields. OK builds a location from latitude, longitude and
 * altitude, asks the map system for a static camera, stores it in NewCamera and closes with OK.
 * Cancel or Escape closes with Cancel and leaves NewCamera null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Model.Mapping;

namespace TorteDex.SensorExplorer.Views.CreateDataStream
{
    /// <summary>
    /// Asks where a new map camera looks from (latitude, longitude, altitude) and has the map system
    /// make it.
    /// </summary>
    internal class CreateNewCamera : KryptonForm
    {
        private readonly IMapSystem _mapSystem;
        /// <summary>
        /// NumericUpDown keeps values within Minimum and Maximum, so latitude stays within ±90 and
        /// longitude within ±180 degrees, each with six decimals.
        /// </summary>
        private readonly NumericUpDown _latitude = new NumericUpDown { Minimum = -90, Maximum = 90, DecimalPlaces = 6, Width = 140 };
        private readonly NumericUpDown _longitude = new NumericUpDown { Minimum = -180, Maximum = 180, DecimalPlaces = 6, Width = 140 };
        /// <summary>
        /// The initializer sets Maximum before Value, so 10000 is already in range when assigned;
        /// the default Maximum of 100 would reject it.
        /// </summary>
        private readonly NumericUpDown _altitude = new NumericUpDown { Minimum = 0, Maximum = 100000000, Value = 10000, Width = 140 };

        public CreateNewCamera(IMapSystem mapSystem)
        {
            _mapSystem = mapSystem;

            Text = "New Camera";
            ClientSize = new Size(300, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;

            var okButton = new KryptonButton { Text = "OK", Width = 80 };
            // Only Cancel carries a DialogResult, so clicking OK closes the dialog only through
            // OkButtonClick.
            var cancelButton = new KryptonButton { Text = "Cancel", Width = 80, DialogResult = DialogResult.Cancel };

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            layout.Controls.Add(new KryptonLabel { Text = "Latitude (deg):" });
            layout.Controls.Add(_latitude);
            layout.Controls.Add(new KryptonLabel { Text = "Longitude (deg):" });
            layout.Controls.Add(_longitude);
            layout.Controls.Add(new KryptonLabel { Text = "Altitude (m):" });
            layout.Controls.Add(_altitude);
            layout.Controls.Add(okButton);
            layout.Controls.Add(cancelButton);
            Controls.Add(layout);

            // Enter clicks OK and runs the same handler.
            AcceptButton = okButton;
            CancelButton = cancelButton;
            okButton.Click += OkButtonClick;
        }

        public ICamera NewCamera { get; private set; }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // The decimal field values are cast to double. Setting DialogResult on a modal form
            // closes it, so no Close call is needed.
            NewCamera = _mapSystem.CreateStaticCamera(Maths.Navigation.Location.CreateFromLla((double)_latitude.Value, (double)_longitude.Value, (double)_altitude.Value));
            DialogResult = DialogResult.OK;
        }
    }
}
