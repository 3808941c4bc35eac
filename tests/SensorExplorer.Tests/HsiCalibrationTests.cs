using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BootloaderProgrammer.Tests;
using TorteDex.Devices;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Algorithms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    /// <summary>
    /// The hard/soft iron calibration wizards of the Tools menu run on the turning VN-100 stand-in;
    /// the result each computes is kept as the program's last computed parameters (soft iron column
    /// by column, then hard iron), which the program saves with its settings (restored afterwards).
    /// </summary>
    public class HsiCalibrationTests : IDisposable
    {
        static readonly double[] NoCompensation = { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };

        readonly string _settings = Properties.Settings.Default.CustomSettings;
        int _stored;

        public HsiCalibrationTests()
        {
            Properties.Settings.Default.SettingChanging += CountStored;
        }

        public void Dispose()
        {
            Properties.Settings.Default.SettingChanging -= CountStored;
            Properties.Settings.Default.CustomSettings = _settings;
            Properties.Settings.Default.Save();
        }

        void CountStored(object sender, System.Configuration.SettingChangingEventArgs e)
        {
            if (e.SettingName == "CustomSettings")
                _stored++;
        }

        /// <summary>
        /// Connects the VN-100 stand-in (set up first by prepare), clicks the Tools menu item and
        /// answers the wizard it opens with step (every 200 ms, other dialogs are closed) until it
        /// is closed, or cancels it after 90 s; returns the last computed parameters.
        /// </summary>
        static double[] RunWizard(string menuItem, Action<Form> step, Action<Pty, VnDevice> prepare = null, Action<Explorer, VnDevice> after = null)
        {
            var deadline = DateTime.Now.AddSeconds(90);
            using (var device = ConnectTests.SensorOnPty("VN-100"))
            using (var se = new Explorer(device.ProgramSide, "115200"))
            {
                var repo = se.Get<IElementRepository>("_programElementsRepository");
                Assert.True(Explorer.Pump(() => repo.RetrieveElementList(Model.Common.SensorTypeId).Any()));
                var vn = (VnDevice)((Sensor)repo.RetrieveElementList(Model.Common.SensorTypeId).Single()).LowLevelAccess;
                if (prepare != null)
                    prepare(device, vn);
                var closing = new HashSet<Form>();
                Explorer.Answering(() => se.Menu(menuItem), f =>
                {
                    if (!f.Text.Contains("Wizard"))
                    {
                        // once, on the thread that shows it (a calibration's own alert): a second close, run
                        // after that thread has ended, waits for the window to vanish again
                        if (closing.Add(f))
                            f.BeginInvoke((Action)f.Close);
                    }
                    else if (DateTime.Now < deadline)
                        step(f);
                    else
                        f.Controls.Find("_btnCancel", true).Concat(f.Controls.Find("_cancelButton", true)).Cast<Button>().Single().PerformClick();
                });
                if (after != null)
                    after(se, vn);
                return se.Get<IProgram>("_program").LastComputedHsiCalibrationParameters;
            }
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        static void AssertNear(double[] expected, double[] actual, double tolerance)
        {
            Assert.NotNull(actual);
            Assert.True(expected.Zip(actual, (e, a) => Math.Abs(e - a)).All(d => d < tolerance),
                string.Join(" ", actual.Select(a => a.ToString("F4"))));
        }

        static readonly Matrix SoftIron = new Matrix(3, 3, new[] { 1.25, 0, 0, 0, 0.8, 0, 0, 0, 1 }, true);
        static readonly Vector HardIron = new Vector(new[] { 0.1, -0.05, 0.02 });

        static void AssertCompensationGivenBack(VnDevice vn)
        {
            Matrix c;
            Vector b;
            vn.GetMagnetometerCompensation(out c, out b);
            AssertNear(Enumerable.Range(0, 9).Select(i => SoftIron[i / 3, i % 3]).Concat(HardIron.ToArray()).ToArray(),
                Enumerable.Range(0, 9).Select(i => c[i / 3, i % 3]).Concat(b.ToArray()).ToArray(), 1e-5);
        }

        /// <summary>
        /// One answer to the 2D wizard: the location, then collection started, given to stop once it
        /// holds that many points, and Next; the pages after collection are given to other.
        /// </summary>
        static void Answer2DWizard(Form f, int points, Action<Button> stop, Action<Button> other)
        {
            var next = Find<Button>(f, "_btnNext");
            var stopButton = Find<Button>(f, "_btnStopCollectingData");
            switch (Find<TabControl>(f, "_wizardPages").SelectedIndex)
            {
                case 0:
                    Find<TextBox>(f, "_txtLatitude").Text = "45";
                    Find<TextBox>(f, "_txtLongitude").Text = "7";
                    next.PerformClick();
                    break;
                case 1:
                    if (Find<Button>(f, "_btnStartCollectingData").Enabled && !next.Enabled)
                        Find<Button>(f, "_btnStartCollectingData").PerformClick();
                    else if (stopButton.Enabled && int.Parse(Find<Label>(f, "_lblNumberOfDataPointsCollected").Text) >= points)
                        stop(stopButton);
                    else if (next.Enabled)
                        next.PerformClick();
                    break;
                default:
                    other(next);
                    break;
            }
        }

        [Fact]
        public void The2DWizardStoresTheCalibrationOfTheSensorTurnedAboutItsVerticalAxis()
        {
            var p = RunWizard("2D Hard/Soft Iron Calibration...", f => Answer2DWizard(f, 30, stop => stop.PerformClick(), next => next.PerformClick()),
            // collected without the sensor's compensation, which is given back when collecting stops
            (d, vn) => vn.SetMagnetometerCompensation(SoftIron, HardIron),
            (se, vn) => AssertCompensationGivenBack(vn));
            Assert.Equal(1, _stored);
            AssertNear(NoCompensation, p, 0.01);
        }

        [Fact]
        public void The2DWizardShowsAFailedComputationAndClosedWhileCollectingGivesTheSensorItsCompensationBack()
        {
            string error = null;
            // too few points to fit the first time, shown on the error page; closed with the close box while collecting the second
            RunWizard("2D Hard/Soft Iron Calibration...", f => Answer2DWizard(f, 1, stop =>
            {
                if (error == null)
                    stop.PerformClick();
                else
                    f.Close();
            },
            next =>
            {
                error = Find<TextBox>(f, "_txtErrorMessage").Text;
                Find<Button>(f, "_btnRerunWizard").PerformClick();
            }),
            (d, vn) => vn.SetMagnetometerCompensation(SoftIron, HardIron),
            (se, vn) => AssertCompensationGivenBack(vn));
            Assert.StartsWith("At least 5 magnetic measurements are needed", error);
            Assert.Equal(0, _stored);
        }

        [Fact]
        public void The3DWizardStoresTheCalibrationOfTheTurnedSensor()
        {
            var p = RunWizard("3D Hard/Soft Iron Calibration...", f =>
            {
                var start = Find<Button>(f, "_startButton");
                if (start.Text == "START CALIBRATION")
                {
                    Find<NumericUpDown>(f, "_numOfMeasurements").Value = 100;
                    start.PerformClick();
                }
                else if (Find<Button>(f, "_cancelButton").Text == "Finished")
                    Find<Button>(f, "_cancelButton").PerformClick();
            });
            Assert.Equal(1, _stored);
            AssertNear(NoCompensation, p, 0.01);
        }

        [Fact]
        public void The3DWizardWhoseSensorStopsAnsweringReportsItAndCloses()
        {
            Pty device = null;
            VnDevice sensor = null;
            bool alerted = false;
            RunWizard("3D Hard/Soft Iron Calibration...", f =>
            {
                var start = Find<Button>(f, "_startButton");
                if (start.Text == "START CALIBRATION")
                    start.PerformClick();
                else if (device != null)
                {
                    // the sensor stops answering while the wizard collects; Cancel ends the collection
                    // (after this answer, so that the alert it brings is answered too)
                    device.Hold();
                    device = null;
                    sensor.ResponseTimeout = 0;
                    f.BeginInvoke((Action)Find<Button>(f, "_cancelButton").PerformClick);
                }
                else
                    alerted |= Application.OpenForms.Cast<Form>().Any(a => a.Text == "Error");
            },
            (d, vn) => { device = d; sensor = vn; });
            Assert.True(alerted);
            Assert.Equal(0, _stored);
        }

        [Fact]
        public void TheNewMethod3DWizardStoresTheCalibrationOfTheTurnedSensor()
        {
            bool stopped = false;
            var p = RunWizard("3D Hard/Soft Iron Calibration (New Method)...", f =>
            {
                var start = Find<Button>(f, "_startButton");
                if (start.Text == "START CALIBRATION")
                {
                    Find<TextBox>(f, "_txtLatitude").Text = "45";
                    Find<TextBox>(f, "_txtLongitude").Text = "7";
                    start.PerformClick();
                }
                else if (start.Enabled && start.Text == "STOP PROCESSING")
                {
                    start.PerformClick();
                    stopped = true;
                }
                else if (_stored == 2) // by the stop and by the collection's end
                    Find<Button>(f, "_cancelButton").PerformClick();
            });
            Assert.True(stopped);
            Assert.Equal(2, _stored);
            AssertNear(NoCompensation, p, 0.01);
        }

        [Fact]
        public void TheZoneWizardUndoesTheSensorsIronAndTheLastResultIsWrittenToIt()
        {
            DateTime started = DateTime.MaxValue;
            var p = RunWizard("Hard/Soft Iron Calibration Wizard...", f =>
            {
                var next = Find<Button>(f, "_btnNext");
                var startStop = Find<Button>(f, "_btnStartStop");
                switch (Find<TabControl>(f, "_wizardPages").SelectedIndex)
                {
                    case 3:
                        Find<TextBox>(f, "_txtLatitude").Text = "45";
                        Find<TextBox>(f, "_txtLongitude").Text = "7";
                        next.PerformClick();
                        break;
                    case 0:
                        if (startStop.Text == "START")
                        {
                            Find<NumericUpDown>(f, "_nudStartDelay").Value = 0;
                            startStop.PerformClick();
                            started = DateTime.Now;
                        }
                        else if (startStop.Enabled && DateTime.Now - started > TimeSpan.FromSeconds(12))
                            startStop.PerformClick();
                        else if (next.Enabled)
                            next.PerformClick();
                        break;
                    case 1:
                        next.PerformClick();
                        break;
                }
            },
            // reported magnetic = C (raw - B), C = diag(1.25, 0.8, 1), B = (0.1, -0.05, 0.02); the wizard corrects raw, undistorted on the stand-in
            (d, vn) => vn.SetMagnetometerCompensation(SoftIron, HardIron),
            (se, vn) =>
            {
                bool clicked = false;
                Explorer.Answering(() => se.Menu("Write Last Computed HSI Parameters..."), f =>
                {
                    if (!f.Text.StartsWith("Last Computed"))
                        f.Close();
                    else if (!clicked)
                    {
                        clicked = true;
                        // after this answer, so that the message box the write opens is answered too
                        f.BeginInvoke((Action)(() =>
                        {
                            Find<Button>(f, "_btnWriteParamsToSensor").PerformClick();
                            Find<Button>(f, "_btnNext").PerformClick();
                        }));
                    }
                });
                Matrix c;
                Vector b;
                vn.GetMagnetometerCompensation(out c, out b);
                var written = Enumerable.Range(0, 9).Select(i => c[i % 3, i / 3]).Concat(b.ToArray()).ToArray();
                AssertNear(se.Get<IProgram>("_program").LastComputedHsiCalibrationParameters, written, 1e-5);
            });
            Assert.Equal(1, _stored);
            AssertNear(NoCompensation, p, 0.01);
        }
    }
}
