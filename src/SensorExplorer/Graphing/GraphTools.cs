/*
 * Auto-sizing toolbar of three image-only buttons, laid out by InitializeComponent.
 */
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Graphing
{
    public partial class GraphTools : UserControl
    {
        public GraphTools()
        {
            InitializeComponent();
        }
    }
}
