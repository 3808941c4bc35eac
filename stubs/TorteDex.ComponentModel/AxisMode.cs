// Stand-in for the maker's TorteDex.ComponentModel.AxisMode: how a graph axis gets its range.
namespace TorteDex.ComponentModel
{
    public enum AxisMode
    {
        /// <summary>The range follows the plotted data.</summary>
        Auto,
        /// <summary>The range is the one set on the axis.</summary>
        Manual
    }
}
