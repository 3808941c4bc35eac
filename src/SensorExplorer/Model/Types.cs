using System;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Model
{
    public class SingleValueEventArgs<T> : EventArgs
    {
        public SingleValueEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }

    /// <summary>
    /// One page of the program options dialog: its title and the view that edits the options.
    /// </summary>
    public class ProgramOptionsItem
    {
        public ProgramOptionsItem(string name, Control view)
        {
            Name = name;
            View = view;
        }

        public string Name { get; private set; }
        public Control View { get; private set; }
    }

    public enum ProjectionType
    {
        Isometric,
        Perspective
    }

    public enum DisplayedObject
    {
        Gemstar,
        CoordinateFrame
    }

    public enum PlottingEngine
    {
        NiGraphs,
        WinFormsZedGraph
    }

    /// <summary>
    /// The sensor model ids the 3D view draws.
    /// </summary>
    public static class SensorType
    {
        public const int VN100 = 0;
        public const int VN200 = 1;
        public const int VN300 = 2;
    }
}
