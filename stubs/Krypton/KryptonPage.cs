// Stand-in for the Krypton Navigator's KryptonPage: a plain panel.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Navigator
{
    public class KryptonPage : Panel
    {
    }
}
