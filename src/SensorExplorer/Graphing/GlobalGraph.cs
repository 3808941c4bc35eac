/*
 * Acts as a master graph that pushes its background, border and text colors to every graph in the
 * collection it was given, by listening to its own property change events. Only these three
 * properties are copied, and other changes stay on this graph. The collection is held by
 * reference, so graphs added to it later receive subsequent color changes but not earlier ones.
 */
using System.Collections.Generic;
using TorteDex.SensorExplorer.Model.Graphing;

namespace TorteDex.SensorExplorer.Graphing
{
    class GlobalGraph : Graph
    {
        private readonly ICollection<Graph> _graphs;

        public GlobalGraph(ICollection<Graph> graphs)
        {
            _graphs = graphs;
            PropertyChanged += GlobalGraphPropertyChanged;
        }

        private void GlobalGraphPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BackgroundColor":
                    foreach (Graph graph in _graphs)
                    {
                        graph.BackgroundColor = BackgroundColor;
                    }
                    break;
                case "BorderColor":
                    foreach (Graph graph in _graphs)
                    {
                        graph.BorderColor = BorderColor;
                    }
                    break;
                case "TextColor":
                    foreach (Graph graph in _graphs)
                    {
                        graph.TextColor = TextColor;
                    }
                    break;
            }
        }
    }
}
