/*
 * Builds a Krypton navigator page that creates one T with its parameterless constructor, docks it
 * to fill the page and exposes it as Control.
 */
#region

using ComponentFactory.Krypton.Navigator;
using System.Windows.Forms;

#endregion

namespace TorteDex.SensorExplorer.Windows
{
    class KryptonPageWrapper<T> : KryptonPage where T : Control, new()
    {
        public T Control { get; private set; }

        public KryptonPageWrapper()
        {
            Control = new T();
            Control.Dock = DockStyle.Fill;
            Controls.Add(Control);
        }

    }
}
