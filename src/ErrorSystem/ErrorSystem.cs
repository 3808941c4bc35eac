using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.ErrorSystem
{
    /// <summary>
    /// Tells the user about errors. One instance serves the whole program (it is registered as its
    /// ISimpleError service); AlertUser can be called from anywhere.
    /// </summary>
    public class ErrorSystem : ISimpleError
    {
        private static readonly ErrorSystem Instance = new ErrorSystem();

        private ErrorSystem()
        {
        }

        public static ErrorSystem GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Shows the message in a message box with an error icon and waits for the user to close it.
        /// </summary>
        public static void AlertUser(string title, string message)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ReportSimpleError(object sender, string errorMessage)
        {
            AlertUser("Error", errorMessage);
        }
    }
}
