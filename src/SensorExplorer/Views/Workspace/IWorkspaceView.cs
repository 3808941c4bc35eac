/*
 * What the windowing system asks of the main window: the menu and tool strips it is given, the
 * pages it registers and shows in the tool, item list, item property, graph and center areas, the
 * status line with its progress bar, the title, and the layout saved into and loaded from a
 * project.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using ComponentFactory.Krypton.Docking;
using ComponentFactory.Krypton.Navigator;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.Views.Workspace
{
    internal interface IWorkspaceView
    {
        event EventHandler Load;
        event FormClosingEventHandler FormClosing;
        event EventHandler WindowConfigurationChanged;
        event EventHandler<CloseRequestEventArgs> RequestClosePage;
        event EventHandler<SingleValueEventArgs<KryptonPage>> SelectedPageChanged;

        string MainTitle { get; set; }
        string LoadedProjectFile { get; set; }
        bool IndicateUnsaved { get; set; }
        string StatusLine { get; set; }
        bool DisplayStatusBar { get; set; }

        void SetProgressBarValue(double value);
        void AddMainMenuStrip(MenuStrip menuStrip);
        void AddToolStrip(ToolStrip toolStrip);

        void RegisterPage(KryptonPage page);
        void ClosePage(string uniqueName);
        void DisplayNewGraph(string uniqueName);
        void DisplayNewWindow(KryptonPage page);
        void DisplayPageInToolArea(string uniqueName);
        void DisplayPageInItemListArea(string uniqueName);
        void DisplayPageInPropertyArea(string uniqueName);
        void DisplayPageInGraphArea(string uniqueName);
        void DisplayPageInCenterArea(string uniqueName);
        void LoadDefaultOrganization();

        void SaveConfigToXml(XmlWriter writer);
        void LoadConfigFromXml(XmlReader reader);
    }
}
