namespace TorteDex.SensorExplorer.Views.Data.ImportWizard
{
    internal enum ImportFileType
    {
        /// <summary>
        /// Asynchronous output lines captured from a sensor.
        /// </summary>
        AsyncData,

        /// <summary>
        /// A data log saved by Sensor Explorer 2.xx.
        /// </summary>
        SensorExplorerDataLog2xx,

        /// <summary>
        /// One of the internal file types the import system lists.
        /// </summary>
        TorteDexInternalFile
    }
}
