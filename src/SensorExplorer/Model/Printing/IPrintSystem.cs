using System.ComponentModel;

namespace TorteDex.SensorExplorer.Model.Printing
{
    public interface IPrintSystem : INotifyPropertyChanged
    {
        /// <summary>The selected element that can be printed (a graph), or null.</summary>
        object SelectedPrintableObject { get; }

        void PrintPreview(object objectToPrint);
    }
}
