/*
 * Moves data through files the way a user would: a capture of the sensor's output is imported
 * through the Import Data menu and exported again through the export wizard, and a data log is
 * loaded straight from a file. Each dialog is answered by typing a path and clicking its accept
 * button. At each step the values are compared with the numbers the sensor sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Views.Data.Export;
using TorteDex.SensorExplorer.Views.Data.ImportWizard;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class DataExchangeTests
    {
        /// <summary>Types the path into an open or save file dialog and accepts it.</summary>
        internal static void ChooseFile(Form dialog, string path)
        {
            // The first DropDown-style combo box on the dialog is taken as its file name box.
            Explorer.Controls<ComboBox>().First(c => c.FindForm() == dialog && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            // a dialog whose remembered folder is gone shows the desktop, and refuses any name while that is missing
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            ((IButtonControl)dialog.AcceptButton).PerformClick();
        }

        /// <summary>The lines the sensor sends on the port for a while, as a terminal program would capture them.</summary>
        static string Capture(string port)
        {
            var text = new StringBuilder();
            // Opening the ProgramSide link with a FileStream reads the sensor's output directly,
            // without a serial port.
            using (var stream = new FileStream(port, FileMode.Open, FileAccess.Read))
            {
                var buffer = new byte[4096];
                // Reads until at least 30 line ends have arrived; a read can stop partway through
                // a line.
                while (text.ToString().Count(c => c == '\n') < 30)
                    text.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
            }
            // Cuts after the last '\n', so "a\nb\nc" keeps "a\nb\n" and no partial line reaches
            // the import.
            return text.ToString(0, text.ToString().LastIndexOf('\n') + 1);
        }

        [Fact]
        public void AnImportedAsyncCaptureHoldsTheSensorsValuesAndExportsThem()
        {
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer())
            {
                string capture = Path.GetTempFileName(), export = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
                File.WriteAllText(capture, Capture(device.ProgramSide));
                // Only $VNINS lines that contain a '*' are used, and field 4 of the comma split,
                // counting the $VNINS header as field 0, is taken as the yaw.
                var sentYaws = File.ReadAllLines(capture).Where(l => l.StartsWith("$VNINS") && l.Contains("*"))
                    .Select(l => double.Parse(l.Split(',')[4], CultureInfo.InvariantCulture)).ToList();
                var repo = se.Get<IElementRepository>("_programElementsRepository");
                var before = repo.RetrieveElementList(Model.Common.DataSetTypeId).ToList();
                // The HashSet makes each form get answered only the first time the callback sees
                // it.
                var answered = new HashSet<Form>();

                Explorer.Answering(() => se.Menu("Import Data..."), form =>
                {
                    if (!answered.Add(form))
                        return;
                    if (!(form is DataImportWizardForm))
                        ChooseFile(form, capture);
                    else
                    {
                        // Picks the VN-200 entry in the first combo box that lists it.
                        Explorer.Inside<ComboBox>(form, c => c.Items.Contains("VN-200")).SelectedItem = "VN-200";
                        RecordingTests.Click(form, "Import");
                    }
                });
                var imported = repo.RetrieveElementList(Model.Common.DataSetTypeId).Except(before).Cast<IDataSet>().Single();
                Explorer.Answering(() => se.Get<DataSystem>("_dataSystem").ExportDataRecording(imported), form =>
                {
                    if (!answered.Add(form))
                        return;
                    // On the export wizard, the click on Export... is queued with BeginInvoke
                    // instead of running inside this callback.
                    if (form is DataExportWizardView)
                        form.BeginInvoke((Action)(() => RecordingTests.Click(form, "Export...")));
                    else
                        ChooseFile(form, export);
                });
                // Records hold their values in DataStreams order, so the position of YawPitchRoll
                // indexes each record's Data.
                int index = Array.IndexOf(imported.DataStreams, imported.DataStreams.Single(d => d.Name == "YawPitchRoll"));
                var importedYaws = imported.Cast<DataRecord>().Select(r => ((YawPitchRoll)r.Data[index]).Yaw).ToList();
                var rows = File.ReadAllLines(export).Select(l => l.Split('\t')).ToList();
                // The first export row is the header, and the yaw column is found by its name.
                int column = Array.FindIndex(rows[0], h => h.Contains("YawPitchRoll Yaw"));
                // Cleanup comes before the assertions, so a failing assertion leaves no data set
                // or file behind.
                se.Get<DataSystem>("_dataSystem").RemoveDataSet(imported);
                File.Delete(capture);
                File.Delete(export);

                Assert.NotEmpty(sentYaws);
                Assert.Equal(sentYaws, importedYaws);
                Assert.Equal(sentYaws, rows.Skip(1).Select(r => double.Parse(r[column], CultureInfo.InvariantCulture)));
            }
        }

        [Fact]
        public void ADataLogsTimesInSecondsAreReadAsSecondsFromTheStart()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "Time\tVN-200 - Temperature (C)\n1.5\t21.5\n2.5895\t21.6\n");
            var data = (FileBackedDataSet_v0_1_3)DataLogFile.Load(path, AppUtils.GetDataSetStorageLocation()).Data;
            var times = data.Select(r => r.Timestamp - data.StartTime).ToList();
            data.Delete();
            File.Delete(path);

            // A tick is 100 ns, so 1.5 s is 15,000,000 ticks and 2.5895 s is 25,895,000; the time
            // column is read as seconds counted from the set's start time.
            Assert.Equal(new[] { TimeSpan.FromTicks(15000000), TimeSpan.FromTicks(25895000) }, times);
        }
    }
}
