/*
 * Exercises the data system's playback, logging, toolbar and import paths, using data sets written
 * to the program's data set storage folder. Recorded makes and finalizes a set with one stream and
 * loads it. The tests then drive playback, the toolbar buttons or the import wizard, and check
 * what was played, the playback state, the status line, and what the storage folder and repository
 * hold afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Views.Data.ImportWizard;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class DataTests
    {

        /// <summary>
        /// Builds a set of 100 records 10 ms apart, from 0 to 990 ms after start, all with the same
        /// value, declares one second of duration, finalizes it and loads it into the data system.
        /// </summary>
        static IDataSet Recorded(DataSystem dataSystem, DateTime start, double value)
        {
            var dataSet = FileBackedDataSet_v0_1_3.CreateNew(new[] { new DataStream("Temperature", typeof(double), "C", "Test") },
                Path.Combine(AppUtils.GetDataSetStorageLocation(), Guid.NewGuid() + ".log"));
            dataSet.StartTime = start;
            for (int i = 0; i < 100; i++)
                dataSet.AppendRecord(new DataRecord(start.AddMilliseconds(10 * i), new object[] { value }));
            dataSet.Duration = TimeSpan.FromSeconds(1);
            dataSet.FinalizeRecording();
            dataSystem.LoadDataSet(dataSet);
            return dataSet;
        }

        [Fact]
        public void PlayingAnotherSetAfterAPausePlaysThatSet()
        {
            using (var se = new Explorer())
                PlayTwoSets(se.Get<DataSystem>("_dataSystem"));
        }

        void PlayTwoSets(DataSystem dataSystem)
        {
            var first = Recorded(dataSystem, DateTime.Now, 1.0);
            var second = Recorded(dataSystem, DateTime.Now.AddMinutes(1), 2.0);
            var played = new List<object[]>();
            // One listener covers both sets' streams, the first set's and then the second's, so
            // each values array has one slot per set.
            dataSystem.AddDataStreamListener((id, values) => { lock (played) played.Add(values); }, this, first.DataStreams.Concat(second.DataStreams));

            dataSystem.LoadPlaybackData(first);
            dataSystem.Play();
            // Each set plays for 200 ms and is stopped; the list is cleared in between, so only
            // values from the second play remain.
            Thread.Sleep(200);
            dataSystem.Stop();
            lock (played) played.Clear();
            dataSystem.LoadPlaybackData(second);
            dataSystem.Play();
            Thread.Sleep(200);
            dataSystem.Stop();

            dataSystem.RemoveDataSet(first);
            dataSystem.RemoveDataSet(second);
            lock (played)
            {
                Assert.NotEmpty(played);
                // Slot 0, the first set's stream, must be null and slot 1 must hold 2.0, so the
                // second play delivered the second set and nothing of the first.
                Assert.All(played, values => Assert.Equal(new object[] { null, 2.0 }, values));
            }
            // With both sets removed, the state falls back to NoData.
            Assert.Equal(PlaybackState.NoData, dataSystem.State);
        }

        [Fact]
        public void ALoadedLogIsNoLongerSavedOnceReset()
        {
            var path = Path.GetTempFileName();
            // A log with one row, its time written in round-trip format.
            File.WriteAllText(path, "Time\tYaw\tPitch\tRoll\n" + DateTime.Now.ToString("o") + "\t1\t2\t3\n");
            var logger = new DataLogger();
            logger.LoadDataSet(path);
            File.Delete(path);

            logger.Reset();

            Assert.False(logger.IsDataSetSaved);
        }

        [Fact]
        public void PlayAndExportOnTheToolStripAfterTheSelectedSetIsDeletedDoNothing()
        {
            using (var se = new Explorer())
            {
                var dataSystem = se.Get<DataSystem>("_dataSystem");
                // The set becomes the primary selection, so the toolbar acts on it.
                se.Get<IElementRepository>("_programElementsRepository").RequestChangePrimarySelectedElement(Recorded(dataSystem, DateTime.Now, 1.0));
                // Takes the buttons of every ToolStrip that is not the menu bar; each Single below
                // requires exactly one button with that text.
                var buttons = Explorer.Controls<ToolStrip>().Where(t => !(t is MenuStrip)).SelectMany(t => t.Items.Cast<ToolStripItem>()).ToList();

                buttons.Single(b => b.Text == "Delete").PerformClick();
                buttons.Single(b => b.Text == "Play").PerformClick();
                // Answering returns the forms opened while Export runs, and there must be none.
                var dialogs = Explorer.Answering(() => buttons.Single(b => b.Text == "Export").PerformClick());

                Assert.Equal(PlaybackState.NoData, dataSystem.State);
                Assert.Empty(dialogs);
                // Export reports on the status line that no set is selected.
                Assert.Equal("Select a data set first", se.Windowing.StatusLine);
            }
        }

        /// <summary>
        /// Each case pairs a file kind with text that does not fit it; in the first, one value is
        /// not a number.
        /// </summary>
        [Theory]
        [InlineData("Sensor Explorer 2.xx data log", "Time\tVN-200 - Temperature (C)\n0\t21.5\n0.1\tabc\n")]
        [InlineData("Internal file:", "Time\tVN-200 - Temperature (C)\n0\t21.5\n")]
        public void ImportingAFileOfTheWrongKindShowsTheProgramsMessageAndKeepsNothing(string kind, string text)
        {
            using (var se = new Explorer())
                Import(se.Get<DataImportSystem>("_dataImportSystem"), kind, text);
        }

        static void Import(DataImportSystem dataImportSystem, string kind, string text)
        {
            var dataSets = SeServiceProvider.GetInstance().RetrieveService<IElementRepository>();
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            // Files in the storage folder and sets in the repository are counted before the
            // import, so anything left over can be found afterwards.
            var storedBefore = Directory.GetFiles(AppUtils.GetDataSetStorageLocation());
            var setsBefore = dataSets.RetrieveElementList(Model.Common.DataSetTypeId).Count();
            // The wizard offers one internal file type and is pointed at the temporary file.
            var wizard = new DataImportWizardForm(new Dictionary<object, string> { { DataImportSystem.TorteDexInternalFileType.Vn200FilterState, "VN-200 Filter State" } }) { ImportFilePath = path };
            var kinds = wizard.Controls[0].Controls.OfType<RadioButton>();
            // The kind is picked by its radio button label; Single fails if that label is missing
            // or appears twice.
            kinds.Single(b => b.Text == kind).Checked = true;
            var alerts = new List<string>();
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            // The timer checks every 100 ms for windows titled "Error Opening File", closes each
            // one it finds, records its title and then stops itself, so the assertion below can
            // require exactly one.
            closer.Tick += (s, e) => { foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Error Opening File").ToList()) { closer.Stop(); alerts.Add(form.Text); form.Close(); } };
            closer.Start();

            // The wizard's private start-import handler is called directly by reflection and
            // returns whether the import went ahead.
            var imported = (bool)typeof(DataImportSystem).GetMethod("DiwfRequestStartDataImport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dataImportSystem, new object[] { wizard });

            closer.Dispose();
            File.Delete(path);
            Assert.False(imported);
            Assert.Single(alerts);
            // No new file may remain in storage, and the number of data sets must be unchanged.
            Assert.Empty(Directory.GetFiles(AppUtils.GetDataSetStorageLocation()).Except(storedBefore));
            Assert.Equal(setsBefore, dataSets.RetrieveElementList(Model.Common.DataSetTypeId).Count());
        }
    }
}
