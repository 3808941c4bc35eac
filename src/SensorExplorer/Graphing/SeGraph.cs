/*
 * Builds a live sensor graph and feeds it from data streams. AddDataStream, or a request from the
 * view, splits a DataStream into one or more plots. Each plot gets a DataStreamToPlotTransformer
 * that turns a raw stream value into a number, and each registration resubscribes two listeners on
 * the data system. The listeners may run on any thread and only enqueue value arrays under a lock;
 * ProcessQueuedGraphData, called periodically on the UI thread, drains the queue, runs the
 * transformers and appends points to plots. The plot collection of the Graph model throws on any
 * change made outside AddPlot or ClearPlots, and setting PlottingEngine rebuilds the view and
 * rewires its request events.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Reflection;
using TorteDex.Common;
using TorteDex.ComponentModel;
using TorteDex.Maths;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Views.Graphing;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;
using Plot = TorteDex.SensorExplorer.Model.Graphing.Plot;

namespace TorteDex.SensorExplorer.Graphing
{
    /// <summary>
    /// Owns ModelObject; Dispose detaches both listeners from the data system and disposes the
    /// current view.
    /// </summary>
    internal class SeGraph : IDisposable
    {
        #region Types
        /// <summary>
        /// One queued listener callback: the value array as delivered, stamped with the source
        /// timestamp or with the arrival time.
        /// </summary>
        private class DataToProcessHolder
        {
            public DateTime TimeStamp { get; set; }
            public object[] Data { get; set; }

            public DataToProcessHolder(DateTime timestamp, object[] data)
            {
                TimeStamp = timestamp;
                Data = data;
            }
        }

        protected delegate void DataStreamToPlotMapper(DataStream dataStream, object newDataStreamValue, Plot destinationPlot);
        #endregion

        #region Static Definitions
        static SeGraph()
        {
            var now = DateTimePrecise.Now;
            // Truncated to the start of the current hour, e.g. a start at 14:37:12 gives 14:00:00
            // of the same day.
            EpochTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
        }
        private static DateTime EpochTime;
        #endregion

        #region Private Variables
        private PlottingEngine _plottingEngine;
        protected readonly IDataSystem DataSystem;
        private readonly IElementRepository _elementRepo;

        private bool _allowModifyingTheGraph;
        /// <summary>
        /// Thirteen palette entries, handed out by DetermineNewPlotsColor in this order.
        /// </summary>
        private readonly Color[] _newPlotDefaultColors = { Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Coral,
                                                             Color.LightBlue, Color.LightGreen, Color.Teal, Color.Firebrick,
                                                             Color.Aqua, Color.Lime, Color.Magenta, Color.Purple};
        /// <summary>
        /// A byte is enough because the index wraps at the palette length, 13; it is only used once
        /// every palette color is already on a plot.
        /// </summary>
        private byte _plotColorOverrunIndex;
        /// <summary>
        /// Shared between listener threads and the UI thread; every access locks on the queue
        /// itself.
        /// </summary>
        private readonly Queue<DataToProcessHolder> _dataToProcess = new Queue<DataToProcessHolder>();
        /// <summary>
        /// The order of this list fixes which distinct source stream each position of an incoming
        /// value array is matched to.
        /// </summary>
        private readonly List<DataStreamToPlotTransformer> _dataStreamToPlotTransformers = new List<DataStreamToPlotTransformer>();
        #endregion

        #region Public Properties
        public PlottingEngine PlottingEngine
        {
            get { return _plottingEngine; }
            set
            {
                // Setting the same engine is a no-op; any change rebuilds the view, which throws
                // NotSupportedException for every engine except NiGraphs.
                if (_plottingEngine == value)
                    return;
                _plottingEngine = value;
                UpdateGraphView();
            }
        }

        public Graph ModelObject { get; private set; }
        public IObservableCollection<DataStream> DisplayedDataStreams { get; private set; }
        #endregion

        public SeGraph(IDataSystem dataSystem, IElementRepository elementRepository, PlottingEngine plottingEngine)
        {
            DataSystem = dataSystem;
            _elementRepo = elementRepository;
            // Assigned to the field, not the property, so the view is built only once, by the
            // explicit UpdateGraphView below, which reads PlottingEngine to pick the view type.
            _plottingEngine = plottingEngine;
            InitializeGraph(null);
            UpdateGraphView();
            // The pair ends with modification disabled, the same state the field already has by
            // default.
            EnableGraphModification();
            DisableGraphModification();
        }

        /// <summary>
        /// Factory method to create plots to show the data from a DataStream
        /// </summary>
        public void AddDataStream(DataStream dataStream)
        {
            // Exact type match only; a stream of any type not listed here adds no plot.
            var justDataType = dataStream.Type;
            if (justDataType == typeof(double))
            {
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name, (x => (double)x));
            }
            else if (justDataType == typeof(float))
            {
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(float), dataStream.Name, (x => (float)x));
            }
            else if (justDataType == typeof(Vector3) && 
                (dataStream.Name == "AngularRate" || dataStream.Name == "UncompensatedAngularRate"))
            {
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".X", (x => MConv.RadsToDegs(((Vector3)x).X)));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Y", (x => MConv.RadsToDegs(((Vector3)x).Y)));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Z", (x => MConv.RadsToDegs(((Vector3)x).Z)));
            }
            else if (justDataType == typeof(Vector3))
            {
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".X", (x => ((Vector3)x).X));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Y", (x => ((Vector3)x).Y));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Z", (x => ((Vector3)x).Z));
            }
            else if (justDataType == typeof(Location))
            {
                // The Lla vector is read as latitude, longitude and altitude in X, Y and Z.
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Latitude", (x => ((Location)x).Lla.X));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Longitude", (x => ((Location)x).Lla.Y));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Altitude", (x => ((Location)x).Lla.Z));
            }
            else if (justDataType == typeof (TorteDex.Maths.Kinematics.Attitude))
            {
                // Each of the three plots reads one angle, in degrees, from the yaw-pitch-roll
                // form of the attitude.
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Yaw", (x => 
                    ((TorteDex.Maths.Kinematics.Attitude)x).AsYpr.YawInDegs));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Pitch", (x => 
                    ((TorteDex.Maths.Kinematics.Attitude)x).AsYpr.PitchInDegs));
                CreateNewPlotWithDataStreamTransformer(dataStream, typeof(double), dataStream.Name + ".Roll", (x => 
                    ((TorteDex.Maths.Kinematics.Attitude)x).AsYpr.RollInDegs));
            }
        }

        protected void RegisterDataStreamToPlotTransformer(DataStreamToPlotTransformer dataStreamToPlotTransformer)
        {
            // Each registration rebuilds the subscription, which also discards any data still
            // queued.
            _dataStreamToPlotTransformers.Add(dataStreamToPlotTransformer);
            UpdateDataStreamListener();
        }

        protected void AddPlot(Plot plot)
        {
            // The CollectionChanged handler only allows the Add while this flag is set.
            EnableGraphModification();
            ModelObject.Plots.Add(plot);
            // Makes the plot's properties editable through the element repository under the plot
            // type id.
            _elementRepo.RegisterElement(Model.Common.PlotTypeId, plot, new PlotProperties(plot));
            DisableGraphModification();
        }

        protected void ClearPlots()
        {
            EnableGraphModification();
            // Each plot is unregistered while the collection still holds it; Clear then empties it
            // while the flag is still set.
            foreach (var plot in ModelObject.Plots)
                _elementRepo.UnregisterElement(plot);
            ModelObject.Plots.Clear();
            DisableGraphModification();
        }

        private void EnableGraphModification()
        {
            _allowModifyingTheGraph = true;
        }

        private void DisableGraphModification()
        {
            _allowModifyingTheGraph = false;
        }

        private void InitializeGraph(Graph templateGraph)
        {
            // A new Graph is always created, so the CollectionChanged guard is attached to the new
            // plot collection.
            ModelObject = new Graph();
            if (templateGraph == null)
            {
                ModelObject.BackgroundColor = Color.Black;
                ModelObject.TextColor = Color.White;
                ModelObject.BorderColor = Color.White;
            }
            else
            {
                ModelObject.BackgroundColor = templateGraph.BackgroundColor;
                ModelObject.TextColor = templateGraph.TextColor;
                ModelObject.BorderColor = templateGraph.BorderColor;
            }
            ((INotifyCollectionChanged) ModelObject.Plots).CollectionChanged += PlotsCollectionChanged;
        }

        private void UpdateGraphView()
        {
            #region Cleanup the old view
            if (ModelObject.UiView != null)
            {
                // Detaching the handlers keeps a replaced view from still raising requests into
                // this graph.
                var graphView = ModelObject.UiView as IGraphView;
                graphView.RequestAddDataStream -= GraphViewRequestAddDataStream;
                graphView.RequestAddDataStreamProperty -= GraphViewRequestAddDataStreamProperty;
                graphView.RequestSelectPlot -= GraphViewRequestSelectPlot;
                graphView.RequestSlidePlot -= GraphViewRequestSlidePlot;
                //Don't dispose of the GraphView here.  We don't know why it is not visible, it could
                //be just because its TabPage was changed.
            }
            #endregion

            #region Update View given new settings
            IGraphView view;
            // NiGraphs is the only engine that gets a view here.
            if (PlottingEngine == PlottingEngine.NiGraphs)
            {
                view = new NiSimpleGraphView(ModelObject);
            }
            else
                throw new NotSupportedException();

            view.RequestAddDataStream += GraphViewRequestAddDataStream;
            view.RequestAddDataStreamProperty += GraphViewRequestAddDataStreamProperty;
            view.RequestSelectPlot += GraphViewRequestSelectPlot;
            view.RequestSlidePlot += GraphViewRequestSlidePlot;

            // The model holds the view's control; Dispose and the slide handler cast UiView back
            // to reach the view.
            ModelObject.UiView = view.UiControl;
            #endregion
        }

        private void GraphViewRequestAddDataStreamProperty(object sender, SingleValueEventArgs<DataStreamProperty> e)
        {
            var ds = e.Item.DataStream;
            //only support vector and location data stream properties at this time
            if (!(ds.Type.IsIn(typeof(Vector3), typeof(Location))))
                return;

            #region create destination plot
            // The first double Y axis is reused, so every double plot shares one axis unless a
            // slide later splits it off.
            var matchTypeAxes = ModelObject.YAxes.Where(x => x.DataType == typeof(double));
            Axis yAxis;
            if (matchTypeAxes.Any())
                yAxis = matchTypeAxes.First();
            else
            {
                yAxis = new Axis(typeof (double));
                ModelObject.YAxes.Add(yAxis);
            }

            // Only one shared "time" X axis is created; the Single call below throws if the graph
            // ever holds more than one.
            if (ModelObject.XAxes.Count == 0)
            {
                var xAxis = new Axis(typeof(double));
                xAxis.Name = "time";
                ModelObject.XAxes.Add(xAxis);
            }

            var newPlot = new Plot();
            // For a stream named S and property X the plot is named "S.X".
            newPlot.Name = e.Item.DataStream.Name + "." + e.Item.PropertyName;
            newPlot.XAxis = ModelObject.XAxes.Single();
            newPlot.YAxis = yAxis;
            newPlot.Color = DetermineNewPlotsColor();
            AddPlot(newPlot);
            #endregion

            #region create transformer from datastream to plot
            Func<object, object> newPlotTransformer = null;
            if (ds.Type == typeof (Vector3))
            {
                // The property is looked up by reflection on every sample; PropertyName must name
                // a public property of Vector3.
                newPlotTransformer = dsVal =>
                {
                    PropertyInfo prop = typeof (Vector3).GetProperty(e.Item.PropertyName);
                    return prop.GetValue(dsVal, null);
                };
            }
            else if (ds.Type == typeof (Location))
            {
                // The property name must have exactly two dot-separated parts with "Lla" first,
                // e.g. "Lla.Y" splits to ["Lla", "Y"] and reads Lla.Y; any other form throws
                // NotImplementedException.
                string[] splitData = e.Item.PropertyName.Split('.');
                if (splitData.Length != 2)
                    throw new NotImplementedException();

                if (splitData[0] == "Lla")
                {
                    newPlotTransformer = dsVal =>
                    {
                        Vector3 lla = (dsVal as Location).Lla;
                        PropertyInfo prop = typeof(Vector3).GetProperty(splitData[1]);
                        return prop.GetValue(lla, null);
                    };
                }
                else
                    throw new NotImplementedException();
            }

            // Registering resubscribes the listeners so this plot starts receiving values.
            var newTransformation = new DataStreamToPlotTransformer(e.Item.DataStream, newPlot, newPlotTransformer);
            RegisterDataStreamToPlotTransformer(newTransformation);
            #endregion
        }

        protected Color DetermineNewPlotsColor()
        {
            // A lazy query, evaluated again for each palette color checked.
            var existingPlotColors = ModelObject.Plots.Select(x => x.Color);
            // The first palette color not used by any current plot wins.
            foreach (var color in _newPlotDefaultColors)
                if (!existingPlotColors.Contains(color))
                    return color;

            // With all 13 colors in use, colors repeat round-robin: Red, then Green, and back to
            // Red after Purple.
            Color result = _newPlotDefaultColors[_plotColorOverrunIndex];
            _plotColorOverrunIndex++;
            if (_plotColorOverrunIndex == _newPlotDefaultColors.Length)
                _plotColorOverrunIndex = 0;
            return result;
        }

        protected void ResetPlotColorDetermination()
        {
            // Only the round-robin position is reset; free palette colors are still preferred
            // first.
            _plotColorOverrunIndex = 0;
        }

        private void PlotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Guards ModelObject.Plots: a change made while the flag is clear, i.e. outside
            // AddPlot or ClearPlots, throws here.
            if (!_allowModifyingTheGraph)
                throw new NotSupportedException("SeGraph is managing the Graph and it must be modified through SeGraph.");
        }

        private void GraphViewRequestSlidePlot(object sender, DoubleValueEventArgs<Plot,double> e)
        {
            if (PlottingEngine != PlottingEngine.NiGraphs)
                throw new NotImplementedException();
            
            var graphView = ModelObject.UiView as NiSimpleGraphView;
            var plot = e.Item1;
            Range currentAxisRange;
            // In Auto mode the view supplies the range currently shown; in Manual mode the axis's
            // own range is used.
            if (plot.YAxis.Mode == AxisMode.Auto)
                currentAxisRange = graphView.GetCurrentRangeForYAxis(plot.YAxis);
            else
                currentAxisRange = plot.YAxis.Range;

            //Make sure the YAxis range is only applied to one plot.
            var otherPlotsOnAxis = ModelObject.Plots.Where(x => x.YAxis == plot.YAxis);
            // The count includes the plot being slid, so above one means the axis is shared; the
            // plot gets its own axis copied from the shown range so the other plots stay put.
            if (otherPlotsOnAxis.Count() > 1)
            {
                var newAxis = new Axis(typeof (double));
                newAxis.Range = new Range(currentAxisRange.Minimum, currentAxisRange.Maximum);
                newAxis.Name = plot.YAxis.Name;
                ModelObject.YAxes.Add(newAxis);
                plot.YAxis = newAxis;
            }

            plot.YAxis.Mode = AxisMode.Manual;
            // The range shifts by the slide amount, e.g. [-10, 10] slid by 2 becomes [-12, 8]; the
            // axis is fixed to Manual so autoscaling does not undo it.
            plot.YAxis.Range = new Range(currentAxisRange.Minimum - e.Item2, currentAxisRange.Maximum - e.Item2);
        }

        private void GraphViewRequestSelectPlot(object sender, SingleValueEventArgs<Plot> e)
        {
        }

        protected void UpdateDataStreamListener()
        {
            // Both listeners are removed before being added again, and queued arrays are dropped
            // because their positions were matched to the old stream list.
            DataSystem.RemoveDataStreamListener(DataStreamListener, null);
            DataSystem.RemoveDataStreamListener(DataStreamListenerTimestamped, null);
            lock (_dataToProcess) 
                _dataToProcess.Clear();
            // Distinct non-null sources in the order their transformers were registered.
            List<DataStream> dataStreamsRequested = _dataStreamToPlotTransformers.Where(x => x.DataStreamSource != null)
                                                        .Select(x => x.DataStreamSource).Distinct().ToList();

            // Both listener forms are registered for the same streams; the timestamped one keeps
            // the source's time, the other stamps the arrival time.
            DataSystem.AddDataStreamListener(DataStreamListener, null, dataStreamsRequested.Distinct());
            DataSystem.AddDataStreamListener(DataStreamListenerTimestamped, null, dataStreamsRequested.Distinct());
        }

        private void CreateNewPlotWithDataStreamTransformer(DataStream dataStreamSource, Type dataType, string plotName,
            Func<object, object> transformer)
        {
            #region create destination plot
            var matchTypeAxes = ModelObject.YAxes.Where(x => x.DataType == dataType);
            Axis yAxis;
            if (matchTypeAxes.Any())
                yAxis = matchTypeAxes.First();
            else
            {
                yAxis = new Axis(dataType);
                if (plotName.StartsWith("Temperature"))
                    yAxis.Name = "°C";
                else if (plotName.StartsWith("Attitude"))
                    yAxis.Name = "degrees";
                else if (plotName.StartsWith("Magnetic"))
                    yAxis.Name = "Gauss";
                else if (plotName.StartsWith("AngularRate"))
                    yAxis.Name = "degs / sec";
                else if (plotName.StartsWith("Acceleration") || plotName.StartsWith("LinearAccelerationNed"))
                    yAxis.Name = "m / s^2";
                else if (plotName.StartsWith("UncompensatedAngularRate"))
                    yAxis.Name = "degs / sec";
                else if (plotName.StartsWith("Pressure"))
                    yAxis.Name = "kPa";
                else if (plotName.StartsWith("EstimatedPositionLla") || plotName.StartsWith("Position."))
                    yAxis.Name = "deg, deg, m";
                else if (plotName.StartsWith("PositionAccuracy") || plotName.StartsWith("EstimatedPositionUncertainty") ||
                         plotName.StartsWith("AttitudeAccuracy") ||
                         plotName.StartsWith("LocationAccuracy"))
                    yAxis.Name = "m, deg, m / s";
                else if (plotName.StartsWith("EstimatedAttitudeUncertainty"))
                    yAxis.Name = "deg";
                else if (plotName.Contains("Velocity"))
                    yAxis.Name = "m / s";
                else
                    throw new NotImplementedException();

                ModelObject.YAxes.Add(yAxis);
            }

            if (ModelObject.XAxes.Count == 0)
            {
                var xAxis = new Axis(typeof (double));
                xAxis.Name = "time";
                ModelObject.XAxes.Add(xAxis);
            }

            var newPlot = new Plot();
            newPlot.Name = plotName;
            newPlot.XAxis = ModelObject.XAxes.Single();
            newPlot.YAxis = yAxis;
            newPlot.Color = DetermineNewPlotsColor();
            AddPlot(newPlot);
            #endregion

            var newTransformation = new DataStreamToPlotTransformer(dataStreamSource, newPlot, transformer);
            RegisterDataStreamToPlotTransformer(newTransformation);
        }

        private void GraphViewRequestAddDataStream(object sender, RequestAddDataStream e)
        {
            AddDataStream(e.DataStream);
        }

        /// <remarks>This may be called from any thread</remarks>
        protected void DataStreamListenerTimestamped(object id, object[] values, DateTime timestamp)
        {
            // Only enqueues under the lock; all plotting work waits for ProcessQueuedGraphData on
            // the UI thread.
            lock (_dataToProcess)
                _dataToProcess.Enqueue(new DataToProcessHolder(timestamp, values));
        }

        /// <remarks>This may be called from any thread</remarks>
        protected void DataStreamListener(object id, object[] values)
        {
            lock (_dataToProcess)
                _dataToProcess.Enqueue(new DataToProcessHolder(DateTimePrecise.Now, values));
        }

        /// <remarks>Must be called from the UI thread</remarks>
        public void PurgeData()
        {
            // Pending samples are dropped first so they are not appended after the purge.
            lock (_dataToProcess)
                _dataToProcess.Clear();
            // ZedGraph keeps nothing to purge here; NiGraphs clears the points held by its view.
            if (PlottingEngine == PlottingEngine.WinFormsZedGraph)
                return;
            if (PlottingEngine == PlottingEngine.NiGraphs)
            {
                var graphView = ModelObject.UiView as NiSimpleGraphView;
                graphView.PurgeData();
            }
        }

        /// <remarks>This must be called periodically from the UI thread</remarks>
        public void ProcessQueuedGraphData()
        {
            DataToProcessHolder[] dataToProcess;
            lock (_dataToProcess)
            {
                // Returns early on an empty queue, so no buffers are built.
                if (_dataToProcess.Count == 0)
                    return;
                // The queue is copied and cleared under the lock, so the transformers run without
                // blocking listener threads.
                dataToProcess = _dataToProcess.ToArray();
                _dataToProcess.Clear();
            }

            Dictionary<Plot, List<DateTime>> times = new Dictionary<Plot, List<DateTime>>();
            Dictionary<Plot, List<object>> values = new Dictionary<Plot, List<object>>();

            #region Prepare the per-plot buffers

            var datastreamsSubscribedByTransformers = _dataStreamToPlotTransformers.Select(x => x.DataStreamSource).Distinct().ToList();
            // One time list and one value list per destination plot, so a batch goes to each plot
            // in a single AppendData call.
            var plotsSubscribedByTransformers = _dataStreamToPlotTransformers.Select(x => x.PlotDestination).Distinct().ToList();

            foreach (var plot in plotsSubscribedByTransformers)
            {
                times.Add(plot, new List<DateTime>());
                values.Add(plot, new List<object>());
            }
            #endregion

            foreach (var dataToProcessHolder in dataToProcess)
            {
                for (int index = 0; index < dataToProcessHolder.Data.Length; index++)
                {
                    var newDataStreamValue = dataToProcessHolder.Data[index];
                    // Position i of each array is read as the i-th distinct source of the
                    // transformer list, the same order passed to AddDataStreamListener.
                    var associatedDataStream = datastreamsSubscribedByTransformers[index];
                    // A null entry means that stream has no value in this callback and adds no
                    // point.
                    if (newDataStreamValue == null)
                        continue;

                    // One stream can feed several plots, e.g. a Vector3 stream added through
                    // AddDataStream gives one sample three points, X, Y and Z, all with the same
                    // timestamp.
                    var transformersSubscribedToDataStream = _dataStreamToPlotTransformers.Where(x => x.DataStreamSource == associatedDataStream);
                    foreach (var transformer in transformersSubscribedToDataStream)
                    {
                        var transformedValue = transformer.TransformationFunction(newDataStreamValue);
                        times[transformer.PlotDestination].Add(dataToProcessHolder.TimeStamp);
                        values[transformer.PlotDestination].Add(transformedValue);
                    }
                }
            }

            // AppendData is called for every plot with a transformer, even one that got no points
            // in this batch.
            foreach (var kvp in times)
            {
                kvp.Key.AppendData(kvp.Value.ToArray(), values[kvp.Key].ToArray());
            }
        }

        #region Disposable
        ~SeGraph()
        {
            // The finalizer path does nothing; the listeners and the view are only released by an
            // explicit Dispose.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching stops the data system from calling into this graph after disposal.
                DataSystem.RemoveDataStreamListener(DataStreamListener, null);
                DataSystem.RemoveDataStreamListener(DataStreamListenerTimestamped, null);
                if (ModelObject.UiView != null)
                {
                    var view = ModelObject.UiView as IGraphView;
                    view.Dispose();
                }
            }
        }
        #endregion
    }
}
