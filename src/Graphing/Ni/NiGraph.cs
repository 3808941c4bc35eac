/*
 * Hosts a native ScatterGraph docked to fill this control and mirrors the generic graph's state
 * onto it. Plots and axes added to Plots, XAxes and YAxes are turned into native objects through
 * NiPlot.GetNativePlot and NiAxis.GetNative...Axis, keyed by this graph's ScatterGraph, and then
 * added to the native collections. Color changes pass from this control to the native one, while
 * drag, drop and mouse-click events pass back. The legend is laid over the plot area's top-left
 * corner whenever the plot area moves or the control lays out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using Border = NationalInstruments.UI.Border;

namespace TorteDex.Graphing.Ni
{
    internal class NiGraph<T, U> : Graph<T, U>
    {
        private readonly ScatterGraph _scatterGraph;
        private bool _isDisposed;
        /// <summary>
        /// The CollectionChanged handlers for these act only on Add actions.
        /// </summary>
        private readonly ObservableCollection<Axis<T>> _xAxes = new ObservableCollection<Axis<T>>();
        private readonly ObservableCollection<Axis<U>> _yAxes = new ObservableCollection<Axis<U>>();

        public NiGraph()
        {
            // Setup events for this control
            Plots.CollectionChanged += Plots_CollectionChanged;

            // Add custom ScatterGraph to the control 
            _scatterGraph = new ScatterGraph();
            // Initial native appearance; the On...ColorChanged overrides replace these values when
            // the matching property of this control changes.
            _scatterGraph.Dock = DockStyle.Fill;
            _scatterGraph.Border = Border.None;
            _scatterGraph.ForeColor = System.Drawing.Color.Black;
            _scatterGraph.BackColor = System.Drawing.Color.Red;
            _scatterGraph.PlotAreaColor = System.Drawing.Color.White;
            _scatterGraph.PlotAreaBorder = Border.SolidBlack;
            // Native events are re-raised as this control's own events, so subscribers to the
            // generic graph receive them.
            _scatterGraph.DragEnter += ScatterGraphDragEnter;
            _scatterGraph.DragDrop += ScatterGraphDragDrop;
            _scatterGraph.PlotAreaBoundsChanged += ScatterGraph_PlotAreaBoundsChanged;
            _scatterGraph.MouseClick += ScatterGraph_MouseClick;
            
            // Hook up collection events
            _yAxes.CollectionChanged += YAxes_CollectionChanged;
            _xAxes.CollectionChanged += XAxes_CollectionChanged;

            Controls.Add(_scatterGraph);
        }

        /// <summary>
        /// The ScatterGraph covers this whole control, so the setter updates both controls for
        /// drops to be accepted. The getter reads the native one.
        /// </summary>
        public override bool AllowDrop
        {
            get { return _scatterGraph.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                _scatterGraph.AllowDrop = value;
            }
        }

        private void ScatterGraphDragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
        }

        private void ScatterGraphDragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        /// <summary>
        /// The casts throw unless both axes are NiAxis instances. These axes go straight onto the
        /// native graph, not into XAxes or YAxes, so those collections do not list them.
        /// </summary>
        public NiGraph(Axis<T> xAxis, Axis<U> yAxis) : this()
        {
            var niXAxis = (NiAxis<T>)xAxis;
            var niYAxis = (NiAxis<U>)yAxis;

            var nxAxis = niXAxis.GetNativeXAxis(_scatterGraph);
            var nyAxis = niYAxis.GetNativeYAxis(_scatterGraph);

            _scatterGraph.XAxes.Add(nxAxis);
            _scatterGraph.YAxes.Add(nyAxis);
        }

        void ScatterGraph_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }

        void ScatterGraph_PlotAreaBoundsChanged(object sender, EventArgs e)
        {
            // The legend's position follows the plot area, so it is placed again whenever the plot
            // area bounds change.
            PlaceLegend();
        }

        protected override void OnPlotAreaBorderColorChanged(EventArgs e)
        {
            base.OnPlotAreaBorderColorChanged(e);

            // A new FlatBorder replaces the initial solid black border each time the color
            // changes.
            _scatterGraph.PlotAreaBorder = new FlatBorder {LineColor = PlotAreaBorderColor};
        }

        private void Plots_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A cleared collection names no old items, so the native plots are cleared with it.
            if (e.Action == NotifyCollectionChangedAction.Reset)
                _scatterGraph.Plots.Clear();
            // Each item must be an NiPlot, or the foreach cast throws. Its native counterpart for
            // this graph is looked up and removed.
            if (e.OldItems != null)
                foreach (NiPlot<T, U> plot in e.OldItems)
                    _scatterGraph.Plots.Remove(plot.GetNativePlot(_scatterGraph));
            if (e.NewItems == null)
                return;

            // GetNativePlot creates the native plot on first use, bound to the native axes that
            // the plot's own x and y axes hold for this graph.
            foreach (NiPlot<T, U> plot in e.NewItems)
            {
                _scatterGraph.Plots.Add(plot.GetNativePlot(_scatterGraph));
            }
        }

        private void YAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are mirrored; removals, replacements and resets leave the native
            // YAxes unchanged.
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;

            foreach (NiAxis<U> axis in e.NewItems)
            {
                var nAxis = axis.GetNativeYAxis(_scatterGraph);
                _scatterGraph.YAxes.Add(nAxis);
            }
        }

        private void XAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;

            foreach (NiAxis<T> axis in e.NewItems)
            {
                var nAxis = axis.GetNativeXAxis(_scatterGraph);
                _scatterGraph.XAxes.Add(nAxis);
            }
        }

        #region Overridden Properties
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _scatterGraph.BackColor = BackColor;
        }
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            _scatterGraph.ForeColor = ForeColor;
        }

        protected override void OnPlotAreaColorChanged(EventArgs e)
        {
            base.OnPlotAreaColorChanged(e);
            _scatterGraph.PlotAreaColor = PlotAreaColor;
        }

        protected override void OnLegendChanged(EventArgs e)
        {
            base.OnLegendChanged(e);

            // Requires an NiLegend. It is loaded with this ScatterGraph, added above the graph
            // control, and then positioned.
            var nlegend = (NiLegend)Legend;
            nlegend.LoadNativeLegend(_scatterGraph);
            
            Controls.Add(Legend);
            Legend.BringToFront();
            PlaceLegend();
        }

        /// <summary>
        /// Worked case: a plot area at (40, 10) puts the legend at (43, 13). Size comes from
        /// PreferredSize, which NiLegend takes from its native legend once loaded.
        /// </summary>
        private void PlaceLegend()
        {
            // Bail out if legend has not been placed yet
            if (Legend == null)
                return;

            // Set the location and size of the legend
            // Match the graph by moving legend into the plot area
            var p = _scatterGraph.PlotAreaBounds.Location;
            p.X += 3;
            p.Y += 3;
            Legend.Location = p;
            Legend.Size = Legend.PreferredSize;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            PlaceLegend();
        }
        #endregion

        #region Dispose Logic

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls dispose the ScatterGraph once. The finally block runs
            // base cleanup even if disposing the ScatterGraph throws.
            if (!_isDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        _scatterGraph.Dispose();
                    }

                    _isDisposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        public override ICollection<Axis<T>> XAxes
        {
            get { return _xAxes; }
        }

        public override ICollection<Axis<U>> YAxes
        {
            get { return _yAxes; }
        }
        #endregion
    }
}
