/*
 * Declares the contracts through which menus, views and other modules reach the program's own jobs
 * and its graphing system. IProgram gathers the naming rule, user alerts and dialogs, project and
 * sensor actions, graphs opened per sensor or per data stream, and calibration steps.
 * IGraphingSystem holds the observable list of graphs, the shared graph settings and the dynamic
 * graph slots. Both raise PropertyChanged, so views can bind to their properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.Communication;
using TorteDex.Gis;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphing;

namespace TorteDex.SensorExplorer.Model.ProgramSystem
{
    /// <summary>Marks the module that knows the program's default behaviour (default devices...).</summary>
    public interface IDefaultProgramBehavior
    {
    }

    /// <summary>
    /// IProgram inherits this, so every holder of IProgram can also hand out default item names.
    /// </summary>
    public interface INamingSystem
    {
        /// <summary>The first "itemClass A", "itemClass B"... that is not in the list.</summary>
        string NextDefaultItemName(IEnumerable<string> currentNamesList, string itemClass);
    }

    /// <summary>
    /// The program's own jobs: what the menus and views ask it to do.
    /// </summary>
    public interface IProgram : INamingSystem, INotifyPropertyChanged
    {
        bool IsExtraFeaturesEnabled { get; }
        /// <summary>
        /// Readable and settable through the interface, so any holder of IProgram can replace the
        /// stored parameters. The type fixes no array length.
        /// </summary>
        double[] LastComputedHsiCalibrationParameters { get; set; }

        void AlertUser(string message, string messageTitle);
        /// <summary>
        /// The DialogResult tells the caller how the shown form was closed.
        /// </summary>
        DialogResult DisplayDialog(Form form);
        void PurgeData();
        /// <summary>
        /// These three return a bool to the caller, unlike the other program actions.
        /// </summary>
        bool AttemptExit();
        bool AttemptNewProject();
        bool AttemptOpeningProject();
        void DisplayProgramOptions();
        void DisplayAboutBox();
        void ShowHelpContents();
        void BrowseHelpSupplementFiles();

        /// <summary>
        /// The sensor actions take a Sensor, while disconnecting names the exact sensor to remove.
        /// </summary>
        void AttemptConnectionToNewSensor();
        void DisconnectSensorFromSystem(Sensor sensorToRemove);
        void DisplayTerminalTool();
        void DisplayTerminalTool(Sensor sensorToConnectTo);
        /// <summary>
        /// Unlike the other two overloads, this one returns an object to the caller, and the
        /// interface does not fix its type.
        /// </summary>
        object DisplayTerminalTool(VnSerialPort vnSerialPort);
        void DisplayCrcCalculator();
        void DisplayDualSensorAlignmentTool();
        void CreateNewDerivedDataStream();
        void DeleteAllDataSets();
        void AddNewCameraToMap(IMap map);

        /// <summary>
        /// A dynamic graph is opened either unassigned or for one DynamicGraphType, and the
        /// assigned kind is also closed by that type.
        /// </summary>
        void DisplayNewUnassignedDynamicGraph();
        void RequestDisplayAssignedDynamicGraph(DynamicGraphType type);
        void RequestCloseAssignedDynamicGraph(DynamicGraphType type);
        void DisplayDataStreamLiveData(DataStream dataStream);

        /// <summary>
        /// Each Show call names a sensor. The overloads below show the same kinds of graph for a
        /// data stream plus a source name.
        /// </summary>
        void Show3DView(Sensor sensor);
        void PlaceSensorAsCameraInNewPanoramicView(Sensor sensor);
        void PlaceSensorAsObjectInNewMap(Sensor sensor);
        void ShowAttitudeGraph(Sensor sensor);
        void ShowAccelerationGraph(Sensor sensor);
        void ShowAccelerationLinearNedGraph(Sensor sensor);
        void ShowMagneticGraph(Sensor sensor);
        void ShowAngularRateGraph(Sensor sensor);
        void ShowUncompensatedAngularRateGraph(Sensor sensor);
        void ShowTemperatureGraph(Sensor sensor);
        void ShowPressureGraph(Sensor sensor);
        void ShowLocationGraph(Sensor sensor);
        void ShowAttitudeUncertaintyGraph(Sensor sensor);
        void ShowVelocityGraph(Sensor sensor);
        void ShowGpsStatus(Sensor sensor);
        void ShowGpsStatusRaw(Sensor sensor);
        void ShowInsStatus(Sensor sensor);
        void ShowGpsCompassEstimatedBaseline(Sensor sensor);

        /// <summary>
        /// These take a DataStream and a sourceName instead of a Sensor.
        /// </summary>
        void Show3DView(DataStream dataStream, string sourceName);
        void ShowAttitudeGraph(DataStream dataStream, string sourceName);
        void ShowAccelerationGraph(DataStream dataStream, string sourceName);
        void ShowMagneticGraph(DataStream dataStream, string sourceName);
        void ShowAngularRateGraph(DataStream dataStream, string sourceName);
        void ShowUncompensatedAngularRateGraph(DataStream dataStream, string sourceName);
        void ShowTemperatureGraph(DataStream dataStream, string sourceName);
        void ShowPressureGraph(DataStream dataStream, string sourceName);
        void ShowLocationGraph(DataStream dataStream, string sourceName);
        void ShowVelocityGraph(DataStream dataStream, string sourceName);
        /// <summary>
        /// Being params, the streams may be listed one by one, passed as an array, or left out
        /// altogether.
        /// </summary>
        void ShowAccuracyGraph(string sourceName, params DataStream[] dataStreamsToDisplay);
        void DisplayInsDevelopmentGraphs(DataStream[] dataStreams);

        /// <summary>
        /// There are four hard/soft iron calibration entry points, each for one sensor.
        /// </summary>
        void PerformHardSoftIronCalibration(Sensor sensor);
        void Perform2DHardSoftIronCalibration(Sensor sensor);
        void Perform3DHardSoftIronCalibration(Sensor sensor);
        void Perform3DHardSoftIronCalibrationNew(Sensor sensor);
        void WriteLastComputedHsiParameters(Sensor sensor);
        void RequestSaveSensorConfiguration(Sensor sensor);
        void RequestWriteSensorConfiguration(Sensor sensor);

        /// <summary>
        /// These path actions work on a stored data set rather than on a live sensor.
        /// </summary>
        void PerformActionViewPathOnEarth(IDataSet dataSet);
        void PerformActionPlaybackPathOnEarth(IDataSet dataSet);
    }

    /// <summary>
    /// Graphs is observable, so views can follow graphs being added and removed.
    /// </summary>
    public interface IGraphingSystem : INotifyPropertyChanged
    {
        IObservableCollection<Graph> Graphs { get; }

        /// <summary>The settings all graphs take (colours); not a graph that is shown.</summary>
        Graph GlobalGraphOptions { get; }
        /// <summary>
        /// The dynamic graph types that currently have an assigned graph.
        /// </summary>
        DynamicGraphType[] AssignedDynamicGraphTypes { get; }
        PlottingEngine PlottingEngine { get; set; }

        /// <summary>
        /// Each Create call returns the new Graph. Removal goes either by the graph itself or, for
        /// assigned dynamic graphs, by its type.
        /// </summary>
        Graph CreateNewGraph();
        Graph CreateUnassignedDynamicGraph();
        Graph CreateAssignedDynamicGraph(DynamicGraphType type);
        void RemoveAssignedDynamicGraph(DynamicGraphType type);
        void RemoveGraph(Graph graph);
        void AddDataStreamToGraph(Graph graph, DataStream dataStream);
        void LoadDefaultGraphs();
        void PurgeData();
    }
}
