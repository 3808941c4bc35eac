/*
 * Feeds data into native scatter plots, one for each ScatterGraph the plot is shown on.
 * GetNativePlot builds each native plot on first request, bound to the native axes that this
 * plot's NiAxis instances hold for the same graph, so axis changes reach it through those axes.
 * Data and line-color calls go to every native plot built so far. Data appended before a graph
 * asks for its native plot is not replayed into that plot.
 */
using System;
using System.Collections.Generic;
using NationalInstruments;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace TorteDex.Graphing.Ni
{
    /// <summary>A plot of any x and y type that gives the native plot for a graph.</summary>
    internal interface INiPlot
    {
        /// <summary>
        /// Lets NiLegend reach the native plot without knowing T and U.
        /// </summary>
        ScatterPlot GetNativePlot(ScatterGraph graph);
    }

    internal class NiPlot<T, U> : Plot<T, U>, INiPlot
    {
        private readonly Dictionary<ScatterGraph, ScatterPlot> _nativePlots = new Dictionary<ScatterGraph,ScatterPlot>();

        public NiAxis<T> NiXAxis
        {
            get { return (NiAxis<T>)XAxis; }
        }

        public NiAxis<U> NiYAxis
        {
            get { return (NiAxis<U>)YAxis; }
        }
        
        /// <summary>
        /// The default axes are new NiAxis instances, so T and U must be double or DateTime, or
        /// construction throws.
        /// </summary>
        public NiPlot() : base(new NiAxis<T>(), new NiAxis<U>())
        {
        }

        public NiPlot(Axis<T> xAxis, Axis<U> yAxis) : base(xAxis, yAxis)
        { 
        }

        bool _requireClear_HACK = false;

        public override void ClearData()
        {
            if (!_requireClear_HACK)
            {
                _requireClear_HACK = true;
            }
            else
            {
                _requireClear_HACK = false;
            }

            foreach (var nativePlot in _nativePlots.Values)
            {
                nativePlot.ClearData();
            }
        }

        public override void Append(T xValue, U yValue)
        {
            // Each value is converted once, and the same pair is then appended to every native
            // plot.
            var x = DataConverter.Convert<double>(xValue);
            var y = DataConverter.Convert<double>(yValue);

            foreach(var nativePlot in _nativePlots.Values)
            {
                nativePlot.PlotXYAppend(x, y);
            }
        }

        public override void Append(T[] xValues, U[] yValues)
        {
            var x = new List<double>();
            var y = new List<double>();

            // Pairs are taken by index over the length of xValues, so yValues must be at least as
            // long.
            for (var i = 0; i < xValues.Length; i++)
            {
                x.Add(DataConverter.Convert<double>(xValues[i]));
                y.Add(DataConverter.Convert<double>(yValues[i]));
            }

            foreach (var nativePlot in _nativePlots.Values)
            {
                nativePlot.PlotXYAppend(x.ToArray(), y.ToArray());
            }

            if (_requireClear_HACK)
                ClearData();
        }

        public ScatterPlot GetNativePlot(ScatterGraph graph)
        {
            if (_nativePlots.ContainsKey(graph))
                return _nativePlots[graph];

            // Requires both axes to be NiAxis instances. Asking them for their native forms also
            // creates those axes if this graph has none yet.
            var result = new ScatterPlot(NiXAxis.GetNativeXAxis(graph), NiYAxis.GetNativeYAxis(graph));
            result.LineColor = LineColor;

            _nativePlots[graph] = result;

            return result;
        }

        protected override void OnLineColorChanged(EventArgs e)
        {
            base.OnLineColorChanged(e);

            foreach(var nativePlot in _nativePlots.Values)
            {
                nativePlot.LineColor = LineColor;
            }
        }

    }
}
