// Stand-in for the maker's TorteDex.Gis.IMap: a map that shows paths and models through a camera,
// with layers that can be shown or hidden.
using System.ComponentModel;
using TorteDex.ComponentModel;
using TorteDex.Gis.GoogleEarth;

namespace TorteDex.Gis
{
    public interface IMap : INotifyPropertyChanged
    {
        string Name { get; }
        bool IsMapLoaded { get; }
        ICamera MainCamera { get; set; }

        void AddPath(GeLargePath path);
        void AddModel(IModel model);

        Layer[] GetSupportedLayers();
        bool IsLayerVisible(Layer layer);
        void ToggleLayerVisibility(Layer layer, bool visible);
    }
}
