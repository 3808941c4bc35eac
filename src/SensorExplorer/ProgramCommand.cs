/*
 * Lists the program-level commands for recording, saving, loading and importing logged data.
 */
namespace TorteDex.SensorExplorer
{
    //*************************************
    internal enum ProgramCommand
    {
        StartDataRecording,
        StopDataRecording,
        SaveLoggedData,
        LoadLoggedData,
        ImportAsyncDataCatpure
    }

}
