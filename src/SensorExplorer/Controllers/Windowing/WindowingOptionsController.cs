/*
 * Shows the windowing system's theme on the options page and applies the chosen one.
 */
using TorteDex.SensorExplorer.Views.Windowing;
using TorteDex.SensorExplorer.Windowing;

namespace TorteDex.SensorExplorer.Controllers.Windowing
{
    internal class WindowingOptionsController
    {
        private readonly WindowingOptionsView _view;
        private readonly WindowingSystem _windowingSystem;

        public WindowingOptionsController(WindowingOptionsView view, WindowingSystem windowingSystem)
        {
            _view = view;
            _windowingSystem = windowingSystem;
            // The view starts out showing the theme in use.
            _view.SelectedTheme = _windowingSystem.Theme;
        }

        public void SyncOptionsToWindowingSystem()
        {
            // The theme is written back only when the choice differs, so an unchanged option sets
            // nothing on the windowing system.
            if (_windowingSystem.Theme != _view.SelectedTheme)
            {
                _windowingSystem.Theme = _view.SelectedTheme;
            }
        }
    }
}
