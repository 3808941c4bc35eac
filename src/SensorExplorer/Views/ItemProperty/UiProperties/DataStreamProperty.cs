/*
 * One property of a data stream's values (e.g. "X" of a vector, "Lla.X" of a location), as the
 * project tree offers it for dragging onto a graph.
 */
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.Views.ItemProperty.UiProperties
{
    internal class DataStreamProperty
    {
        public DataStreamProperty(DataStream dataStream, string propertyName)
        {
            DataStream = dataStream;
            PropertyName = propertyName;
        }

        public DataStream DataStream { get; private set; }

        public string PropertyName { get; private set; }

        public override string ToString()
        {
            return PropertyName;
        }
    }
}
