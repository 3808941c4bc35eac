/*
 * Keeps every plotted graph in two parallel lists: the observable Graph models and their SeGraph
 * wrappers. Creation, removal and data-stream additions all go through both lists. Dynamic graphs
 * wait in a pool until ProcessNewDataStreamsAdded binds each one to a DynamicGraphType that
 * incoming streams provide, with at most one graph per type. Initialize must run before Run,
 * because it fetches the services, hooks the stream, playback and project events, and binds types
 * for streams that already exist. Each timer tick has every SeGraph process its queued data while
 * holding a lock on its model, and project saves write the graphs as XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TorteDex.Common;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Views.Plotting;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Projects;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Controllers;
using DataStream = TorteDex.SensorExplorer.Model.DataStream;
using TorteDex.SensorExplorer.UiProperties.Graphs;

namespace TorteDex.SensorExplorer.Graphing
{
    partial class GraphingSystem : ISystemModule, IGraphingSystem, INotifyPropertyChanged, IProgramOptionsProvider, IModuleConfiguration
    {
        public delegate void ProcessDataInQueueDelegate();
        private const string ConfigSectionName = "GraphingSystem";
        /// <summary>
        /// Fixed ids handed out in order by GetNextGuidForDefaultGraphs, so the default graphs get
        /// the same Id each time LoadDefaultGraphs runs.
        /// </summary>
        private readonly Guid[] _guidsForDefaultGraphs =
            {
                new Guid("B6095FAC-78D6-4DF9-B4CD-659F294250C4"),
                new Guid("ADE0ACE0-DD15-44B9-8B69-443DE30FF053"),
                new Guid("FAA02CE6-DD3A-470F-89B5-928AF56A5D67"),
                new Guid("A142D814-F322-433E-B2F5-3D019E81A1B8"),
                new Guid("CEB1B216-F0DE-4F12-82A5-6BCC5BC3D24A"),
                new Guid("599BE155-239D-41A4-81A9-9003123F78D9"),
                new Guid("E35BEC33-12A5-4B63-AB02-6891D793547F")
            };
        /// <summary>
        /// Each entry has exactly one SeGraph in _seGraphs whose ModelObject is that graph; lookups
        /// by model depend on this, and RemoveGraph throws when it does not hold.
        /// </summary>
        private readonly EnhancedObservableCollection<Graph> _graphs;
        private readonly Timer _timer;
        private readonly List<SeGraph> _seGraphs;
        /// <summary>
        /// Pool of dynamic graphs with no data type yet; ProcessNewDataStreamsAdded always takes
        /// from the front of it.
        /// </summary>
        private readonly List<SeDynamicGraph> _unassignedDynamicGraphs;
        /// <summary>
        /// Holds at most one dynamic graph per DynamicGraphType; a graph enters from the pool or
        /// directly at creation, and leaves only through RemoveGraph.
        /// </summary>
        private readonly Dictionary<DynamicGraphType, SeDynamicGraph> _assignedDynamicGraphs;
        private PlottingEngine _plottingEngine;
        private Graph _primarySelectedGraph;
        private IDataSystem _dataSystem;
        private IProjectSystem _projectSystem;
        private IWindowingSystem _windowingSystem;
        private IHacks _hacks;
        /// <summary>
        /// Next index into _guidsForDefaultGraphs; LoadDefaultGraphs resets it to 0.
        /// </summary>
        private int _currentDefaultGuidIndex;
        private IProgram _program;
        private ILiveData _liveData;
        private IElementRepository _elementRepo;
        private ISensorSystem _sensorSystem;
        private ISimplePlayback _playbackSystem;
        /// <summary>
        /// Set by GetProgramOptions and used by UpdateProgramOptions, so the options page must be
        /// built before its changes are applied.
        /// </summary>
        private PlottingOptionsController _plottingOptionsController;
        public PlottingEngine PlottingEngine
        {
            get { return _plottingEngine; }
            set
            {
                // The same engine is not pushed to every graph again; graphs created later receive
                // the current engine through their constructors.
                if (_plottingEngine == value)
                {
                    return;
                }
                _plottingEngine = value;
                UpdatePlottingEngine();
            }
        }

        private void UpdatePlottingEngine()
        {
            _seGraphs.ForEach(x=>
                                  {
                                        x.PlottingEngine = PlottingEngine;
                                  });
        }

        public Graph PrimarySelectedGraph
        {
            get { return _primarySelectedGraph; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _primarySelectedGraph = value;
                OnPropertyChanged("PrimarySelectedGraph");
            }
        }

        public IObservableCollection<Graph> Graphs
        {
            get { return _graphs; }
        }

        public DynamicGraphType[] AssignedDynamicGraphTypes
        {
            // Builds a fresh array on each call, so a caller can keep it while assignments change.
            get { return _assignedDynamicGraphs.Keys.ToArray(); }
        }

        public Graph GlobalGraphOptions { get; private set; }
        public object GlobalGraphProperties { get; private set; }

        public GraphingSystem()
        {
            // Timer interval in milliseconds; 35 gives about 28 refreshes per second (1000 / 35).
            GraphUpdateRate = 35;
            _timer = new Timer();
            _timer.Interval = GraphUpdateRate;
            _timer.Tick += TimerTick;

            _seGraphs = new List<SeGraph>();
            _graphs = new EnhancedObservableCollection<Graph>(true, false);
            _unassignedDynamicGraphs = new List<SeDynamicGraph>();
            _assignedDynamicGraphs = new Dictionary<DynamicGraphType, SeDynamicGraph>();

            // The global options object wraps the live Graphs collection and gets a dark default
            // theme; its GraphProperties is built with true, while each single graph gets false.
            var globalOptions = new GlobalGraph(Graphs);
            globalOptions.BackgroundColor = Color.Black;
            globalOptions.TextColor = Color.White;
            globalOptions.BorderColor = Color.White;
            
            GlobalGraphOptions = globalOptions;
            GlobalGraphProperties = new GraphProperties(GlobalGraphOptions, true);
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // _liveData is only set in Initialize, so the timer must not run earlier; while live
            // data is paused, no graph processes its queue.
            if (_liveData.IsLiveDataPaused)
            {
                return;
            }

            foreach (var graph in _seGraphs)
            {
                // PurgeData takes the same lock on the same Graph, so it cannot clear a graph
                // partway through processing.
                lock (graph.ModelObject)
                {
                    graph.ProcessQueuedGraphData();
                }
            }
        }

        public Graph CreateNewGraph()
        {
            // A plain graph that never joins the dynamic pool, so stream-type assignment never
            // touches it.
            var seGraph = new SeGraph(_dataSystem, _elementRepo, PlottingEngine);
            seGraph.ModelObject.Name = "New Graph";
            RegisterGraphElements(seGraph);
            _windowingSystem.RegisterGraph(seGraph.ModelObject);
            return seGraph.ModelObject;
        }

        public void AddDataStreamToGraph(Graph graph, DataStream dataStream)
        {
            // First throws if graph is not one of the tracked graphs.
            var seGraph = _seGraphs.Where(x => x.ModelObject == graph).First();
            seGraph.AddDataStream(dataStream);
        }

        private void RegisterGraphElements(SeGraph seGraph)
        {
            //Note: Added as disabled because of initialization ordering issues (Boo!).
            //      Plotting configuration section will be loaded after plots are added in ProjectSystem.
            _graphs.DelayNotificationsAndEnableModifying();
            _graphs.Add(seGraph.ModelObject);
            _seGraphs.Add(seGraph);            
            _elementRepo.RegisterElement(Model.Common.GraphTypeId, seGraph.ModelObject, new GraphProperties(seGraph.ModelObject, false));
            _graphs.PushNotificationsAndDisableModifying();
        }

        public void LoadDefaultGraphs()
        {
            _graphs.DelayNotificationsAndEnableModifying();
            // Works on a copy, because RemoveGraph changes the collection being enumerated.
            var graphsToRemove = new List<Graph>(Graphs);
            foreach (var graph in graphsToRemove)
            {
                RemoveGraph(graph);
            }
            _graphs.PushNotificationsAndDisableModifying();
            // Resetting the index makes the recreated defaults reuse the first four fixed ids.
            _currentDefaultGuidIndex = 0;

            CreateDefaultGraphViews();            
        }

        public void RemoveGraph(Graph graph)
        {
            _graphs.DelayNotificationsAndEnableModifying();
            // Single throws when graph is not tracked, before anything has been removed.
            var seGraph = _seGraphs.Where(x => x.ModelObject == graph).Single();
            _seGraphs.Remove(seGraph);
            _graphs.Remove(graph);

            // A dynamic graph can sit in the pool or in the assigned map; both are searched so
            // neither keeps a reference to the disposed graph.
            var unassignedGraphsToRemove = _unassignedDynamicGraphs.Where(seg => seg.ModelObject == graph).ToList();
            foreach (var unassignedToRemove in unassignedGraphsToRemove)
            {
                _unassignedDynamicGraphs.Remove(unassignedToRemove);
            }

            
            bool assignedTypesChanged = false;
            var keysToRemove = _assignedDynamicGraphs.Where(kv => kv.Value.ModelObject == graph).Select(kv => kv.Key).ToList();
            foreach (var key in keysToRemove)
            {
                _assignedDynamicGraphs.Remove(key);
                assignedTypesChanged = true;
            }

            // The graph is unregistered and disposed only after it has left every list.
            _elementRepo.UnregisterElement(graph);

            seGraph.Dispose();

            _graphs.PushNotificationsAndDisableModifying();

            // Listeners hear about a lost type only after the collection notifications are pushed,
            // so _graphs already reflects the removal.
            if(assignedTypesChanged)
            {
                OnPropertyChanged("AssignedDynamicGraphTypes");
            }
        }

        public void PurgeData()
        {
            foreach (var graph in Graphs) 
            {
                lock (graph)
                {
                    // Finds the wrapper for this model; the lock matches the one TimerTick takes.
                    var seGraph = _seGraphs.Where(seg => seg.ModelObject == graph).First();
                    seGraph.PurgeData();
                }
            }
        }

        public Graph CreateUnassignedDynamicGraph()
        {
            var dynamicGraph = new SeDynamicGraph(_dataSystem, this._elementRepo, this._sensorSystem, PlottingEngine, _playbackSystem);
            // Gets a random Id, unlike default graphs, which take fixed ones.
            dynamicGraph.ModelObject.Id = Guid.NewGuid();
            _unassignedDynamicGraphs.Add(dynamicGraph);
            AddGraph(dynamicGraph);

            // Reruns assignment over every registered data stream, so the new graph can take a
            // type that has data but no graph straight away. If no type is free, the graph stays
            // in the pool.
            var dataStreams = _elementRepo.RetrieveElementList(Model.Common.DataStreamTypeId).Cast<DataStream>();
            ProcessNewDataStreamsAdded(dataStreams);

            return dynamicGraph.ModelObject;
        }

        public Graph CreateAssignedDynamicGraph(DynamicGraphType type)
        {
            // Each type can have only one graph; asking again for an assigned type throws.
            if (_assignedDynamicGraphs.Keys.Contains(type))
            {
                throw new NotSupportedException();
            }

            var dynamicGraph = new SeDynamicGraph(_dataSystem, this._elementRepo, this._sensorSystem, PlottingEngine, _playbackSystem);
            dynamicGraph.ModelObject.Id = Guid.NewGuid();
            // Goes straight into the assigned map without passing through the pool.
            dynamicGraph.DataType = type;
            _assignedDynamicGraphs.Add(type, dynamicGraph);
            AddGraph(dynamicGraph);

            
            OnPropertyChanged("AssignedDynamicGraphTypes");
            return dynamicGraph.ModelObject;
        }

        public void RemoveAssignedDynamicGraph(DynamicGraphType type)
        {
            if(!_assignedDynamicGraphs.Keys.Contains(type))
            {
                throw new NotSupportedException();
            }

            // RemoveGraph drops the map entry and raises AssignedDynamicGraphTypes.
            RemoveGraph(_assignedDynamicGraphs[type].ModelObject);            
        }

        private void ProcessNewDataStreamsAdded(IEnumerable<DataStream>  newDataStreams)
        {            
            var availableDataTypes = SeDynamicGraph.GetAvailableDynamicGraphDataTypes(newDataStreams);
            // Types are visited in enum declaration order, so when there are fewer free graphs
            // than types, the earliest declared types win. Example: a pool of 4 with streams
            // offering 2 unassigned types gives 2 assignments and leaves 2 graphs pooled; a pool
            // of 1 assigns only the first such type.
            foreach (var type in Enum.GetValues(typeof(DynamicGraphType)).Cast<DynamicGraphType>())
            {
                if( !_assignedDynamicGraphs.ContainsKey(type) && availableDataTypes.Contains(type))
                {
                    if (_unassignedDynamicGraphs.Count == 0)
                    {
                        break; //No unassigned graphs available for assignment
                    }

                    // Always takes the oldest unassigned graph, the one at the front of the pool.
                    var graph = _unassignedDynamicGraphs[0];
                    graph.DataType = type;

                    _assignedDynamicGraphs.Add(type, _unassignedDynamicGraphs[0]);
                    _unassignedDynamicGraphs.RemoveAt(0);
                    OnPropertyChanged("AssignedDynamicGraphTypes");
                }
            }
        }

        private void CreateDefaultGraphViews()
        {            
            // Uses four of the seven fixed ids per call, so a second call without resetting the
            // index fails on its fourth graph.
            for (int i = 0; i < 4; i++)
            {
                var dynamicGraph = new SeDynamicGraph(_dataSystem, this._elementRepo, this._sensorSystem, PlottingEngine, _playbackSystem);
                dynamicGraph.ModelObject.Id = GetNextGuidForDefaultGraphs();
                _unassignedDynamicGraphs.Add(dynamicGraph);
                AddGraph(dynamicGraph);                
            }            
        }

        private void AddGraph(SeGraph seGraph)
        {
            // Same registration as RegisterGraphElements, with the two list additions in the
            // opposite order.
            _graphs.DelayNotificationsAndEnableModifying();
            _seGraphs.Add(seGraph);
            _graphs.Add(seGraph.ModelObject);
            _elementRepo.RegisterElement(Model.Common.GraphTypeId, seGraph.ModelObject, new GraphProperties(seGraph.ModelObject, false));
            _graphs.PushNotificationsAndDisableModifying();
        }

        private Guid GetNextGuidForDefaultGraphs()
        {
            // The eighth request without a reset throws, because only seven ids exist.
            if (_currentDefaultGuidIndex >= _guidsForDefaultGraphs.Length)
            {
                throw new NotSupportedException(String.Format("Ran out of default GUIDs. Maximum default GUIDs supported is {0}.", _guidsForDefaultGraphs.Length));
            }

            var result = _guidsForDefaultGraphs[_currentDefaultGuidIndex];
            _currentDefaultGuidIndex++;

            return result;
        }

        public void Initialize(ISeServiceProvider serviceBank)
        {
            _dataSystem = serviceBank.RetrieveService<IDataSystem>();
            _projectSystem = serviceBank.RetrieveService<IProjectSystem>();
            _windowingSystem = serviceBank.RetrieveService<IWindowingSystem>();
            _hacks = serviceBank.RetrieveService<IHacks>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
            _program = serviceBank.RetrieveService<IProgram>();
            _liveData = serviceBank.RetrieveService<ILiveData>();
            _sensorSystem = serviceBank.RetrieveService<ISensorSystem>();
            _playbackSystem = serviceBank.RetrieveService<ISimplePlayback>();
            // Subscribing happens before the initial pass, so streams added later and playback
            // sessions also trigger assignment.
            _dataSystem.DataStreams.CollectionChanged += DataStreamsCollectionChanged;
            _playbackSystem.PlayBackStarted += PlaybackSystemPlayBackStarted;
            
            _projectSystem.Loaded += ProjectSystemLoaded;
            _projectSystem.Saving += ProjectSystemSaving;
            
            // Covers streams that already existed when the handler was attached.
            ProcessNewDataStreamsAdded(_dataSystem.DataStreams);
        }
        void PlaybackSystemPlayBackStarted(object sender, EventArgs e)
        {
            // Assignment runs against the playback data's streams, not those in the live data
            // system.
            ProcessNewDataStreamsAdded(_playbackSystem.LoadedPlaybackData.DataStreams);
        }

        private void ProjectSystemSaving(object sender, EventArgs e)
        {
            this.SaveConfigurationSection();
        }
        
        private void ProjectSystemLoaded(object sender, EventArgs e)
        {
            LoadConfigurationSection();
        }

        private void DataStreamsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Handles additions only, and only streams whose source is a Sensor; removals
                    // and resets never free an assigned graph.
                    var newSensorDataStreams = e.NewItems.Cast<DataStream>().Where(ds => ds.Source is Sensor);
                    ProcessNewDataStreamsAdded(newSensorDataStreams);
                    break;
            }
        }

        private void SaveConfigurationSection()
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            // Produces GraphingSystem > Graphs > one DataContractSerializer element per graph in
            // Graphs order, with no XML declaration.
            XmlWriter writer = XmlWriter.Create(stringBuilder, settings);
            
            //Output our section name as an element
            writer.WriteStartElement(ConfigSectionName);

            writer.WriteStartElement("Graphs");
            var ser = new System.Runtime.Serialization.DataContractSerializer(typeof(Graph));
            foreach (var graph in Graphs)
            {
                ser.WriteObject(writer, graph);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
            // Close flushes the writer; reading stringBuilder before it could return incomplete
            // text.
            writer.Close();

            _projectSystem.SetConfigSection(stringBuilder.ToString());
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void SignalConfigIsDirty()
        {
            _projectSystem.SignalConfigSectionIsDirty(ConfigSectionName);
        }

        public void Run()
        {
            // Ticks then call TimerTick at the interval set in the constructor.
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Deinitialize()
        {
        }

        public object[] GetAuxiliaryInterfaces()
        {
            // The module exposes only itself as an auxiliary interface.
            return new GraphingSystem[] { this };
        }

        public void LoadDefaultConfiguration()
        {
            // Replaces every existing graph with four fresh unassigned dynamic graphs.
            LoadDefaultGraphs();
        }

        public ProgramOptionsItem GetProgramOptions()
        {
            // Each call builds a new view and controller, replacing the controller that
            // UpdateProgramOptions will sync.
            PlottingOptionsView plottingView = new PlottingOptionsView();
            _plottingOptionsController = new PlottingOptionsController(plottingView, this);
            
            return (new ProgramOptionsItem("Plotting", plottingView));
        }

        public void UpdateProgramOptions(ProgramOptionsItem updatedProgramOptions)
        {
            // Pushes the edits made on the options page back into this system.
            _plottingOptionsController.SyncToPlottingSystem();
        }

        /// <summary>
        /// Read once by the constructor to set the timer interval.
        /// </summary>
        public int GraphUpdateRate { get; set; }
    }
}
