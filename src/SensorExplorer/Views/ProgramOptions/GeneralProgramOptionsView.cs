/*
 * The "General" page of the program options.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Views.ProgramOptions
{
    internal class GeneralProgramOptionsView : UserControl
    {
        private readonly CheckBox _displaySensorConnectOnStartup;

        public GeneralProgramOptionsView()
        {
            _displaySensorConnectOnStartup = new CheckBox
                                                 {
                                                     Text = "Show the sensor connect window when the program starts",
                                                     Location = new Point(12, 12),
                                                     AutoSize = true
                                                 };
            Controls.Add(_displaySensorConnectOnStartup);
        }

        public bool DisplaySensorConnectOnStartup
        {
            get { return _displaySensorConnectOnStartup.Checked; }
            set { _displaySensorConnectOnStartup.Checked = value; }
        }
    }
}
