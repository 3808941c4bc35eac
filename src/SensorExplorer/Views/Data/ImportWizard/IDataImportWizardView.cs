namespace TorteDex.SensorExplorer.Views.Data.ImportWizard
{
    /// <summary>
    /// The choices the user made in the import wizard.
    /// </summary>
    internal interface IDataImportWizardView
    {
        string ImportFilePath { get; }

        ImportFileType SelectedImportFileType { get; }

        /// <summary>
        /// The key, in the dictionary the wizard was made with, of the chosen internal file type.
        /// </summary>
        object SelectedTorteDexInternalFileType { get; }

        AsyncInputSensorType SelectedAsyncInputSensorType { get; }

        /// <summary>
        /// The rate, in Hz, at which the imported samples were taken.
        /// </summary>
        int SelectedAsyncCaptureFrequency { get; }

        /// <summary>
        /// Shows the sensors the data log to import holds.
        /// </summary>
        void GetSensorAssignments();
    }
}
