using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.CreateDataStream.BuiltInFunctions
{
    /// <summary>
    /// The details of the Add built-in function: what its inputs must be.
    /// </summary>
    internal class AddBuiltInFunctionView : KryptonPanel
    {
        public AddBuiltInFunctionView()
        {
            Controls.Add(new KryptonWrapLabel
                {
                    Text = "The new data stream is the sum of the input data streams' values. Choose input data streams that carry single numbers, all in the same units.",
                    Dock = DockStyle.Fill,
                    AutoSize = false
                });
        }
    }
}
