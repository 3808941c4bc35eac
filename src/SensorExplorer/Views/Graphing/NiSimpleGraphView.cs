/*
 * Draws a graph model through the graphing factory service (the NI graph). The x axis is time and
 * scrolls to show the last TimeWindow of data; each model y axis gets a graph y axis whose range
 * follows the data while the axis is in Auto mode, else the range set on it. Every model plot gets
 * a graph plot and a legend entry; the view keeps each plot's points of the time window and draws
 * them again when it drops the ones that left it, and whenever the model's plots or axes change
 * (the graph cannot remove plots, so it is rebuilt). Dropping a data stream or a data stream
 * property on the graph asks for it to be added; the context menu selects a plot or slides it up
 * or down. A click focuses the view, so the page holding it becomes the selected page.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Common;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;
using TG = TorteDex.Graphing;

namespace TorteDex.SensorExplorer.Views.Graphing
{
    internal class NiSimpleGraphView : UserControl, IGraphView
    {
        private static readonly TimeSpan TimeWindow = TimeSpan.FromSeconds(10);

        private readonly Graph _model;
        private readonly TG.IGraphingFactory _factory;
        private readonly Dictionary<Plot, List<KeyValuePair<DateTime, double>>> _history = new Dictionary<Plot, List<KeyValuePair<DateTime, double>>>();
        private readonly Dictionary<Plot, TG.Plot<DateTime, double>> _plots = new Dictionary<Plot, TG.Plot<DateTime, double>>();
        private readonly Dictionary<Axis, TG.Axis<double>> _yAxes = new Dictionary<Axis, TG.Axis<double>>();
        private readonly Dictionary<Axis, Range> _currentRanges = new Dictionary<Axis, Range>();
        private TG.Graph<DateTime, double> _graph;
        private TG.Axis<DateTime> _xAxis;
        private DateTime _latest = DateTime.MinValue;

        public NiSimpleGraphView(Graph modelObject)
        {
            _model = modelObject;
            _factory = SeServiceProvider.GetInstance().RetrieveService<TG.IGraphingFactory>();

            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Opening += ContextMenuOpening;

            _model.PropertyChanged += ModelPropertyChanged;
            Watch(_model.Plots);
            Watch(_model.XAxes);
            Watch(_model.YAxes);
            Rebuild();
        }

        public event EventHandler<RequestAddDataStream> RequestAddDataStream;

        public event EventHandler<SingleValueEventArgs<DataStreamProperty>> RequestAddDataStreamProperty;

        public event EventHandler<SingleValueEventArgs<Plot>> RequestSelectPlot;

        public event EventHandler<DoubleValueEventArgs<Plot, double>> RequestSlidePlot;

        public object UiControl
        {
            get { return this; }
        }

        /// <summary>
        /// The range the y axis shows now (the data's range while the axis is in Auto mode).
        /// </summary>
        public Range GetCurrentRangeForYAxis(Axis yAxis)
        {
            Range range;
            if (_currentRanges.TryGetValue(yAxis, out range))
            {
                return new Range(range.Minimum, range.Maximum);
            }
            return new Range(-1, 1);
        }

        /// <summary>
        /// Forgets every plotted point.
        /// </summary>
        public void PurgeData()
        {
            foreach (var points in _history.Values)
            {
                points.Clear();
            }
            foreach (var plot in _plots.Values)
            {
                plot.ClearData();
            }
            _latest = DateTime.MinValue;
            UpdateRanges();
        }

        /// <summary>
        /// Draws the graph as it is on screen into bounds (for printing).
        /// </summary>
        public void Draw(System.Drawing.Graphics graphics, Rectangle bounds)
        {
            int width = Math.Max(1, Width);
            int height = Math.Max(1, Height);
            using (var bitmap = new Bitmap(width, height))
            {
                DrawToBitmap(bitmap, new Rectangle(0, 0, width, height));
                graphics.DrawImage(bitmap, bounds);
            }
        }

        #region Model changes

        private void Watch(object collection)
        {
            var notifier = collection as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged += ModelCollectionChanged;
            }
        }

        private void Unwatch(object collection)
        {
            var notifier = collection as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged -= ModelCollectionChanged;
            }
        }

        private void ModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BackgroundColor":
                case "TextColor":
                case "BorderColor":
                    ApplyColors();
                    break;
                case "Name":
                    _graph.Title = _model.Name ?? string.Empty;
                    break;
            }
        }

        private void PartPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Rebuild();
        }

        private void PlotDataAppended(object sender, DoubleValueEventArgs<DateTime[], object[]> e)
        {
            var plot = (Plot)sender;
            List<KeyValuePair<DateTime, double>> points;
            TG.Plot<DateTime, double> graphPlot;
            if (!_history.TryGetValue(plot, out points) || !_plots.TryGetValue(plot, out graphPlot))
            {
                return;
            }

            for (int i = 0; i < e.Item1.Length && i < e.Item2.Length; i++)
            {
                if (!(e.Item2[i] is IConvertible))
                {
                    continue;
                }

                var point = new KeyValuePair<DateTime, double>(e.Item1[i], Convert.ToDouble(e.Item2[i]));
                points.Add(point);
                graphPlot.Append(point.Key, point.Value);
                if (point.Key > _latest)
                {
                    _latest = point.Key;
                }
            }

            // Old points are dropped in batches, once they reach half a window, to redraw seldom.
            if (points.Count > 0 && points[0].Key < _latest - TimeWindow - TimeSpan.FromTicks(TimeWindow.Ticks / 2))
            {
                int old = points.TakeWhile(p => p.Key < _latest - TimeWindow).Count();
                points.RemoveRange(0, old);
                Redraw(plot, graphPlot);
            }
            UpdateRanges();
        }

        #endregion

        #region Drawing

        private void Rebuild()
        {
            Unsubscribe();

            if (_graph != null)
            {
                Controls.Remove(_graph);
                _graph.Dispose();
            }
            _plots.Clear();
            _yAxes.Clear();

            _graph = _factory.NewGraph<DateTime, double>();
            _graph.Dock = DockStyle.Fill;
            _graph.Title = _model.Name ?? string.Empty;
            _graph.AllowDrop = true;
            _graph.DragEnter += GraphDragEnter;
            _graph.DragDrop += GraphDragDrop;
            _graph.ContextMenuStrip = ContextMenuStrip;
            _graph.MouseDown += (s, e) => Focus();

            _xAxis = _factory.NewAxis<DateTime>();
            _xAxis.DisplayMajorDivisions = true;
            var modelXAxis = _model.XAxes.Cast<Axis>().FirstOrDefault();
            if (modelXAxis != null)
            {
                _xAxis.Caption = modelXAxis.Name ?? string.Empty;
            }
            _graph.XAxes.Add(_xAxis);

            foreach (Axis axis in _model.YAxes)
            {
                YAxisFor(axis);
            }

            var legend = _factory.NewLegend();
            foreach (Plot plot in _model.Plots)
            {
                var graphPlot = _factory.NewPlot(_xAxis, YAxisFor(plot.YAxis));
                graphPlot.LineColor = plot.Color;
                _graph.Plots.Add(graphPlot);
                legend.Items.Add(_factory.NewLegendItem(plot.Name ?? string.Empty, graphPlot));
                _plots[plot] = graphPlot;
            }

            foreach (var plot in _history.Keys.Except(_plots.Keys).ToList())
            {
                _history.Remove(plot);
            }
            foreach (var entry in _plots)
            {
                if (!_history.ContainsKey(entry.Key))
                {
                    _history[entry.Key] = new List<KeyValuePair<DateTime, double>>();
                }
                Redraw(entry.Key, entry.Value);
            }

            Controls.Add(_graph);
            _graph.Legend = legend;
            ApplyColors();
            Subscribe();
            UpdateRanges();
        }

        private TG.Axis<double> YAxisFor(Axis axis)
        {
            TG.Axis<double> graphAxis;
            if (!_yAxes.TryGetValue(axis, out graphAxis))
            {
                graphAxis = _factory.NewAxis<double>();
                graphAxis.Caption = axis.Name ?? string.Empty;
                graphAxis.DisplayMajorDivisions = true;
                _graph.YAxes.Add(graphAxis);
                _yAxes[axis] = graphAxis;
            }
            return graphAxis;
        }

        private void Subscribe()
        {
            foreach (var part in _plots.Keys.Cast<object>().Concat(_yAxes.Keys))
            {
                var notifier = part as INotifyPropertyChanged;
                if (notifier != null)
                {
                    notifier.PropertyChanged += PartPropertyChanged;
                }
            }
            foreach (var plot in _plots.Keys)
            {
                plot.DataAppended += PlotDataAppended;
            }
        }

        private void Unsubscribe()
        {
            foreach (var part in _plots.Keys.Cast<object>().Concat(_yAxes.Keys))
            {
                var notifier = part as INotifyPropertyChanged;
                if (notifier != null)
                {
                    notifier.PropertyChanged -= PartPropertyChanged;
                }
            }
            foreach (var plot in _plots.Keys)
            {
                plot.DataAppended -= PlotDataAppended;
            }
        }

        private void Redraw(Plot plot, TG.Plot<DateTime, double> graphPlot)
        {
            graphPlot.ClearData();
            foreach (var point in _history[plot])
            {
                graphPlot.Append(point.Key, point.Value);
            }
        }

        private void UpdateRanges()
        {
            DateTime end = _latest == DateTime.MinValue ? DateTime.Now : _latest;
            _xAxis.Range = new TG.Range<DateTime>(end - TimeWindow, end);

            foreach (var entry in _yAxes)
            {
                Range range;
                if (entry.Key.Mode == AxisMode.Manual && entry.Key.Range != null)
                {
                    range = entry.Key.Range;
                }
                else
                {
                    var values = _history.Where(h => h.Key.YAxis == entry.Key).SelectMany(h => h.Value).Select(p => p.Value).ToList();
                    double min = values.Count == 0 ? -1 : values.Min();
                    double max = values.Count == 0 ? 1 : values.Max();
                    double margin = max > min ? (max - min) * 0.05 : Math.Max(1e-3, Math.Abs(max) * 0.05);
                    range = new Range(min - margin, max + margin);
                }

                _currentRanges[entry.Key] = range;
                entry.Value.Range = new TG.Range<double>(range.Minimum, range.Maximum);
            }
        }

        private void ApplyColors()
        {
            _graph.BackColor = _model.BackgroundColor;
            _graph.PlotAreaColor = _model.BackgroundColor;
            _graph.ForeColor = _model.TextColor;
            _graph.PlotAreaBorderColor = _model.BorderColor;
            if (_graph.Legend != null)
            {
                _graph.Legend.BackColor = _model.BackgroundColor;
                _graph.Legend.ForeColor = _model.TextColor;
                _graph.Legend.BorderColor = _model.BorderColor;
            }
        }

        #endregion

        #region User requests

        private void GraphDragEnter(object sender, DragEventArgs e)
        {
            bool accepted = e.Data.GetDataPresent(typeof(DataStream)) || e.Data.GetDataPresent(typeof(DataStreamProperty));
            e.Effect = accepted ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void GraphDragDrop(object sender, DragEventArgs e)
        {
            var dataStream = e.Data.GetData(typeof(DataStream)) as DataStream;
            if (dataStream != null && RequestAddDataStream != null)
            {
                RequestAddDataStream(this, new RequestAddDataStream(dataStream));
            }

            var property = e.Data.GetData(typeof(DataStreamProperty)) as DataStreamProperty;
            if (property != null && RequestAddDataStreamProperty != null)
            {
                RequestAddDataStreamProperty(this, new SingleValueEventArgs<DataStreamProperty>(property));
            }
        }

        private void ContextMenuOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip.Items.Clear();
            foreach (var plot in _plots.Keys)
            {
                var p = plot;
                var item = new ToolStripMenuItem(p.Name);
                item.DropDownItems.Add("Select", null, (s, a) => OnRequestSelectPlot(p));
                item.DropDownItems.Add("Slide Up", null, (s, a) => OnRequestSlidePlot(p, 0.1));
                item.DropDownItems.Add("Slide Down", null, (s, a) => OnRequestSlidePlot(p, -0.1));
                ContextMenuStrip.Items.Add(item);
            }
            e.Cancel = ContextMenuStrip.Items.Count == 0;
        }

        private void OnRequestSelectPlot(Plot plot)
        {
            if (RequestSelectPlot != null)
            {
                RequestSelectPlot(this, new SingleValueEventArgs<Plot>(plot));
            }
        }

        /// <summary>
        /// Asks to move the plot by a share of its axis' span (positive moves it up).
        /// </summary>
        private void OnRequestSlidePlot(Plot plot, double shareOfSpan)
        {
            if (RequestSlidePlot == null)
            {
                return;
            }

            var range = GetCurrentRangeForYAxis(plot.YAxis);
            RequestSlidePlot(this, new DoubleValueEventArgs<Plot, double>(plot, (range.Maximum - range.Minimum) * shareOfSpan));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unsubscribe();
                _model.PropertyChanged -= ModelPropertyChanged;
                Unwatch(_model.Plots);
                Unwatch(_model.XAxes);
                Unwatch(_model.YAxes);
            }
            base.Dispose(disposing);
        }
    }
}
