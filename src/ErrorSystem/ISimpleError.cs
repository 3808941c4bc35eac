namespace TorteDex.SensorExplorer.Model
{
    /// <summary>
    /// The service through which parts of the program report an error to the user.
    /// </summary>
    public interface ISimpleError
    {
        void ReportSimpleError(object sender, string errorMessage);
    }
}
