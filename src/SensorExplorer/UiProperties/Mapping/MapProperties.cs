/*
 * Builds a property-grid panel for one map and keeps it in step both ways. PopulatePropertyGrid
 * appends a General category holding Name and a Camera drop-down, then a Layers category with one
 * boolean per supported layer, and records which grid id belongs to which layer and to the camera.
 * Edits in the grid switch layer visibility or ask the program to add a camera, while renames on
 * the map are pushed back into the Name property. The grid handlers attached during population are
 * detached by UnloadPropertyGrid, which must receive the same grid.
 */
namespace TorteDex.SensorExplorer.UiProperties.Mapping
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using SensorExplorer.Mapping;
    using SensorExplorer.Model.Mapping;
    using SensorExplorer.Model.ProgramSystem;
    using SensorExplorer.Model.Ui.Properties;
    using Gis;
    using VisualHint.SmartPropertyGrid;
    using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
    using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;

    internal class MapProperties : IUiProperties
    {
        protected const string GeneralCategory = "General";

        private readonly IMap _map;
        private readonly IMapSystem _mapSystem;
        private readonly IProgram _program;
        private Property _propertyName;
        private Property _propertyCamera;
        private PropertyGrid _propertyGrid;

        public UiPropertyMode Mode { get{return UiPropertyMode.PropertyGrid;} }
        public Control CustomView { get { throw new System.NotSupportedException(); } }
        public event System.EventHandler RepopulatePropertyGridRequired;

        public void PopulatePropertyGrid(PropertyGrid propertyGrid)
        {
            // When map same map is reselected again, all event handles are lost because the control is
            // completely reset. So just regeneration all the controls.
            _propertyGrid = propertyGrid;
            _propertyGrid.DisplayedValuesNeeded += PropertyGridDisplayedValuesNeeded;

            int tabIndex = 0;
            // One counter supplies every grid id across both categories, so ids never collide:
            // with layers A and B, Name gets 0, Camera 1, A 2 and B 3.
            int propertyIndex = 0;
            PropertyEnumerator pe = _propertyGrid.AppendRootCategory(tabIndex++, GeneralCategory);
            _propertyName = _propertyGrid.AppendManagedProperty(pe, propertyIndex++, "Name", typeof(string), _map.Name, "The map's name.").Property;
            _propertyIdCamera = propertyIndex++;
            // The stored value is only 0 or 1; the text shown for each comes from
            // PropertyGridDisplayedValuesNeeded.
            _propertyCamera = _propertyGrid.AppendManagedProperty(pe, _propertyIdCamera, "Camera", typeof(int), _map.MainCamera==null?0:1, "The camera for the map.").Property;
            _propertyCamera.Feel = _propertyGrid.GetRegisteredFeel("list");

            pe = _propertyGrid.AppendRootCategory(tabIndex++, "Layers");
            Layer[] layers = _map.GetSupportedLayers();
            // Cleared before refilling because Dictionary.Add throws on a duplicate key when the
            // same map is populated again.
            _mapPropIndexToLayer.Clear();
            foreach (var layer in layers)
            {
                var visible = _map.IsLayerVisible(layer);

                _mapPropIndexToLayer.Add(propertyIndex, layer);
                propertyGrid.AppendManagedProperty(pe, propertyIndex++, layer.Name, typeof(bool), visible, "Toggle's this layer's visibility.");
            }

            _propertyGrid.PropertyChanged += PropertyGridPropertyChanged;
        }

        public void UnloadPropertyGrid(PropertyGrid propertyGrid)
        {
            // Handlers are only removed here; populating twice without unloading in between
            // attaches each handler twice.
            propertyGrid.PropertyChanged -= PropertyGridPropertyChanged;
            propertyGrid.DisplayedValuesNeeded -= PropertyGridDisplayedValuesNeeded;
        }

        public void ResyncProperties()
        {
            throw new System.NotSupportedException();
        }

        public MapProperties(IMap map, IMapSystem mapSystem, IProgram program)
        {
            _map = map;
            _mapSystem = mapSystem;
            _program = program;

            // This map subscription is made once per instance and UnloadPropertyGrid does not
            // remove it.
            _map.PropertyChanged += MapPropertyChanged;
        }

        private readonly Dictionary<int, Layer> _mapPropIndexToLayer = new Dictionary<int, Layer>();
        /// <summary>
        /// Starts at -1 so no grid id, which starts at 0, can match it before the grid is
        /// populated.
        /// </summary>
        private int _propertyIdCamera = -1; 

        /// <summary>
        /// Updates map properties based upon map events.
        /// </summary>
        /// <param name="sender">Map that event came from.</param>
        /// <param name="e">Event arguments.</param>
        private void MapPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    // Relies on PopulatePropertyGrid having already set _propertyName; a rename
                    // before that dereferences null.
                    _propertyName.Value.SetValue(_map.Name);
                    break;
                case "IsMapLoaded":
                    // IsMapLoaded and every other property name leave the grid untouched.
                    break;
            }
        }

        private void PropertyGridPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int id = e.PropertyEnum.Property.Id;

            // The layer test and the camera test are separate checks, relying on ids being unique.
            if (_mapPropIndexToLayer.Keys.Contains(id))
            {
                Layer layer = _mapPropIndexToLayer[id];
                bool visible = (bool)e.PropertyEnum.Property.Value.GetValue();
                _map.ToggleLayerVisibility(layer, visible);
            }

            if (id == _propertyIdCamera)
            {
                int camId = (int)e.PropertyEnum.Property.Value.GetValue();
                // Only the second entry, "<Add New Camera...>", acts; choosing 0 changes nothing.
                if (camId == 1)
                {
                    //add new camera
                    _program.AddNewCameraToMap(_map);
                }
            }
        }

        private void PropertyGridDisplayedValuesNeeded(object sender, DisplayedValuesNeededEventArgs e)
        {
            int id = e.PropertyEnum.Property.Id;
            if (id == _propertyIdCamera)
            {
                if (_map.MainCamera == null)
                {
                    // The array alternates stored value and label, and is rebuilt on each request
                    // so the current main camera's name is shown.
                    e.DisplayedValuePairs = new object[] { 0, "No Camera Selected", 1, "<Add New Camera...>" };
                }
                else
                {
                    e.DisplayedValuePairs = new object[] { 0,  _map.MainCamera.Name , 1, "<Add New Camera...>" };
                }
            }
        }
    }
}
