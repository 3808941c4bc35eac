/*
 * A native-layer legend item that adds nothing to its base.
 */
using System.Windows.Forms;

namespace TorteDex.Graphing.Ni
{
    internal class NiLegendItem : LegendItem
    {
        public NiLegendItem(string text, Plot source) : base(text, source)
        {
            
        }
    }
}
