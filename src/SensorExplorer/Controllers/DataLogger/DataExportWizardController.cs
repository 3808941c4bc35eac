/*
 * The constructor loads each option's current settings into its options view and hooks up that
 * view's change event. Only after that does it give the option list to the view. From then on, a
 * change of selection shows that option and refreshes its preview, and a change of settings
 * refreshes the preview of its own option. An export asks for a file name, then runs the exporter
 * under a wait cursor. Expected failures become an alert and leave the wizard open. On success,
 * the status bar is updated and the view is closed with OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Data.Export;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Controllers.DataLogger
{
    /// <summary>
    /// Runs the export wizard: shows each export format's options and preview, and writes the data
    /// set with the chosen format's exporter to the file the user names.
    /// </summary>
    internal class DataExportWizardController
    {
        private readonly DataExportWizardView _view;
        /// <summary>
        /// Every option passed to the constructor needs a key here. The indexer throws
        /// KeyNotFoundException for a missing one.
        /// </summary>
        private readonly Dictionary<DataExportViewOption, IDataExporter> _exportOptionsMapper;
        private readonly IDataSet _data;
        private readonly IProgram _program;
        private readonly IStatusBarNotify _statusBarNotify;

        public DataExportWizardController(DataExportWizardView view, List<DataExportViewOption> exportOptions,
                                          Dictionary<DataExportViewOption, IDataExporter> exportOptionsMapper, IDataSet data,
                                          IProgram program, ISensorSystem sensorSystem, IStatusBarNotify statusBarNotify, Control mainWindow)
        {
            _view = view;
            _exportOptionsMapper = exportOptionsMapper;
            _data = data;
            _program = program;
            _statusBarNotify = statusBarNotify;

            foreach (var option in exportOptions)
            {
                var shownOption = option;
                _exportOptionsMapper[option].LoadOptions(data, option.OptionsView);
                // Each handler refreshes the preview of the option it was attached for.
                option.OptionsView.OptionsChanged += (s, e) => UpdatePreview(shownOption);
            }

            _view.Text = "Export Data - " + data.Name;
            _view.SelectedOptionChanged += ViewSelectedOptionChanged;
            _view.ExportRequested += ViewExportRequested;
            // The handlers are attached before the view receives the options, so any selection
            // event raised by SetOptions is answered.
            _view.SetOptions(exportOptions);
        }

        private void ViewSelectedOptionChanged(object sender, EventArgs e)
        {
            var option = _view.SelectedOption;
            if (option == null)
                return;

            _view.ShowOption(option);
            UpdatePreview(option);
        }

        private void UpdatePreview(DataExportViewOption option)
        {
            // Only a TabularDataExporter paired with a TabularDataExportPreview gets a preview.
            // For any other pairing, the preview view is left as it is.
            var tabularExporter = _exportOptionsMapper[option] as TabularDataExporter;
            var preview = option.PreviewView as TabularDataExportPreview;
            if (tabularExporter == null || preview == null)
                return;

            try
            {
                preview.ShowRows(tabularExporter.GetRows(_data, option.OptionsView));
            }
            catch (InvalidOperationException)
            {
                // When GetRows throws InvalidOperationException, the preview shows zero rows and
                // the wizard stays usable.
                preview.ShowRows(new string[0][]);
            }
        }

        private void ViewExportRequested(object sender, EventArgs e)
        {
            var option = _view.SelectedOption;
            if (option == null)
                return;

            var exporter = _exportOptionsMapper[option];
            // The file name defaults to the data set's name, and the exporter supplies the file
            // type filter.
            var saveDialog = new SaveFileDialog { Filter = exporter.FileFilter, FileName = _data.Name };
            if (saveDialog.ShowDialog(_view) != DialogResult.OK)
                return;

            try
            {
                _view.Cursor = Cursors.WaitCursor;
                exporter.Export(_data, option.OptionsView, saveDialog.FileName);
            }
            catch (Exception ex)
            {
                // Only I/O, access and invalid-operation failures become an alert. Any other
                // exception is rethrown with its stack trace intact.
                if (!(ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException))
                    throw;
                _program.AlertUser(string.Format("The data could not be exported to '{0}': {1}", saveDialog.FileName, ex.Message), "Export Failed");
                // Returning here keeps the wizard open for another try, and the finally block
                // still resets the cursor.
                return;
            }
            finally
            {
                _view.Cursor = Cursors.Default;
            }

            // This is reached only after a successful export.
            _statusBarNotify.UpdateStatusBar(string.Format("'{0}' exported to {1}", _data.Name, saveDialog.FileName));
            _view.DialogResult = DialogResult.OK;
            _view.Close();
        }
    }
}
