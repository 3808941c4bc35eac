// Stand-in for the maker's TorteDex.ComponentModel.ICamera: a named point of view (the map cameras).
namespace TorteDex.ComponentModel
{
    public interface ICamera
    {
        string Name { get; }
    }
}
