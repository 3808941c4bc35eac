// Stand-in for the Krypton Toolkit's panel, button, text box, combo box and data grid: the plain
// Windows Forms controls, coloured by the KryptonManager's palette.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonPanel : Panel, ISupportInitialize
    {
        public KryptonPanel()
        {
            StateCommon = new KryptonState(this);
            KryptonManager.ApplyPalette(this);
        }

        /// <summary>
        /// Color1 set here is the panel's back colour in place of the palette's.
        /// </summary>
        public KryptonState StateCommon { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class KryptonButton : Button
    {
        public KryptonButton()
        {
            Values = new ButtonValues(this);
            FlatStyle = FlatStyle.Flat;
            KryptonManager.ApplyPalette(this);
        }

        public ButtonValues Values { get; private set; }
    }

    public class KryptonTextBox : TextBox
    {
        public KryptonTextBox()
        {
            StateCommon = new KryptonState(this);
        }

        public KryptonState StateCommon { get; private set; }
    }

    public class KryptonComboBox : ComboBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class KryptonDataGridView : DataGridView
    {
        public KryptonDataGridView()
        {
            DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            KryptonManager.ApplyPalette(this);
        }
    }

    public class KryptonDataGridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
    }
}
