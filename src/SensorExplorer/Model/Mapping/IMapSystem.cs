using TorteDex.ComponentModel;
using TorteDex.Gis;
using TorteDex.Maths.Navigation;

namespace TorteDex.SensorExplorer.Model.Mapping
{
    public interface IMapSystem
    {
        /// <summary>Creates a map and returns once it has loaded.</summary>
        IMap CreateNewMapAndWaitForLoad();
        ICamera CreateStaticCamera(Location location);
    }
}
