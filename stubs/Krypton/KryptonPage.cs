// Stand-in for the Krypton Navigator's KryptonPage: a plain panel with a title, a unique name
// (a new GUID unless set) and page flags.
using System;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Navigator
{
    [Flags]
    public enum KryptonPageFlags
    {
        None = 0,
        PageInOverflowBarForOutlookMode = 1,
        DockingAllowWorkspace = 2
    }

    public class KryptonPage : Panel
    {
        public KryptonPage()
        {
        }

        public KryptonPage(string title)
        {
            Text = title;
            TextTitle = title;
        }

        public string TextTitle { get; set; }

        public string UniqueName { get; set; } = Guid.NewGuid().ToString();

        public KryptonPageFlags Flags { get; private set; } = KryptonPageFlags.PageInOverflowBarForOutlookMode | KryptonPageFlags.DockingAllowWorkspace;

        public void ClearFlags(KryptonPageFlags flags)
        {
            Flags &= ~flags;
        }
    }
}
