/*
 * Holds one link from a source data stream to a destination plot, together with an
 * object-to-object transformation function. All three values are fixed by the constructor and
 * exposed read-only, and none of them is checked for null.
 */
using System;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Graphing;

namespace TorteDex.SensorExplorer.Graphing
{
    class DataStreamToPlotTransformer
    {
        public DataStream DataStreamSource { get; private set; }
        public Plot PlotDestination { get; private set; }
        public Func<object, object> TransformationFunction { get; private set; }

        public DataStreamToPlotTransformer(DataStream dataStreamSource, Plot plotDestination, Func<object, object> transformationFunction)
        {
            DataStreamSource = dataStreamSource;
            PlotDestination = plotDestination;
            TransformationFunction = transformationFunction;
        }
    }
}
