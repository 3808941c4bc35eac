using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// The options of one export format, shown in the export wizard.
    /// </summary>
    internal class DataExportOptionsView : KryptonPanel
    {
        public DataExportOptionsView(string description)
        {
            Dock = DockStyle.Fill;
            Controls.Add(new KryptonWrapLabel { Text = description, Dock = DockStyle.Top, AutoSize = false, Height = 40 });
        }

        /// <summary>
        /// Raised when the user changes a choice, so that the preview can follow.
        /// </summary>
        public event EventHandler OptionsChanged;

        protected void OnOptionsChanged()
        {
            if (OptionsChanged != null)
                OptionsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds a control below the ones already there.
        /// </summary>
        protected void AddBelow(Control control)
        {
            control.Dock = DockStyle.Top;
            Controls.Add(control);
            control.BringToFront();
        }
    }
}
