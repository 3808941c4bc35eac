namespace TorteDex.SensorExplorer
{
    using System.Windows.Forms;

    using TorteDex.SensorExplorer.Model;

    internal class SaveOpenSystem : ISaveOpen
    {

        /// <summary>
        /// Asks the user for a file name to save to.
        /// </summary>
        /// <returns>Returns null if the user cancelled out of the dialog, otherwise a valid file name.</returns>
        public string AskUserForSaveLocation()
        {
            return this.AskUserForSaveLocation(null);
        }

        /// <summary>
        /// Asks the user for a file name to save to.
        /// </summary>
        /// <param name="filter">Sets the file filter for the save-as dialog box.</param>
        /// <returns>Returns null if the user cancelled out of the dialog, otherwise a valid file name.</returns>
        public string AskUserForSaveLocation(string filter)
        {
            var ofd = new SaveFileDialog();
            if (filter != null)
            {
                ofd.Filter = filter;
                ofd.AddExtension = true;
            }

            // Check to see if the user clicked OK.
            if (ofd.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return ofd.FileName;
        }

        public string AskUserToOpenFile()
        {
            return this.AskUserToOpenFile(null);
        }

        public string AskUserToOpenFile(string filter)
        {
            var ofd = new OpenFileDialog();
            if (filter != null)
            {
                ofd.Filter = filter;
            }

            // Check to see if the user clicked OK.
            if (ofd.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return ofd.FileName;
        }

    }
}
