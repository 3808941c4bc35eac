/*
 * Fills the project tree's context menu with the jobs for the node it opens on: a sensor's own
 * device commands, its views and its disconnection; a data stream's live values, graph and 3D view;
 * a data set's playback, export, paths on the map and deletion; a derived data stream's removal; a
 * graph's removal; and on the category nodes connecting, importing, deriving and new graphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Mapping;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.Projects;

namespace TorteDex.SensorExplorer.Controllers.Project
{
    internal class ProjectController
    {
        private readonly ProjectView _view;
        private readonly IProgram _program;
        private readonly IGraphingSystem _graphingSystem;
        private readonly IDataSystem _dataSystem;
        private readonly ISimplePlayback _playback;
        private readonly ISensorSystem _sensorSystem;
        private readonly IDataImportSystem _dataImportSystem;
        private readonly Dictionary<string, Action<DataStream, string>> _dataStreamGraphs;

        public ProjectController(ProjectView view, IProgram program, IGraphingSystem graphingSystem, IDataSystem dataSystem,
                                 ISimplePlayback playback, ISensorSystem sensorSystem, IHacks hacks, IMapSystem mapSystem,
                                 IDataImportSystem dataImportSystem, IElementRepository elementRepo)
        {
            _view = view;
            _program = program;
            _graphingSystem = graphingSystem;
            _dataSystem = dataSystem;
            _playback = playback;
            _sensorSystem = sensorSystem;
            _dataImportSystem = dataImportSystem;

            _dataStreamGraphs = new Dictionary<string, Action<DataStream, string>>
                                    {
                                        { "Attitude", _program.ShowAttitudeGraph },
                                        { "Acceleration", _program.ShowAccelerationGraph },
                                        { "Magnetic", _program.ShowMagneticGraph },
                                        { "AngularRate", _program.ShowAngularRateGraph },
                                        { "UncompensatedAngularRate", _program.ShowUncompensatedAngularRateGraph },
                                        { "Temperature", _program.ShowTemperatureGraph },
                                        { "Pressure", _program.ShowPressureGraph },
                                        { "Position", _program.ShowLocationGraph },
                                        { "EstimatedPositionLla", _program.ShowLocationGraph },
                                        { "EstimatedVelocityNed", _program.ShowVelocityGraph },
                                        { "EstimatedPositionUncertainty", (ds, name) => _program.ShowAccuracyGraph(name, ds) },
                                        { "EstimatedAttitudeUncertainty", (ds, name) => _program.ShowAccuracyGraph(name, ds) },
                                        { "EstimatedVelocityUncertainty", (ds, name) => _program.ShowAccuracyGraph(name, ds) }
                                    };

            _view.NodeMenu.Opening += NodeMenuOpening;
        }

        private void NodeMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var menu = _view.NodeMenu;
            menu.Items.Clear();
            var element = _view.SelectedElement;

            if (element as string == ProjectView.SensorsNode)
            {
                Add("Connect...", _program.AttemptConnectionToNewSensor);
            }
            else if (element as string == ProjectView.DataSetsNode)
            {
                Add("Import Data...", _dataImportSystem.PerformDataImport);
                Add("Delete All Data Sets", _program.DeleteAllDataSets);
            }
            else if (element as string == ProjectView.DerivedDataStreamsNode)
            {
                Add("Create Derived Data Stream...", _program.CreateNewDerivedDataStream);
            }
            else if (element == _graphingSystem.GlobalGraphOptions)
            {
                Add("New Dynamic Graph", _program.DisplayNewUnassignedDynamicGraph);
            }
            else if (element is Sensor)
            {
                var sensor = (Sensor)element;
                foreach (var command in _sensorSystem.GetCommonCommandsForDevice(sensor))
                {
                    var handler = command.Value;
                    Add(command.Key, () => handler(sensor, EventArgs.Empty));
                }
                menu.Items.Add(new ToolStripSeparator());
                Add("3D View", () => _program.Show3DView(sensor));
                Add("Attitude Graph", () => _program.ShowAttitudeGraph(sensor));
                if (_program.IsExtraFeaturesEnabled)
                    Add("INS Development Graphs", () => _program.DisplayInsDevelopmentGraphs(_sensorSystem.GetAllDataStreamsForSensor(sensor)));
                Add("Terminal", () => _program.DisplayTerminalTool(sensor));
                Add("Disconnect", () => _program.DisconnectSensorFromSystem(sensor));
            }
            else if (element is DataStream)
            {
                var dataStream = (DataStream)element;
                string sourceName = _dataSystem.HasSourceName(dataStream) ? _dataSystem.GetSourceName(dataStream) : dataStream.Name;
                Add("Show Live Values", () => _program.DisplayDataStreamLiveData(dataStream));
                Action<DataStream, string> showGraph;
                if (_dataStreamGraphs.TryGetValue(dataStream.Name, out showGraph))
                {
                    Add("Show on New Graph", () => showGraph(dataStream, sourceName));
                }
                if (dataStream.Name == "Attitude")
                {
                    Add("3D View", () => _program.Show3DView(dataStream, sourceName));
                }
                var function = _dataSystem.BuiltInFunctions.FirstOrDefault(f => f.OutputDataStreams.Contains(dataStream));
                if (function != null)
                {
                    Add("Remove Derived Data Stream", () => _dataSystem.RemoveBuiltInFunction(function));
                }
            }
            else if (element is IDataSet)
            {
                var dataSet = (IDataSet)element;
                Add("Play", () => Play(dataSet));
                Add("Export...", () => _dataSystem.ExportDataRecording(dataSet));
                Add("View Path on Earth", () => _program.PerformActionViewPathOnEarth(dataSet));
                Add("Play Path on Earth", () => _program.PerformActionPlaybackPathOnEarth(dataSet));
                Add("Delete", () => _dataSystem.RemoveDataSet(dataSet));
            }
            else if (element is Graph)
            {
                var graph = (Graph)element;
                Add("Remove Graph", () => _graphingSystem.RemoveGraph(graph));
            }

            e.Cancel = menu.Items.Count == 0;
        }

        private void Play(IDataSet dataSet)
        {
            if (_playback.State == PlaybackState.Playing)
            {
                _playback.Stop();
            }
            _playback.LoadPlaybackData(dataSet);
            _playback.Play();
        }

        private void Add(string text, Action action)
        {
            _view.NodeMenu.Items.Add(text, null, (s, e) =>
                                                      {
                                                          try
                                                          {
                                                              action();
                                                          }
                                                          catch (NotSupportedException ex)
                                                          {
                                                              _program.AlertUser(ex.Message, "Not Supported");
                                                          }
                                                          catch (InvalidOperationException ex)
                                                          {
                                                              _program.AlertUser(ex.Message, "Not Possible Now");
                                                          }
                                                      });
        }
    }
}
