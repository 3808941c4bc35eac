/*
 * A page showing an IWindowPage (a 3D or panoramic view): it takes the window page's unique name
 * and control, and its title follows the window page's PageName.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using TorteDex.SensorExplorer.Model.Windowing;

namespace TorteDex.SensorExplorer.Controllers.Windowing
{
    /// <summary>
    /// Hosts the window page's own control, filling the whole page.
    /// </summary>
    internal class WindowPage : KryptonPage
    {
        private readonly IWindowPage _windowPage;

        public WindowPage(IWindowPage windowPage)
        {
            _windowPage = windowPage;
            // The navigator knows this page by the same unique name as the window page.
            UniqueName = windowPage.UniqueName;

            var control = windowPage.DisplayableControl;
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            // The title is set once here. Later changes follow only when the window page
            // implements INotifyPropertyChanged.
            SyncTitle();

            var notifier = windowPage as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += WindowPagePropertyChanged;
            }
        }

        private void WindowPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property leave the title alone.
            if (e.PropertyName == "PageName")
            {
                SyncTitle();
            }
        }

        private void SyncTitle()
        {
            TextTitle = _windowPage.PageName;
            Text = _windowPage.PageName;
        }

        protected override void Dispose(bool disposing)
        {
            var notifier = _windowPage as INotifyPropertyChanged;
            // Unhooking on dispose keeps the window page's event from still calling into this
            // disposed page.
            if (disposing && notifier != null)
            {
                notifier.PropertyChanged -= WindowPagePropertyChanged;
            }
            base.Dispose(disposing);
        }
    }
}
