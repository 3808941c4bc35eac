/*
 * Plots one chosen kind of motion data (attitude, position, acceleration, angular rate or magnetic
 * field) as per-component lines against a shared time axis. Whenever the chosen kind, the data
 * mode, the live stream collection or playback start changes, UpdateDynamicGraphDisplay discards
 * every plot and rebuilds from scratch. It takes live sensor streams or the loaded playback
 * streams, and ProcessNewDataStreamsAdded dispatches on DataType to a per-kind method that picks
 * streams by name. Those methods call AddDynamicDataStream or its unioned variant, which create
 * one plot per component and register a transformer that turns each stream sample into that
 * component's value. Every plot binds to XAxes[0] and YAxes[0], so the constructor adds both axes
 * before any plot can be built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Systems;

namespace TorteDex.SensorExplorer.Graphing
{
    internal class SeDynamicGraph : SeGraph
    {
        /// <summary>
        /// Kept so Dispose can detach from PlayBackStarted and so a playback rebuild can read
        /// LoadedPlaybackData.
        /// </summary>
        readonly ISimplePlayback _playbackSystem;

        /// <summary>
        /// Null means no kind is chosen; the graph then holds no plots and is titled
        /// "(Unassigned)".
        /// </summary>
        DynamicGraphType? _dataType;
        public DynamicGraphType? DataType
        {
            get { return _dataType; }
            set
            {
                // The plots are rebuilt before the title and axis label are refreshed, so both
                // steps see the new value.
                _dataType = value;
                UpdateDynamicGraphDisplay();
                OnDataTypeChanged();
            }
        }

        void OnDataTypeChanged()
        {
            string title;
            string yAxisName;
            // Maps the kind to the graph name suffix and the y-axis unit label; a value outside
            // the five kinds and null throws.
            switch (DataType)
            {
                case DynamicGraphType.Attitude:
                    title = "Attitude";
                    yAxisName = "degrees";
                    break;
                case DynamicGraphType.Location:
                    title = "Position";
                    yAxisName = "deg, deg, m";
                    break;
                case DynamicGraphType.Acceleration:
                    title = "Acceleration";
                    yAxisName = "m / s^2";
                    break;
                case DynamicGraphType.AngularRate:
                    title = "Angular Rate";
                    yAxisName = "degs / sec";
                    break;
                case DynamicGraphType.Magnetic:
                    title = "Magnetic";
                    yAxisName = "Gauss";
                    break;
                case null:
                    title = "(Unassigned)";
                    yAxisName = null;
                    break;
                default:
                    throw new NotSupportedException("Unknown dynamic graph type.");
            }

            ModelObject.Name = "Dynamic Graph - " + title;
            // The constructor assigns DataType before it adds its axes, so this guard keeps that
            // first call from indexing an empty YAxes.
            if (ModelObject.YAxes.Count > 0)
                ModelObject.YAxes[0].Name = yAxisName;
        }

        public SeDynamicGraph(IDataSystem dataSystem, IElementRepository elementRepository, ISensorSystem sensorSystem, PlottingEngine plottingEngine, ISimplePlayback playbackSystem)
            : base(dataSystem, elementRepository, plottingEngine)
        {
            _playbackSystem = playbackSystem;
            // With a null type the rebuild returns right after clearing, so no plot needs the axes
            // that are only added below.
            DataType = null;

            var time_axis = new Axis(typeof(double)) { Name = "time" };
            ModelObject.XAxes.Add(time_axis);

            var y_axis = new Axis(typeof(double));
            ModelObject.YAxes.Add(y_axis);

            // These three subscriptions drive every later rebuild and are undone in Dispose.
            DataSystem.DataStreams.CollectionChanged += new NotifyCollectionChangedEventHandler(DataStreamsCollectionChanged);
            DataSystem.PropertyChanged += new PropertyChangedEventHandler(DataSystemPropertyChanged);
            _playbackSystem.PlayBackStarted += PlaybackSystemPlayBackStarted;
        }

        void PlaybackSystemPlayBackStarted(object sender, EventArgs e)
        {
            // A playback start can bring new LoadedPlaybackData, so the plots are rebuilt against
            // it.
            UpdateDynamicGraphDisplay();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching stops the data and playback systems from holding this graph and from
                // rebuilding it after disposal.
                DataSystem.DataStreams.CollectionChanged -= DataStreamsCollectionChanged;
                DataSystem.PropertyChanged -= DataSystemPropertyChanged;
                _playbackSystem.PlayBackStarted -= PlaybackSystemPlayBackStarted;
            }
            base.Dispose(disposing);
        }

        void DataSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of DataMode matters here, because it switches between live and
            // playback stream sources.
            switch (e.PropertyName)
            {
                case "DataMode":
                    UpdateDynamicGraphDisplay();
                    break;
            }
        }

        void DataStreamsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove both rebuild the whole graph from DataSystem rather than using the
            // changed items; any other action, such as Reset, throws.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    UpdateDynamicGraphDisplay();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    UpdateDynamicGraphDisplay();
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        void UpdateDynamicGraphDisplay()
        {
            // The colour sequence restarts with each rebuild, so the same streams get the same
            // colours each time.
            ResetPlotColorDetermination();
            ClearPlots();

            if (!DataType.HasValue)
                return;

            IEnumerable<DataStream> dataStreams = null;
            if (DataSystem.DataMode == DataMode.Live)
            {
                // In live mode only streams produced by a Sensor are plotted; other streams in the
                // collection are skipped.
                dataStreams = 
                    from ds in DataSystem.DataStreams
                    where ds.Source is Sensor 
                    select ds;
            }
            else if (DataSystem.DataMode == DataMode.Playback)
            {
                // In playback mode with nothing loaded, dataStreams stays null and the graph is
                // left empty.
                if (_playbackSystem.LoadedPlaybackData != null)
                    dataStreams = _playbackSystem.LoadedPlaybackData.DataStreams;
            }
            else
            {
                throw new NotSupportedException();
            }

            // Count() enumerates the live query once to test for emptiness, and ToArray enumerates
            // it again for processing.
            if (dataStreams == null || dataStreams.Count() == 0)
                return;
            ProcessNewDataStreamsAdded(dataStreams.ToArray());
        }

        public static List<DynamicGraphType> GetAvailableDynamicGraphDataTypes(IEnumerable<DataStream> newDataStreams)
        {
            // Each kind is added at most once, in the fixed order Attitude, Location,
            // Acceleration, AngularRate, Magnetic; an empty input gives an empty list.
            var result = new List<DynamicGraphType>();
            
            if (newDataStreams.Any(x => x.Name == "Attitude" ||
                                        x.Name == "DirectionCosineMatrix" ||
                                        x.Name == "Quaternion" ||
                                        x.Name == "YawPitchRoll"))
            {
                result.Add(DynamicGraphType.Attitude);
            }

            if (newDataStreams.Any(x => x.Name == "EstimatedPositionLla" ||
                                        x.Name == "Position"))
            {
                result.Add(DynamicGraphType.Location);
            }

            if (newDataStreams.Any(x => x.Name == "Acceleration"))
            {
                result.Add(DynamicGraphType.Acceleration);
            }

            if (newDataStreams.Any(x => x.Name == "AngularRate" ||
                                        x.Name == "UncompensatedAngularRate"))
            {
                result.Add(DynamicGraphType.AngularRate);
            }

            if (newDataStreams.Any(x => x.Name == "Magnetic"))
            {
                result.Add(DynamicGraphType.Magnetic);
            }

            return result;
        }

        void AddDynamicDataStream(DataStream ds, string[] plotNameExtensions, Func<object, object>[] dsToPlotTransformers)
        {
            // The label is the sensor's name, "PlayBack" for a data-set source, and otherwise
            // empty, which gives names like ".Accel.X".
            string deviceIdentifierText = "";
            if (ds.Source is Sensor)
                deviceIdentifierText = (ds.Source as Sensor).Name;
            else if (ds.Source is IDataSet)
                deviceIdentifierText = "PlayBack";
            // The i-th name pairs with the i-th transformer, so the transformer array must be at
            // least as long as the name array.
            for (int i = 0; i < plotNameExtensions.Length; i++)
            {
                var plot = new Plot();
                plot.XAxis = ModelObject.XAxes[0];
                plot.YAxis = ModelObject.YAxes[0];
                plot.Name = deviceIdentifierText + "." + plotNameExtensions[i];
                plot.Color = DetermineNewPlotsColor();
                AddPlot(plot);
                // The transformer applies dsToPlotTransformers[i] to the stream's samples to feed
                // this one plot.
                RegisterDataStreamToPlotTransformer(new DataStreamToPlotTransformer(ds, plot, dsToPlotTransformers[i]));
            }
        }

        void AddDynamicDataStreamUnioned(DataStream[] dataStreams, string[] plotNameExtensions, Func<object, object>[] dsToPlotTransformers)
        {
            // The label comes from the first stream alone, so the array must not be empty and all
            // its streams should share one source.
            var ds = dataStreams.First();
            string deviceIdentifierText = "";
            if(ds.Source is Sensor)
                deviceIdentifierText = (ds.Source as Sensor).Name;
            else if(ds.Source is IDataSet)
                deviceIdentifierText = "PlayBack";

            for (int i = 0; i < plotNameExtensions.Length; i++)
            {
                var plot = new Plot();
                plot.XAxis = ModelObject.XAxes[0];
                plot.YAxis = ModelObject.YAxes[0];
                plot.Name = deviceIdentifierText + "." + plotNameExtensions[i];
                plot.Color = DetermineNewPlotsColor();
                AddPlot(plot);
                // Every stream in the group feeds the same plot, so for example one sensor's
                // AngularRate and UncompensatedAngularRate samples share the AngularRate.X line
                // instead of getting two.
                foreach (var d in dataStreams)
                {
                    RegisterDataStreamToPlotTransformer(new DataStreamToPlotTransformer(d, plot, dsToPlotTransformers[i]));
                }
            }
        }

        void ProcessNewDataStreamsForAccelerationDynamicGraph(IEnumerable<DataStream> allNewDataStreams)
        {
            var dataStreams =
                (from ds in allNewDataStreams
                 where ds.Name == "Acceleration"
                 select ds).ToList();


            // Each matching stream gets its own three plots; two sensors with Acceleration streams
            // yield six lines.
            foreach (var ds in dataStreams)
            {
                var accelExtensions = new string[] { "Accel.X", "Accel.Y", "Accel.Z" };
                // Samples are cast to Vector3, so a stream of this name carrying another type
                // throws inside the transformer.
                AddDynamicDataStream(ds, accelExtensions, new Func<object, object>[] 
                    {
                        a => ((Vector3)a).X,
                        a => ((Vector3)a).Y,
                        a => ((Vector3)a).Z
                    });
            }
        }
        
        void ProcessNewDataStreamsForMagneticDynamicGraph(IEnumerable<DataStream> allNewDataStreams)
        {
            var dataStreams =
                (from ds in allNewDataStreams
                 where ds.Name == "Magnetic"
                 select ds).ToList();


            foreach (var ds in dataStreams)
            {
                var magExtensions = new string[] { "Mag.X", "Mag.Y", "Mag.Z" };
                AddDynamicDataStream(ds, magExtensions, new Func<object, object>[] 
                    {
                        a => ((Vector3)a).X,
                        a => ((Vector3)a).Y,
                        a => ((Vector3)a).Z
                    });
            }
        }

        void ProcessNewDataStreamsForAttitudeDynamicGraph(IEnumerable<DataStream> allNewDataStreams)
        {
            var dataStreams =
                (from ds in allNewDataStreams
                 where ds.Name == "Attitude"
                 select ds).ToList();

            foreach (var ds in dataStreams)
            {
                var yprExtensions = new string[] { "Yaw", "Pitch", "Roll" };
                // Each sample is cast to Attitude and read through AsYpr, so the lines are in
                // degrees, matching the "degrees" axis label.
                AddDynamicDataStream(ds, yprExtensions,
                    new Func<object, object>[]{
                            a => ((Attitude)a).AsYpr.YawInDegs,
                            a => ((Attitude)a).AsYpr.PitchInDegs,
                            a => ((Attitude)a).AsYpr.RollInDegs
                        });
            }
        }

        void ProcessNewDataStreamsForLocationDynamicGraph(IEnumerable<DataStream> allNewDataStreams)
        {
            // Only streams named Position are plotted here.
            var dataStreams =
                (from ds in allNewDataStreams
                 where ds.Name == "Position"
                 select ds).ToList();

            foreach (var ds in dataStreams)
            {
                var latLongAltExtensions = new string[] { "Latitude", "Longitude", "Altitude" };
                // Lla components are plotted as latitude, longitude and altitude in that order,
                // matching the "deg, deg, m" axis label.
                AddDynamicDataStream(ds, latLongAltExtensions,
                    new Func<object, object>[] {
                            a => ((Location)a).Lla.X,
                            a => ((Location)a).Lla.Y,
                            a => ((Location)a).Lla.Z
                        });
            }
        }

        void ProcessNewDataStreamsForAngularRateDynamicGraph(IEnumerable<DataStream> allNewDataStreams)
        {
            // Streams are grouped by their Source object, so both rate streams from one sensor
            // fall into one group and different sensors stay apart.
            var dataStreams =
                (from ds in allNewDataStreams
                 where (ds.Name == "AngularRate" || ds.Name == "UncompensatedAngularRate")
                 group ds by (object)ds.Source into sensorGroups
                 select sensorGroups).ToDictionary(
                    grp => grp.Key,
                    grp => grp.ToList());

            foreach (var sensorGroup in dataStreams)
            {
                var arExtensions = new string[] { "AngularRate.X", "AngularRate.Y", "AngularRate.Z" };
                // Unlike the other kinds, each component passes through MConv.RadsToDegs before
                // plotting, to suit the "degs / sec" axis label.
                AddDynamicDataStreamUnioned(sensorGroup.Value.ToArray(), arExtensions,
                    new Func<object, object>[] {
                            a => MConv.RadsToDegs(((Vector3)a).X),
                            a => MConv.RadsToDegs(((Vector3)a).Y),
                            a => MConv.RadsToDegs(((Vector3)a).Z)
                        });
            }
        }

        /// <summary>
        /// Always adds new DataStreams to its selection for processing.
        /// </summary>
        /// <param name="dataStreams"></param>
        void ProcessNewDataStreamsAdded(DataStream[] dataStreams)
        {
            // Checked again here because this method only reads DataType and does not rely on the
            // caller's check.
            if (!DataType.HasValue)
                return;

            switch (DataType)
            {
                case DynamicGraphType.Attitude:
                    {
                        ProcessNewDataStreamsForAttitudeDynamicGraph(dataStreams);
                    }
                    break;
                case DynamicGraphType.Location:
                    {
                        ProcessNewDataStreamsForLocationDynamicGraph(dataStreams);
                    }
                    break;
                case DynamicGraphType.Acceleration:
                    {
                        ProcessNewDataStreamsForAccelerationDynamicGraph(dataStreams);
                    }
                    break;
                case DynamicGraphType.AngularRate:
                    {
                        ProcessNewDataStreamsForAngularRateDynamicGraph(dataStreams);
                    }
                    break;
                case DynamicGraphType.Magnetic:
                    {
                        ProcessNewDataStreamsForMagneticDynamicGraph(dataStreams);
                    }
                    break;
                default:
                    // Reached only for a DataType value outside the five handled kinds.
                    throw new NotSupportedException();
            }
        }
    }
}
