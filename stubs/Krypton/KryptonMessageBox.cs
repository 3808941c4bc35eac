// Stand-in for the Krypton Toolkit's KryptonMessageBox: the Windows Forms message box.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public static class KryptonMessageBox
    {
        /// <summary>
        /// Shows the plain Windows Forms box, not Krypton's palette-styled dialog.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
