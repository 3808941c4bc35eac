/*
 * Shows the item properties of the primary selected element: the rows it puts into a property
 * grid, or its own view. A graph's, data set's, plot's or map's properties are the ones it was
 * registered with; a sensor brings its own; the global graph options (or nothing selected) show
 * the properties all graphs share. The grid is made anew for each element, after the previous
 * element has been unloaded from it, and again when an element asks to be shown anew.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Graphing;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.SensorBanking;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace TorteDex.SensorExplorer.Views.ItemProperty
{
    internal class ItemPropertyView : UserControl
    {
        private readonly GraphingSystem _graphingSystem;
        private readonly ProgramElementsRepository _elementRepo;
        private readonly KryptonLabel _nothingToShow;
        private IUiProperties _shown;
        private PropertyGrid _propertyGrid;
        private object _element;

        public ItemPropertyView(GraphingSystem graphingSystem, SensorSystem sensorSystem, ProgramElementsRepository elementRepo)
        {
            _graphingSystem = graphingSystem;
            _elementRepo = elementRepo;
            _nothingToShow = new KryptonLabel { Text = "The selected item has no properties.", Dock = DockStyle.Top, Padding = new Padding(6) };

            _elementRepo.PrimarySelectedElementChanged += ElementRepoPrimarySelectedElementChanged;
            ShowElement(_elementRepo.PrimarySelectedElement);
        }

        private void ElementRepoPrimarySelectedElementChanged(object sender, SingleValueEventArgs<object> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action)(() => ShowElement(e.Item)));
            }
            else
            {
                ShowElement(e.Item);
            }
        }

        private void ShowElement(object element)
        {
            Unload();
            _element = element;

            var sensor = element as Sensor;
            if (element == null || element == _graphingSystem.GlobalGraphOptions)
            {
                _shown = _graphingSystem.GlobalGraphProperties as IUiProperties;
            }
            else if (sensor != null && sensor.UiProperties != null)
            {
                _shown = sensor.UiProperties;
            }
            else
            {
                _shown = _elementRepo.RetrieveElementUiProperties(element);
            }

            if (_shown == null)
            {
                Controls.Add(_nothingToShow);
                return;
            }

            _shown.RepopulatePropertyGridRequired += ShownRepopulatePropertyGridRequired;
            if (_shown.Mode == UiPropertyMode.CustomView)
            {
                _shown.CustomView.Dock = DockStyle.Fill;
                Controls.Add(_shown.CustomView);
            }
            else
            {
                _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
                Controls.Add(_propertyGrid);
                _shown.PopulatePropertyGrid(_propertyGrid);
            }
        }

        private void Unload()
        {
            Controls.Clear();
            if (_shown == null)
            {
                return;
            }

            _shown.RepopulatePropertyGridRequired -= ShownRepopulatePropertyGridRequired;
            if (_propertyGrid != null)
            {
                _shown.UnloadPropertyGrid(_propertyGrid);
                _propertyGrid.Dispose();
                _propertyGrid = null;
            }
            _shown = null;
        }

        private void ShownRepopulatePropertyGridRequired(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action)(() => ShowElement(_element)));
            }
            else
            {
                ShowElement(_element);
            }
        }
    }
}
