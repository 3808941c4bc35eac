/*
 * What the user chose when asked whether to save the project before it is closed.
 */
namespace TorteDex.SensorExplorer.Views.AskToSaveProjectView
{
    internal enum AskToSaveResult
    {
        Save,
        SaveAs
    }
}
