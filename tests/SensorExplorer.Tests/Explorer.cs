using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Workspace;
using TorteDex.SensorExplorer.Windowing;

// SensorExplorer's systems are one per program (a service bank, singletons): one program at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TorteDex.SensorExplorer.Tests
{
    /// <summary>
    /// SensorExplorer started as SeMain.Main starts it (without its wait), on the test's thread, with
    /// its main workspace shown; the command-line arguments are Main's connection options.
    /// </summary>
    sealed class Explorer : IDisposable
    {
        public readonly SeMain Main = new SeMain();
        public readonly WindowingSystem Windowing;
        public readonly WorkspaceView Workspace;

        public Explorer(params string[] args)
        {
            var configs = Get<List<ConnectToSensorConfig>>("_sensorConnectConfigs");
            for (int i = 0; i < args.Length; i += 2)
                configs.Add(new ConnectToSensorConfig { ComPort = args[i], Baudrate = int.Parse(args[i + 1]) });
            typeof(SeMain).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, null);
            Windowing = Get<WindowingSystem>("_windowSys");
            Workspace = (WorkspaceView)Windowing.MainWorkspace;
            Windowing.DisplayMainWorkspace();
            Pump(() => Windowing.StatusLine != "Loading...");
        }

        /// <summary>A system or field of the running program, by its field name in SeMain.</summary>
        public T Get<T>(string field)
        {
            return (T)typeof(SeMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
        }

        /// <summary>Clicks the main menu's item of that text (ampersands left out).</summary>
        public void Menu(string text)
        {
            var menu = Controls<MenuStrip>().Single(m => m.FindForm() == Workspace);
            Func<ToolStripItemCollection, ToolStripItem> find = null;
            find = items => items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "") == text ? i
                : i is ToolStripDropDownItem ? find(((ToolStripDropDownItem)i).DropDownItems) : null).FirstOrDefault(i => i != null);
            find(menu.Items).PerformClick();
        }

        /// <summary>The controls of that type in every open window.</summary>
        public static List<T> Controls<T>()
        {
            Func<Control, IEnumerable<Control>> all = null;
            all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
            return Application.OpenForms.Cast<Form>().ToList().SelectMany(all).OfType<T>().ToList();
        }

        /// <summary>The one control of that type (and condition) inside the parent.</summary>
        public static T Inside<T>(Control parent, Func<T, bool> which = null) where T : Control
        {
            return Controls<T>().Single(c => parent.Contains(c) && (which == null || which(c)));
        }

        /// <summary>Processes window messages until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until, int milliseconds = 10000)
        {
            for (int waited = 0; !until(); waited += 20)
            {
                if (waited > milliseconds)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Runs the action while every dialog or message box it opens is answered by answer (closed
        /// by default) and returns their titles.
        /// </summary>
        public static List<string> Answering(Action action, Action<Form> answer = null)
        {
            var seen = new List<string>();
            var before = Application.OpenForms.Cast<Form>().ToList();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !before.Contains(f)).ToList())
                {
                    seen.Add(form.Text);
                    (answer ?? (f => f.Close()))(form);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        public void Dispose()
        {
            Workspace.Close();
            Application.DoEvents();
        }
    }
}
