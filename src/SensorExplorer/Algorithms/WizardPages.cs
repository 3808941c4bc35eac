/*
 * A TabControl that answers window message 0x1328 itself with result 1 at run time; in the
 * designer, and for every other message, base handling applies.
 */
using System;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Algorithms
{
    /// <summary>The <see cref="TabControl"/> used by the wizard view.</summary>
    internal class WizardPages : TabControl
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x1328 && !DesignMode)
            {
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
