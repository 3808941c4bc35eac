using System.Windows.Forms;
using TorteDex.Gis;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Windowing;

namespace TorteDex.SensorExplorer.Model.SystemModule
{
    /// <summary>
    /// A part of the program that the module system registers, initializes (with the service bank),
    /// runs, stops and deinitializes.
    /// </summary>
    public interface ISystemModule
    {
        void Initialize(ISeServiceProvider serviceBank);
        void Run();
        void Stop();
        void Deinitialize();

        /// <summary>Other interfaces this module offers to the rest of the program, or null.</summary>
        object[] GetAuxiliaryInterfaces();
    }

    /// <summary>The stage all system modules have reached; they are registered first.</summary>
    public enum SystemModuleState
    {
        Register,
        Initialize,
        Run,
        Stop,
        Deinitialize
    }

    public interface IModuleSystem
    {
        void RegisterSystemModule(ISystemModule systemModule);
        T[] GetAllAuxiliaryFeatures<T>();
    }

    /// <summary>A module whose state is saved in the project and that has a default state.</summary>
    public interface IModuleConfiguration
    {
        void LoadDefaultConfiguration();
    }

    public interface IWindowingSystem
    {
        Control MainWorkspace { get; }
        string StatusLine { get; set; }
        bool DisplayStatusBar { get; set; }

        void SetProgressBarValue(double value);
        void DimWindows();
        void UnDimWindows();
        void LoadDefaultWindows();

        void RegisterGraph(Graph graph);
        void DisplayNewGraph(Graph graph);
        Form DisplayNewGraphs(Graph[] graphs, int numOfRows, int numOfColumns);
        void DisplayNew3DView(IWindowPage windowPage);
        void DisplayNewMap(IMap map);
        void DisplayNewCenterView(Control control, string pageTitleMember);
        void DisplayNewWindow(Control control, string title);
        void DisplayNewToolView(Control control, string title);
    }
}
