/*
 * Runs the programming window: the user picks a record file, a serial port and a baud rate, and
 * the Program button loads and checks the file with Bootloader.LoadRecordStrings, then hands the
 * records to Bootloader.ProgramRecords. That call blocks the UI thread until it finishes, so
 * StatusUpdate and ProgressUpdate are passed in as callbacks and repaint the status strip
 * themselves. The Program button's Enabled flag is the shared state: ValidateInputFields turns it
 * on only for an existing file, and the click handler turns it off for the run and back on in
 * finally. The port list is rebuilt when the form is built and whenever the mouse enters the port
 * box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Navigator;
using System.IO;

namespace BootloaderProgrammer
{
    public partial class Form1 : KryptonForm
    {
        public Form1()
        {
            InitializeComponent();
            // Left is passed as the right-hand value, so the status strip's right padding ends up
            // equal to its left padding.
            statusStrip1.Padding = new Padding(statusStrip1.Padding.Left, statusStrip1.Padding.Top,
                statusStrip1.Padding.Left, statusStrip1.Padding.Bottom);

            RefreshPorts();
            // Selects 115200 from the designer's baud list; this is the rate at which the
            // bootloader is tried first.
            comboBoxBaud.SelectedIndex = comboBoxBaud.Items.IndexOf("115200");

            toolStripStatusLabel1.Text = "";
        }

        /// <summary>
        /// Level 0 writes to the status label, level 1 shows a blocking message box, and any other
        /// level is ignored.
        /// </summary>
        private void StatusUpdate(string s, int level)
        {
            switch (level)
            {
                case 0:
                    toolStripStatusLabel1.Text = s;
                    toolStripStatusLabel1.Invalidate();
                    // Programming runs on the UI thread, so Invalidate alone would not repaint
                    // until the run ends; Update forces the paint now.
                    Update();
                    break;

                case 1:
                    MessageBox.Show(s);
                    break;

                default:
                    break;
            }
        }

        private void ProgressUpdate(float percent)
        {
            // The fractional part is dropped; the callers already pass whole percentages such as
            // 37 for the third of eight records.
            toolStripProgressBar1.Value = (int)(percent);
            toolStripProgressBar1.Invalidate();
            Update();
        }

        private void buttonProgram_Click(object sender, EventArgs e)
        {
            // A click that arrives while the button is disabled returns at once, so a second run
            // cannot start on top of one in progress.
            if (this.buttonProgram.Enabled == false)
            {
                return;
            }
            this.buttonProgram.Enabled = false;

            if (File.Exists(textBoxFile.Text) == false)
            {
                MessageBox.Show("Selected file does not exist.");
                this.buttonProgram.Enabled = true;
                return;
            }

            try
            {
                // Load data records
                toolStripStatusLabel1.Text = "Loading encrypted records from: " + textBoxFile.Text + "...";
                List<string> hexLines = Bootloader.LoadRecordStrings(textBoxFile.Text);
                toolStripStatusLabel1.Text = "Loaded " + hexLines.Count + " records";

                string port = (string)comboBoxPort.SelectedItem;
                int baud = Int32.Parse((string)comboBoxBaud.SelectedItem);

                // The selected baud is used to reach the bootloader, and the fixed 115200 is the
                // fallback rate used to send the firmware's switch command.
                Bootloader.ProgramRecords(port, baud, 115200, hexLines, this.StatusUpdate, this.ProgressUpdate);
            }
            catch (System.ArgumentException)
            {
                MessageBox.Show("Unable to load and parse selected encrypted hex file...aborting.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception programming: " + ex);
            }
            finally
            {
                this.buttonProgram.Enabled = true;
            }
        }

        private void comboBoxPort_MouseEnter(object sender, EventArgs e)
        {
            // Enumerates ports again on every hover, so an adapter plugged in after start-up
            // appears without a restart.
            RefreshPorts();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = "*.vnx";
            dialog.DefaultExt = ".vnx";
            dialog.Filter = "TorteDex Hex Files|*.vnx";

            DialogResult result = dialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                this.textBoxFile.Text = dialog.FileName;
            }
        }

        private void textBoxFile_TextChanged(object sender, EventArgs e)
        {
            ValidateInputFields();
        }

        private void ValidateInputFields()
        {
            if (textBoxFile.Text == "" || File.Exists(textBoxFile.Text) == false)
            {
                buttonProgram.Enabled = false;
                return;
            }

            buttonProgram.Enabled = true;
        }

        private void RefreshPorts()
        {
            //save previously selected item
            string prevSelected = (string)comboBoxPort.SelectedItem;

            string[] ports = SerialPort.GetPortNames();

            // Each port keeps the name that opens it (COM3 on Windows, /dev/ttyUSB0 under Mono).
            List<string> sortedPorts = new List<string>(ports);

            // Shorter names first puts COM2 before COM10; a text sort alone would put COM10 first.
            sortedPorts.Sort((a, b) => a.Length != b.Length ? a.Length - b.Length : string.CompareOrdinal(a, b));

            //populate combo box with all active serial ports
            comboBoxPort.Items.Clear();

            //restore previously selected item
            int newSelectionIndex = -1;
            foreach (string s in sortedPorts)
            {
                // The index is taken before Add, so it is the position the matching port is about
                // to take in the rebuilt list.
                if (s.Equals(prevSelected))
                    newSelectionIndex = comboBoxPort.Items.Count;

                comboBoxPort.Items.Add(s);
            }
            //default to first element if nothing was previously selected; an empty list keeps -1
            if (newSelectionIndex < 0 && sortedPorts.Count > 0)
                newSelectionIndex = 0;
            comboBoxPort.SelectedIndex = newSelectionIndex;
        }
    }
}
