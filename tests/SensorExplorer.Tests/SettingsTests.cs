/*
 * Each test changes something in one Explorer, disposes it, reloads Settings.Default and checks a
 * second Explorer. Every setting a test touches is read first, then restored and saved in finally,
 * so the user's settings end up as they were found. Tools returns the item list of the workspace's
 * &Tools menu. The windowing test needs no restart and checks the menu item at once.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model.Tools.Terminal;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.Views.Terminal;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    /// <summary>
    /// What the user sets is saved to the user's settings and read by the next program started;
    /// the next start is made after the saved settings are read again from their file.
    /// </summary>
    public class SettingsTests
    {
        static ToolStripItemCollection Tools(Explorer se)
        {
            // The menu strip must belong to the workspace form, and Single fails if there is none
            // or more than one.
            var menu = Explorer.Controls<MenuStrip>().Single(m => m.FindForm() == se.Workspace);
            return menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Tools").DropDownItems;
        }

        [Fact]
        public void AnOptionSavedInTheOptionsDialogIsShownAtTheNextStart()
        {
            // before is restored and saved in finally, whatever the outcome.
            bool before = Settings.Default.DisplaySensorConnectOnStartup;
            Func<Form, CheckBox> option = form => Explorer.Inside<CheckBox>(form, c => c.Text.StartsWith("Show the sensor connect window"));
            try
            {
                using (var se = new Explorer())
                    Explorer.Answering(() => se.Menu("Options..."), form => { option(form).Checked = !before; form.AcceptButton.PerformClick(); });
                // Reload drops the in-memory values and reads the persisted ones again.
                Settings.Default.Reload();
                // shown starts as before, so if the dialog never appears the assertion fails.
                bool shown = before;
                using (var se = new Explorer())
                    Explorer.Answering(() => se.Menu("Options..."), form => { shown = option(form).Checked; form.Close(); });
                Assert.Equal(!before, shown);
            }
            finally
            {
                Settings.Default.DisplaySensorConnectOnStartup = before;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void ExtraFeaturesEnabledByDoubleClickingTheAboutLogoAreShownAtTheNextStart()
        {
            string before = Settings.Default.CustomSettings;
            // CustomSettings starts empty, so enabled extra features at the next start can only
            // come from the double click.
            Settings.Default.CustomSettings = "";
            try
            {
                using (var se = new Explorer())
                    Explorer.Answering(() => se.Menu("About"), about =>
                    {
                        // OnDoubleClick is protected, so it is invoked by reflection on the about
                        // box's picture box to raise its DoubleClick event.
                        typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Explorer.Inside<PictureBox>(about), new object[] { EventArgs.Empty });
                        about.Close();
                    });
                Settings.Default.Reload();
                using (var se = new Explorer())
                {
                    Assert.True(se.Get<ProgramSystem.Program>("_program").IsExtraFeaturesEnabled);
                    // Both tools must be available in the new session's Tools menu.
                    Assert.True(Tools(se).OfType<ToolStripItem>().Single(i => i.Text == "Calibration &Parameters...").Available);
                    Assert.True(Tools(se).OfType<ToolStripItem>().Single(i => i.Text == "Older &Device Programmer...").Available);
                }
            }
            finally
            {
                Settings.Default.CustomSettings = before;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void ExtraFeaturesTurnedOnInTheWindowingShowTheirMenuItems()
        {
            using (var se = new Explorer())
            {
                // Only the windowing's flag is set, and the menu item's availability must follow
                // it without a restart.
                se.Windowing.IsExtraFeaturesEnabled = true;
                Assert.True(Tools(se).OfType<ToolStripItem>().Single(i => i.Text == "Calibration &Parameters...").Available);
            }
        }

        [Fact]
        public void ACustomTerminalCommandAddedInTheTerminalIsListedAtTheNextStart()
        {
            string before = Settings.Default.CustomSettings;
            // Starting from empty custom settings leaves only the command added here, which the
            // Single below checks at the next start.
            Settings.Default.CustomSettings = "";
            try
            {
                using (var se = new Explorer())
                {
                    Tools(se).OfType<ToolStripItem>().Single(i => i.Text == "&Terminal").PerformClick();
                    var add = Explorer.Inside<Button>(Explorer.Controls<TerminalView>().Single(), b => b.Text == "Add");
                    Explorer.Answering(add.PerformClick, form =>
                    {
                        // The add form's text boxes are taken in control order: the name first,
                        // then the command to send.
                        var boxes = Explorer.Controls<TextBox>().Where(b => form.Contains(b)).ToList();
                        boxes[0].Text = "Model";
                        boxes[1].Text = "$VNRRG,01*XX";
                        form.AcceptButton.PerformClick();
                    });
                }
                Settings.Default.Reload();
                using (var se = new Explorer())
                {
                    Tools(se).OfType<ToolStripItem>().Single(i => i.Text == "&Terminal").PerformClick();
                    // Single fails if the saved command is missing or listed twice.
                    var listed = Explorer.Inside<ListBox>(Explorer.Controls<TerminalView>().Single()).Items.Cast<CustomCommand>().Single();
                    Assert.Equal("Model", listed.Name);
                    Assert.Equal("$VNRRG,01*XX", listed.CommandToSend);
                }
            }
            finally
            {
                Settings.Default.CustomSettings = before;
                Settings.Default.Save();
            }
        }
    }
}
