/*
 * Starts the explorer once and checks its first screen: the status line, the workspace pages by
 * title, the main menu's commands and a tool bar with items. It then checks that disposing the
 * explorer hides or disposes the workspace. All walks a menu depth-first, yielding each item
 * before its subitems, so nested commands are found by their text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using TorteDex.SensorExplorer.Views.Workspace;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class StartTests
    {
        static IEnumerable<ToolStripItem> All(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                if (item is ToolStripDropDownItem)
                    foreach (ToolStripItem sub in All(((ToolStripDropDownItem)item).DropDownItems))
                        yield return sub;
            }
        }

        [Fact]
        public void TheProgramStartsAndShowsItsWorkspace()
        {
            var se = new Explorer();
            var workspace = se.Workspace;

            Assert.Equal("Ready", se.Windowing.StatusLine);
            var pages = Explorer.Controls<KryptonPage>().Select(p => p.TextTitle).ToList();
            Assert.Contains("Data Logger", pages);
            Assert.Contains("Playback", pages);
            Assert.Contains("Project", pages);
            Assert.Contains("Properties", pages);
            Assert.Contains(pages, p => p.StartsWith("3D View"));
            var menu = Explorer.Controls<MenuStrip>().Single();
            // Ampersands are removed, so "&Terminal..." compares as "Terminal..." and StartsWith
            // finds "Terminal".
            var items = All(menu.Items).Select(x => x.Text.Replace("&", "")).ToList();
            foreach (var job in new[] { "Connect", "Disconnect", "Terminal", "CRC Calculator", "Options", "About", "Exit" })
                Assert.Contains(items, x => x.StartsWith(job));
            // A MenuStrip is itself a ToolStrip, so it is excluded, and some other tool strip must
            // hold items.
            Assert.Contains(Explorer.Controls<ToolStrip>(), t => !(t is MenuStrip) && t.Items.Count > 0);

            se.Dispose();
            // workspace was kept before Dispose, so its state can still be checked afterwards.
            Assert.True(workspace.IsDisposed || !workspace.Visible);
        }
    }
}
