// Stand-in for the maker's TorteDex.Gis.IModel: an object placed on a map at a location and attitude.
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.Navigation;

namespace TorteDex.Gis
{
    public interface IModel
    {
        Location Location { get; set; }
        Attitude Attitude { get; set; }
    }
}
