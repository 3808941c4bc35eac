using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// One export format of the export wizard: its name, its options and its preview.
    /// </summary>
    internal class DataExportViewOption
    {
        public DataExportViewOption(string name, DataExportOptionsView optionsView, Control previewView)
        {
            Name = name;
            OptionsView = optionsView;
            PreviewView = previewView;
        }

        public string Name { get; private set; }

        public DataExportOptionsView OptionsView { get; private set; }

        public Control PreviewView { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
