/*
 * Lists the user actions a view can report; MainController registers a handler only for SensorCmd,
 * so its dispatcher ignores every other value.
 */
namespace TorteDex.SensorExplorer.User
{
    //************************************
    internal enum UserActionType
    {
        ConnectToSensor,
        DisconnectFromSensor,
        Exit,
        About,
        SetPerspective,
        SetOrthographic,
        ChangeDisplayedObject,
        Website,
        HelpContents,
        SensorCmd,
        Tool,
        Save,
        GraphItemClicked,
        StopDataLogging,
        StartDataLogging,
        Tare,
        TareAll,
        Options
    }
}
