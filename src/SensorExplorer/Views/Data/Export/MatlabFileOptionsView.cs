/*
 * Options view for the MAT-file export, showing its description alone and offering no choices.
 */
namespace TorteDex.SensorExplorer.Views.Data.Export
{
    internal class MatlabFileOptionsView : DataExportOptionsView
    {
        public MatlabFileOptionsView()
            : base("A MATLAB MAT-file with a matrix per data stream: the time in seconds in the first column, the values in the others.")
        {
        }
    }
}
