/*
 * The project tree: the connected sensors with their data streams, the data sets (recordings)
 * with theirs, the derived data streams, the graphs and the maps. Vector and location data streams
 * list their parts (X, Y, Z / Lla.X, Lla.Y, Lla.Z). Selecting a node makes its element the primary
 * selected element (the Graphs node selects the options all graphs share), and selecting an
 * element elsewhere selects its node. Data streams and their parts can be dragged onto a graph.
 * The tree is rebuilt, keeping what was expanded and selected, whenever the elements or their
 * names change; changes from other threads are brought onto the UI thread. The node context menu
 * is filled by the controller as it opens.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Gis;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Mapping;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Projects;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;

namespace TorteDex.SensorExplorer.Views.Projects
{
    internal class ProjectView : UserControl
    {
        public const string SensorsNode = "Sensors";
        public const string DataSetsNode = "Data Sets";
        public const string DerivedDataStreamsNode = "Derived Data Streams";
        public const string GraphsNode = "Graphs";
        public const string MapsNode = "Maps";

        private static readonly string[] ListedTypeIds = { Model.Common.SensorTypeId, Model.Common.DataStreamTypeId, Model.Common.DataSetTypeId, Model.Common.GraphTypeId, Model.Common.MapTypeId };

        private readonly IGraphingSystem _graphingSystem;
        private readonly IDataSystem _dataSystem;
        private readonly ISensorSystem _sensorSystem;
        private readonly IElementRepository _elementRepo;
        private readonly TreeView _tree;
        private readonly List<INotifyPropertyChanged> _watchedElements = new List<INotifyPropertyChanged>();
        private bool _isRebuildPending;
        private bool _isSyncingSelection;

        public ProjectView(IGraphingSystem graphingSystem, IDataSystem dataSystem, IProjectSystem projectSystem, IProgram program,
                           IDataLogger dataLogger, ISimplePlayback playback, ISensorSystem sensorSystem, IHacks hacks,
                           IMapSystem mapSystem, IElementRepository elementRepo)
        {
            _graphingSystem = graphingSystem;
            _dataSystem = dataSystem;
            _sensorSystem = sensorSystem;
            _elementRepo = elementRepo;

            NodeMenu = new ContextMenuStrip();
            _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, ContextMenuStrip = NodeMenu };
            _tree.AfterSelect += TreeAfterSelect;
            _tree.ItemDrag += TreeItemDrag;
            _tree.MouseDown += (s, e) =>
                                        {
                                            if (e.Button == MouseButtons.Right)
                                            {
                                                _tree.SelectedNode = _tree.GetNodeAt(e.Location);
                                            }
                                        };
            Controls.Add(_tree);

            foreach (var typeId in ListedTypeIds)
            {
                _elementRepo.RegisterElementListChangedListener(typeId, ElementListChanged);
            }
            _dataSystem.BuiltInFunctions.CollectionChanged += (s, e) => RequestRebuild();
            _elementRepo.PrimarySelectedElementChanged += ElementRepoPrimarySelectedElementChanged;

            Rebuild();
        }

        /// <summary>
        /// The context menu of the nodes; the controller fills it as it opens.
        /// </summary>
        public ContextMenuStrip NodeMenu { get; private set; }

        /// <summary>
        /// The element of the selected node, or for a category node its name.
        /// </summary>
        public object SelectedElement
        {
            get { return _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag; }
        }

        private void ElementListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RequestRebuild();
        }

        private void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                RequestRebuild();
            }
        }

        private void RequestRebuild()
        {
            if (!IsHandleCreated)
            {
                Rebuild();
                return;
            }

            if (_isRebuildPending)
            {
                return;
            }

            _isRebuildPending = true;
            BeginInvoke((Action)Rebuild);
        }

        private void Rebuild()
        {
            _isRebuildPending = false;
            var expanded = new HashSet<object>(AllNodes(_tree.Nodes).Where(n => n.IsExpanded).Select(n => n.Tag));
            var selected = SelectedElement;
            bool isFirstBuild = _tree.Nodes.Count == 0;

            foreach (var element in _watchedElements)
            {
                element.PropertyChanged -= ElementPropertyChanged;
            }
            _watchedElements.Clear();

            _isSyncingSelection = true;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();

            var sensors = Category(SensorsNode, SensorsNode);
            foreach (var sensor in _elementRepo.RetrieveElementList(Model.Common.SensorTypeId).OfType<Sensor>())
            {
                var sensorNode = Add(sensors.Nodes, sensor);
                foreach (var dataStream in _sensorSystem.GetAllDataStreamsForSensor(sensor))
                {
                    AddDataStream(sensorNode.Nodes, dataStream);
                }
            }

            var dataSets = Category(DataSetsNode, DataSetsNode);
            foreach (var dataSet in _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).OfType<IDataSet>())
            {
                var dataSetNode = Add(dataSets.Nodes, dataSet);
                dataSetNode.Text = dataSet.Name;
                foreach (var dataStream in dataSet.DataStreams)
                {
                    AddDataStream(dataSetNode.Nodes, dataStream);
                }
            }

            var derived = Category(DerivedDataStreamsNode, DerivedDataStreamsNode);
            foreach (var function in _dataSystem.BuiltInFunctions)
            {
                foreach (var dataStream in function.OutputDataStreams)
                {
                    AddDataStream(derived.Nodes, dataStream);
                }
            }

            var graphs = Category(GraphsNode, _graphingSystem.GlobalGraphOptions);
            foreach (var graph in _elementRepo.RetrieveElementList(Model.Common.GraphTypeId))
            {
                Add(graphs.Nodes, graph);
            }

            var maps = Category(MapsNode, MapsNode);
            foreach (var map in _elementRepo.RetrieveElementList(Model.Common.MapTypeId).OfType<IMap>())
            {
                Add(maps.Nodes, map).Text = map.Name;
            }

            foreach (var node in AllNodes(_tree.Nodes))
            {
                if ((isFirstBuild && node.Parent == null) || (node.Tag != null && expanded.Contains(node.Tag)))
                {
                    node.Expand();
                }
                if (selected != null && Equals(node.Tag, selected))
                {
                    _tree.SelectedNode = node;
                }
            }

            _tree.EndUpdate();
            _isSyncingSelection = false;
        }

        private TreeNode Category(string text, object tag)
        {
            var node = _tree.Nodes.Add(text);
            node.Tag = tag;
            return node;
        }

        private TreeNode Add(TreeNodeCollection nodes, object element)
        {
            var node = nodes.Add(Convert.ToString(element));
            node.Tag = element;

            var notifier = element as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += ElementPropertyChanged;
                _watchedElements.Add(notifier);
            }
            return node;
        }

        private void AddDataStream(TreeNodeCollection nodes, DataStream dataStream)
        {
            var node = Add(nodes, dataStream);
            if (dataStream.Type == typeof(Vector3))
            {
                foreach (var part in new[] { "X", "Y", "Z" })
                {
                    node.Nodes.Add(part).Tag = new DataStreamProperty(dataStream, part);
                }
            }
            else if (dataStream.Type == typeof(Location))
            {
                foreach (var part in new[] { "Lla.X", "Lla.Y", "Lla.Z" })
                {
                    node.Nodes.Add(part).Tag = new DataStreamProperty(dataStream, part);
                }
            }
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private void TreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            var element = e.Node.Tag;
            if (_isSyncingSelection || element == null || element is string || element is DataStreamProperty)
            {
                return;
            }

            _isSyncingSelection = true;
            _elementRepo.RequestChangePrimarySelectedElement(element);
            _isSyncingSelection = false;
        }

        private void ElementRepoPrimarySelectedElementChanged(object sender, SingleValueEventArgs<object> e)
        {
            if (_isSyncingSelection || InvokeRequired)
            {
                return;
            }

            var node = AllNodes(_tree.Nodes).FirstOrDefault(n => n.Tag != null && Equals(n.Tag, e.Item));
            if (node != null)
            {
                _isSyncingSelection = true;
                _tree.SelectedNode = node;
                _isSyncingSelection = false;
            }
        }

        private void TreeItemDrag(object sender, ItemDragEventArgs e)
        {
            var tag = ((TreeNode)e.Item).Tag;
            if (tag is DataStream || tag is DataStreamProperty)
            {
                DoDragDrop(new DataObject(tag), DragDropEffects.Copy);
            }
        }
    }
}
