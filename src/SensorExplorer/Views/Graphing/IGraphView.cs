/*
 * A view that draws one graph model. It asks its owner to add a dropped data stream (or one
 * property of a data stream) to the graph, to select a plot, or to slide a plot's y range.
 */
using System;
using TorteDex.Common;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;

namespace TorteDex.SensorExplorer.Views.Graphing
{
    internal interface IGraphView : IDisposable
    {
        event EventHandler<RequestAddDataStream> RequestAddDataStream;
        event EventHandler<SingleValueEventArgs<DataStreamProperty>> RequestAddDataStreamProperty;
        event EventHandler<SingleValueEventArgs<Plot>> RequestSelectPlot;
        event EventHandler<DoubleValueEventArgs<Plot, double>> RequestSlidePlot;

        /// <summary>
        /// The control to show; the graph model keeps it as its UiView.
        /// </summary>
        object UiControl { get; }
    }
}
