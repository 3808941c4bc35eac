/*
 * A page holding any control; its title is the value of the control's property named by
 * pageTitleMember (e.g. "Name").
 */
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;

namespace TorteDex.SensorExplorer.Views.Workspace
{
    internal class SePage : KryptonPage
    {
        public SePage(Control control, string pageTitleMember)
        {
            var titleProperty = control.GetType().GetProperty(pageTitleMember);
            string title = titleProperty == null ? control.Text : titleProperty.GetValue(control, null) as string;

            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            TextTitle = title;
            Text = title;
        }
    }
}
