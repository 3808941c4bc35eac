/*
 * The item properties of a graph plot: its name and colour.
 */
using System.Drawing;
using TorteDex.SensorExplorer.Model.Graphing;

namespace TorteDex.SensorExplorer.Views.ItemProperty.UiProperties
{
    internal class PlotProperties : RowUiProperties
    {
        public PlotProperties(Plot plot)
        {
            AddRow("General", "Name", typeof(string), "The plot's name.", () => plot.Name, v => plot.Name = (string)v);
            // The setter casts the grid's value back to Color, so the row's type has to stay
            // typeof(Color).
            AddRow("General", "Color", typeof(Color), "The colour the plot is drawn in.", () => plot.Color, v => plot.Color = (Color)v);
            // Changes made outside the grid re-read both rows. Nothing happens while no grid is
            // loaded.
            plot.PropertyChanged += (s, e) => Refresh();
        }
    }
}
