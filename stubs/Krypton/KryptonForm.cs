// Stand-in for the Krypton Toolkit's KryptonForm: a plain Windows Forms form.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
    }
}
