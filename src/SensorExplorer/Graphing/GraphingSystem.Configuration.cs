/*
 * Reading back the graphs a project saved (the "GraphingSystem" section that
 * SaveConfigurationSection writes). The graphs there replace the current ones: each comes back as
 * an unassigned dynamic graph with its saved id, name and colours, is handed to the windowing
 * system (whose saved layout shows it by its id) and then takes a data type from the data streams
 * already present, as a new dynamic graph does.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Graphing;
using DataStream = TorteDex.SensorExplorer.Model.DataStream;

namespace TorteDex.SensorExplorer.Graphing
{
    partial class GraphingSystem
    {
        private void LoadConfigurationSection()
        {
            string section = _projectSystem.GetConfigSection(ConfigSectionName);
            var serializer = new DataContractSerializer(typeof(Graph));

            _graphs.DelayNotificationsAndEnableModifying();
            foreach (var graph in Graphs.ToList())
            {
                RemoveGraph(graph);
            }
            _graphs.PushNotificationsAndDisableModifying();
            _currentDefaultGuidIndex = 0;

            using (var reader = XmlReader.Create(new StringReader(section), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                reader.ReadToDescendant("Graphs");
                reader.Read();
                while (reader.NodeType == XmlNodeType.Element)
                {
                    var saved = (Graph)serializer.ReadObject(reader);

                    var dynamicGraph = new SeDynamicGraph(_dataSystem, _elementRepo, _sensorSystem, PlottingEngine, _playbackSystem);
                    dynamicGraph.ModelObject.Id = saved.Id;
                    dynamicGraph.ModelObject.Name = saved.Name;
                    dynamicGraph.ModelObject.BackgroundColor = saved.BackgroundColor;
                    dynamicGraph.ModelObject.TextColor = saved.TextColor;
                    dynamicGraph.ModelObject.BorderColor = saved.BorderColor;
                    _unassignedDynamicGraphs.Add(dynamicGraph);
                    AddGraph(dynamicGraph);
                    _windowingSystem.RegisterGraph(dynamicGraph.ModelObject);
                }
            }

            ProcessNewDataStreamsAdded(_elementRepo.RetrieveElementList(Model.Common.DataStreamTypeId).Cast<DataStream>());
        }
    }
}
