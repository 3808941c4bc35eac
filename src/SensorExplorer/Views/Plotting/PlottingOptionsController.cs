/*
 * Shows the global graph colours on the plotting options page and applies them; the global graph
 * passes each colour on to every graph.
 */
using TorteDex.SensorExplorer.Graphing;

namespace TorteDex.SensorExplorer.Views.Plotting
{
    internal class PlottingOptionsController
    {
        private readonly PlottingOptionsView _view;
        private readonly GraphingSystem _graphingSystem;

        public PlottingOptionsController(PlottingOptionsView view, GraphingSystem graphingSystem)
        {
            _view = view;
            _graphingSystem = graphingSystem;

            var options = _graphingSystem.GlobalGraphOptions;
            _view.BackgroundColor = options.BackgroundColor;
            _view.TextColor = options.TextColor;
            _view.BorderColor = options.BorderColor;
        }

        public void SyncToPlottingSystem()
        {
            var options = _graphingSystem.GlobalGraphOptions;
            options.BackgroundColor = _view.BackgroundColor;
            options.TextColor = _view.TextColor;
            options.BorderColor = _view.BorderColor;
        }
    }
}
