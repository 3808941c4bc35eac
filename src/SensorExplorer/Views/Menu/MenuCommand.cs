/*
 * The jobs the main menu offers; MenuView reports which one was clicked and MenuController does it.
 */
namespace TorteDex.SensorExplorer.Views.Menu
{
    /// <summary>
    /// Each value gets exactly one menu item through MenuView.Item, so SetEnabled finds an item for
    /// every value. A new value needs its own Item call there, or SetEnabled throws.
    /// </summary>
    internal enum MenuCommand
    {
        /// <summary>
        /// File menu jobs.
        /// </summary>
        NewProject,
        OpenProject,
        SaveProject,
        SaveProjectAs,
        Exit,

        /// <summary>
        /// Sensor menu jobs. SensorTerminal and the Tools menu's Terminal are separate commands,
        /// although both items are labelled Terminal.
        /// </summary>
        ConnectSensor,
        DisconnectSensor,
        DisconnectAllSensors,
        SaveSensorConfiguration,
        LoadSensorConfiguration,
        SensorTerminal,

        /// <summary>
        /// View menu jobs; AttitudeGraph through VelocityGraph sit in its Sensor Graphs submenu.
        /// </summary>
        NewDynamicGraph,
        AttitudeGraph,
        AccelerationGraph,
        AccelerationLinearNedGraph,
        MagneticGraph,
        AngularRateGraph,
        UncompensatedAngularRateGraph,
        TemperatureGraph,
        PressureGraph,
        PositionGraph,
        AttitudeUncertaintyGraph,
        VelocityGraph,
        ThreeDView,
        PanoramicView,
        SensorOnNewMap,
        GpsStatus,
        GpsStatusRaw,
        InsStatus,
        GpsCompassEstimatedBaseline,

        /// <summary>
        /// Data menu jobs.
        /// </summary>
        StartRecording,
        StopRecording,
        ViewPathOnEarth,
        PlaybackPathOnEarth,
        CreateDerivedDataStream,
        ShowDataStreamLiveData,
        DeleteAllDataSets,

        /// <summary>
        /// Tools menu jobs. The wizard items above them in that menu are Tool actions, not
        /// commands.
        /// </summary>
        HardSoftIronCalibration,
        TwoDHardSoftIronCalibration,
        ThreeDHardSoftIronCalibration,
        ThreeDHardSoftIronCalibrationNew,
        WriteLastComputedHsiParameters,
        Terminal,
        CrcCalculator,
        DualSensorAlignmentTool,
        Options,

        /// <summary>
        /// Help menu jobs.
        /// </summary>
        HelpContents,
        HelpSupplementFiles,
        About
    }
}
