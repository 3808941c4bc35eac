namespace TorteDex.SensorExplorer.Views.Data.ImportWizard
{
    /// <summary>
    /// The kind of sensor whose asynchronous output an imported file holds.
    /// </summary>
    internal enum AsyncInputSensorType
    {
        Vn100,
        Vn200
    }
}
