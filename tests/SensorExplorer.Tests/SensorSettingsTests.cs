/*
 * Runs the explorer against a sensor from ConnectTests.SensorOnPty and checks how its settings are
 * edited, refused, saved to a file and loaded back. Connected, Answer and Row are helpers that the
 * tests share. Connected waits until the repository lists exactly one sensor. Answer builds the
 * form responder passed to Explorer.Answering. Row finds a Properties grid row by its shown name.
 * Each test changes a setting through the grid, the Sensor Commands button or a menu dialog, then
 * checks the device object or a file. Temporary files are deleted in finally blocks, so a failed
 * assertion leaves none behind.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BootloaderProgrammer.Tests;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Controllers.Sensors;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Windows;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class SensorSettingsTests
    {
        /// <summary>The sensor that the command line connected, once it is there.</summary>
        internal static Sensor Connected(Explorer se)
        {
            var repo = se.Get<IElementRepository>("_programElementsRepository");
            // The list is polled through Pump until it holds a sensor, and the assertion fails the
            // test here if Pump reports it never did.
            Assert.True(Explorer.Pump(() => repo.RetrieveElementList(Model.Common.SensorTypeId).Any()));
            // Single also checks that exactly one sensor was connected, not merely at least one.
            return (Sensor)repo.RetrieveElementList(Model.Common.SensorTypeId).Single();
        }

        /// <summary>Fills a file dialog with the file and accepts it, accepts the sensor serial port dialog, closes the others.</summary>
        static Action<Form> Answer(string file)
        {
            return form =>
            {
                // A combo box with an editable DropDown style marks a file dialog, which gets the
                // path through ChooseFile. The serial port chooser is accepted through its
                // AcceptButton, and every other form is closed unanswered.
                if (form.Controls.OfType<ComboBox>().Any(c => c.DropDownStyle == ComboBoxStyle.DropDown))
                    DataExchangeTests.ChooseFile(form, file);
                else if (form is WhichSerialPort)
                    ((Button)form.AcceptButton).PerformClick();
                else
                    form.Close();
            };
        }

        /// <summary>The Properties panel's row of that name, as the grid holds it.</summary>
        static PropertyDescriptor Row(string name, out object owner)
        {
            // Single requires exactly one open property grid. Its SelectedObject is returned as
            // owner, because the descriptor's GetValue and SetValue both need it.
            owner = Explorer.Controls<VisualHint.SmartPropertyGrid.PropertyGrid>().Single().SelectedObject;
            // Shown names may carry zero-width spaces at either end, and these are trimmed before
            // the exact comparison.
            return TypeDescriptor.GetProperties(owner).Cast<PropertyDescriptor>().Single(p => p.DisplayName.Trim('\u200B') == name);
        }

        [Fact]
        public void APropertyGridRowChangedIsWrittenToTheSensorOrTakenBackWhenTheSensorRefusesIt()
        {
            // The explorer is started on the device's port at 115200 baud, the rate that the later
            // refusal is tied to.
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer(device.ProgramSide, "115200"))
            {
                var sensor = Connected(se);
                var vnDevice = (VnDevice)sensor.LowLevelAccess;
                // Making the sensor the primary selected element is what fills the Properties grid
                // that Row reads.
                se.Get<IElementRepository>("_programElementsRepository").RequestChangePrimarySelectedElement(sensor);
                object owner;
                var row = Row("Async Data Output Frequency", out owner);

                // The text goes through the row's converter as typed text would, and the device
                // itself is then asked whether the value arrived.
                row.SetValue(owner, row.Converter.ConvertFrom("20"));
                Assert.Equal(20, vnDevice.GetAsyncDataOutputFrequency());

                // The INS output at 200 Hz does not fit 115200 baud: the sensor refuses, the user is told, the row goes back.
                Assert.Single(Explorer.Answering(() => row.SetValue(owner, row.Converter.ConvertFrom("200"))));
                // Assert.Single above counts exactly one message shown to the user. Row and device
                // must both still read 20 after the refused 200.
                Assert.Equal(20, row.GetValue(owner));
                Assert.Equal(20, vnDevice.GetAsyncDataOutputFrequency());
            }
        }

        [Theory]
        [InlineData("VN-100", "Filter Basic Control", "1,2,3", "(1, 2, 3)", "GyroscopeLimit")]
        [InlineData("VN-300", "Synchronization Control", "500000", "500000", "SyncOutPulseWidth")]
        public void ARowTypedAsTextTakesItsLastPartAndShowsThatPartAloneAsChanged(string model, string name, string last, string shown, string part)
        {
            // Each case replaces only the last '|'-separated field of a row's text, keeping the
            // rest as the converter printed it.
            using (var device = ConnectTests.SensorOnPty(model))
            using (var se = new Explorer())
            {
                var sensor = ConnectTests.Connect(se, device.ProgramSide);
                // Extra features are enabled before PopulatePropertyGrid builds the grid.
                se.Get<ProgramSystem.Program>("_program").IsExtraFeaturesEnabled = true;
                var grid = new VisualHint.SmartPropertyGrid.PropertyGrid();
                sensor.UiProperties.PopulatePropertyGrid(grid);
                var row = TypeDescriptor.GetProperties(grid.SelectedObject)[name];
                var text = row.Converter.ConvertToString(row.GetValue(grid.SelectedObject));

                // Substring keeps everything through the last '|' plus the one character after it.
                // For example, "a | b | c" becomes "a | b | " followed by last.
                row.SetValue(grid.SelectedObject, row.Converter.ConvertFromString(text.Substring(0, text.LastIndexOf('|') + 2) + last));
                // The shown text is the converter's form of the new part, e.g. the typed "1,2,3"
                // prints as "(1, 2, 3)".
                Assert.EndsWith("| " + shown, row.Converter.ConvertToString(row.GetValue(grid.SelectedObject)));
                // Of the row's sub-properties, only the one named part may report
                // ShouldSerializeValue true, which is how it shows as changed.
                Assert.Equal(new[] { part }, row.Converter.GetProperties(row.GetValue(grid.SelectedObject)).Cast<PropertyDescriptor>()
                    .Where(p => p.ShouldSerializeValue(grid.SelectedObject)).Select(p => p.Name));
            }
        }

        [Fact]
        public void ASensorThatStopsAnsweringLeavesTheTagAsItWasAndItsListsAndTuningUsable()
        {
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer())
            {
                var sensor = ConnectTests.Connect(se, device.ProgramSide);
                // The cast gives access to the two resync methods called after the sensor goes
                // silent.
                var properties = (UiProperties.Devices.VnDeviceCachedSensorProperties)sensor.UiProperties;
                var grid = new VisualHint.SmartPropertyGrid.PropertyGrid();
                properties.PopulatePropertyGrid(grid);
                var rows = TypeDescriptor.GetProperties(grid.SelectedObject);
                // The sensor stops answering: the line to it is held, and the program waits no time for replies.
                device.Hold();
                ((VnDevice)sensor.LowLevelAccess).ResponseTimeout = 0;

                // Setting the tag on a silent sensor shows exactly one message, and the row must
                // still read empty rather than "tag".
                Assert.Single(Explorer.Answering(() => rows["User Tag"].SetValue(grid.SelectedObject, "tag")));
                Assert.Equal("", rows["User Tag"].GetValue(grid.SelectedObject));
                // Neither resync may throw while the sensor is silent, and afterwards both the
                // output type list and the sync-in mode list must still offer their values.
                properties.ResyncVpeMagnetometerTuning();
                properties.ResyncProperties();
                Assert.Contains((int)VnDevice.AsyncOutputType.Ypr, rows["Async Data Output Type"].Converter.GetStandardValues().Cast<object>());
                var sync = rows["Synchronization Control"];
                // SyncInMode is a sub-property of the Synchronization Control row, reached through
                // the converter's GetProperties on the row's current value.
                Assert.Contains((int)VnDevice.SyncInMode.Count, sync.Converter.GetProperties(sync.GetValue(grid.SelectedObject))["SyncInMode"].Converter.GetStandardValues().Cast<object>());
            }
        }

        [Fact]
        public void WriteSettingsAmongTheSensorCommandsSavesTheSensorsSettings()
        {
            // GetTempFileName creates an empty file, and SensorOnPty is given its path so that the
            // settings the device stores land there.
            string settings = Path.GetTempFileName();
            try
            {
                using (var device = ConnectTests.SensorOnPty("VN-200", settings))
                using (var se = new Explorer(device.ProgramSide, "115200"))
                {
                    Connected(se);
                    // MenuStrip derives from ToolStrip, so it is excluded and the button is
                    // searched only on tool bars. The Single that follows requires exactly one
                    // match.
                    var commands = Explorer.Controls<ToolStrip>().Where(t => !(t is MenuStrip)).SelectMany(t => t.Items.OfType<ToolStripDropDownButton>())
                        .Single(b => b.Text == "Sensor Commands");
                    // The dropdown is opened before its item is clicked and closed again after, as
                    // a user would do it.
                    commands.ShowDropDown();
                    commands.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Write Settings to Sensor Memory").PerformClick();
                    commands.HideDropDown();
                    Assert.Contains("8,40", File.ReadAllLines(settings));
                }
            }
            finally
            {
                File.Delete(settings);
            }
        }

        [Fact]
        public void ASensorConfigurationSavedThroughVtilIsLoadedBack()
        {
            // A fresh name in the temp folder with the .sencfg extension. Unlike GetTempFileName,
            // this does not create the file, so only the save dialog does.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sencfg");
            string log = "";
            // A Windows Forms timer fires on the UI thread while Answering pumps. Every 200 ms it
            // closes each log window whose Close button is enabled and appends that window's text
            // to log.
            var closeLog = new Timer { Interval = 200 };
            closeLog.Tick += (s, e) =>
            {
                foreach (var window in Explorer.Controls<SensorSaveLoadConfigLog>().Where(w => w.CloseButtonEnabled))
                {
                    log += window.LogText;
                    window.Close();
                }
            };
            closeLog.Start();
            try
            {
                using (var device = ConnectTests.SensorOnPty("VN-200"))
                using (var se = new Explorer(device.ProgramSide, "115200"))
                {
                    var vnDevice = (VnDevice)Connected(se).LowLevelAccess;
                    Explorer.Answering(() => se.Menu("Save Sensor Configuration..."), Answer(file));
                    Assert.Contains("8=40", File.ReadAllLines(file));

                    // The frequency is moved away from the saved value, so the load must visibly
                    // bring back 40.
                    vnDevice.SetAsyncDataOutputFrequency(20);
                    Explorer.Answering(() => se.Menu("Load Sensor Configuration..."), Answer(file));
                    Assert.Equal(40, vnDevice.GetAsyncDataOutputFrequency());
                    // Both phrases must have been collected by the timer from the two log windows.
                    Assert.Contains("Saved the sensor configuration", log);
                    Assert.Contains("Loaded the sensor configuration", log);
                }
            }
            finally
            {
                // Disposing the timer stops it even when an assertion has thrown.
                closeLog.Dispose();
                File.Delete(file);
            }
        }

        [Fact]
        public void CalibrationParametersReadFromTheSensorAreSavedAndWrittenBackFromTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".calparams");
            try
            {
                using (var device = ConnectTests.SensorOnPty("VN-100"))
                using (var se = new Explorer(device.ProgramSide, "115200"))
                {
                    var vn100 = (Vn100)Connected(se).LowLevelAccess;
                    // The parameters are read from the device first and serve as the expected
                    // values at the end.
                    var read = vn100.GetAllCalibrationParameters();
                    se.Get<ProgramSystem.Program>("_program").IsExtraFeaturesEnabled = true;
                    // click finds a button by its control name anywhere inside the tool window and
                    // requires exactly one match.
                    Action<Form, string> click = (tool, button) => ((Button)tool.Controls.Find(button, true).Single()).PerformClick();
                    // The outer Answering handles the Calibration Parameters window. Inside it, a
                    // nested Answering runs the steps and answers every file dialog they open with
                    // Answer(file).
                    Explorer.Answering(() => se.Menu("Calibration Parameters..."), tool => Explorer.Answering(() =>
                    {
                        // A file that holds no calibration parameters is not taken.
                        File.WriteAllText(file, "not calibration parameters");
                        click(tool, "_btnOpenCalibrationParameters");
                        // After a file without parameters is opened, the write button stays
                        // disabled.
                        Assert.False(tool.Controls.Find("_btnWriteCalibrationParameters", true).Single().Enabled);
                        // The file is deleted so that the save below writes it fresh from the
                        // values just read.
                        File.Delete(file);
                        click(tool, "_btnReadCalibrationParameters");
                        click(tool, "_btnSaveCalibrationParameters");
                        var lines = File.ReadAllLines(file);
                        // The file holds one line per parameter plus two more, with the model line
                        // first. For example, n parameters give n + 2 lines.
                        Assert.Equal(read.Length + 2, lines.Length);
                        Assert.Equal("ModelNumber=VN-100S", lines[0]);
                        lines[7] = "1.5";
                        File.WriteAllLines(file, lines);
                        click(tool, "_btnOpenCalibrationParameters");
                        click(tool, "_btnWriteCalibrationParameters");
                        tool.Close();
                    }, Answer(file)));
                    // The expected array gets the same change, so only that one parameter may
                    // differ from what was first read.
                    read[5] = 1.5;
                    Assert.Equal(read, vn100.GetAllCalibrationParameters());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
