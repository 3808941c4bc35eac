// Stand-in for the maker's TorteDex.Gis.Layer: a named layer of a map that can be shown or hidden.
namespace TorteDex.Gis
{
    public class Layer
    {
        public string Name { get; private set; }

        internal Layer(string name)
        {
            Name = name;
        }
    }
}
