/*
 * Wraps a DataStreamCamera behind the property-panel interface while exposing nothing. Populating
 * or unloading a grid leaves it unchanged, and reading Mode or CustomView or calling
 * ResyncProperties throws NotSupportedException, so a caller must not query those on this object.
 */
namespace TorteDex.SensorExplorer.UiProperties.Mapping
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using SensorExplorer.Mapping;
    using SensorExplorer.Model.Ui.Properties;
    using Gis;
    using VisualHint.SmartPropertyGrid;
    using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
    using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;

    internal class DataStreamCameraProperties : IUiProperties
    {
        protected const string GeneralCategory = "General";
        private readonly DataStreamCamera _camera;
        public UiPropertyMode Mode { get { throw new System.NotSupportedException();} }
        public Control CustomView { get { throw new System.NotSupportedException(); } }

        public event System.EventHandler RepopulatePropertyGridRequired;

        public void PopulatePropertyGrid(PropertyGrid propertyGrid)
        {
        }

        public void UnloadPropertyGrid(PropertyGrid propertyGrid)
        { }

        public void ResyncProperties()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Only stores the camera; unlike the map panel, no camera events are subscribed here.
        /// </summary>
        public DataStreamCameraProperties(DataStreamCamera camera)
        {
            _camera = camera;
        }

        /// <summary>
        /// Empty, and kept empty, since PopulatePropertyGrid appends no properties.
        /// </summary>
        private readonly Dictionary<int, Layer> _mapPropIndexToLayer = new Dictionary<int, Layer>();

        private void PropertyGridPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
