namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// Lets the user choose the data streams to export, each with its own time column.
    /// </summary>
    internal class IndividualOptionsView : GenericOptionsView
    {
        public IndividualOptionsView()
            : base("Each data stream has its own time column, followed by its values: only the samples the stream has. Choose the data streams to export:")
        {
        }
    }
}
