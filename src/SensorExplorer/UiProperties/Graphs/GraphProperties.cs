/*
 * The item properties of a graph: its name and colours. The global graph options (isGlobal) have
 * no name of their own; their colours go to every graph.
 */
using System.Drawing;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;

namespace TorteDex.SensorExplorer.UiProperties.Graphs
{
    internal class GraphProperties : RowUiProperties
    {
        public GraphProperties(Graph graph, bool isGlobal)
        {
            if (!isGlobal)
            {
                AddRow("General", "Name", typeof(string), "The graph's name.", () => graph.Name, v => graph.Name = (string)v);
            }
            AddRow("Colors", "Background", typeof(Color), "The colour behind the plots.", () => graph.BackgroundColor, v => graph.BackgroundColor = (Color)v);
            AddRow("Colors", "Text", typeof(Color), "The colour of the axes' text.", () => graph.TextColor, v => graph.TextColor = (Color)v);
            AddRow("Colors", "Border", typeof(Color), "The colour of the plot area's border.", () => graph.BorderColor, v => graph.BorderColor = (Color)v);
            graph.PropertyChanged += (s, e) => Refresh();
        }
    }
}
