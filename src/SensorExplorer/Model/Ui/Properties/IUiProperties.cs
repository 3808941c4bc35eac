using System;
using System.Windows.Forms;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace TorteDex.SensorExplorer.Model.Ui.Properties
{
    public enum UiPropertyMode
    {
        PropertyGrid,
        CustomView
    }

    /// <summary>
    /// The item properties of an element: either rows it puts into the item property view's grid,
    /// or a view of its own (Mode tells which).
    /// </summary>
    public interface IUiProperties
    {
        UiPropertyMode Mode { get; }
        Control CustomView { get; }
        event EventHandler RepopulatePropertyGridRequired;

        void PopulatePropertyGrid(PropertyGrid propertyGrid);
        void UnloadPropertyGrid(PropertyGrid propertyGrid);

        /// <summary>Reads the values again from the element (the device).</summary>
        void ResyncProperties();
    }
}
