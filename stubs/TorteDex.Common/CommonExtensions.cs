// Stand-in for the maker's TorteDex.Common extension methods: IsIn.
using System.Linq;

namespace TorteDex.Common
{
    public static class CommonExtensions
    {
        /// <summary>
        /// Whether self equals one of the given values.
        /// </summary>
        public static bool IsIn<T>(this T self, params T[] values)
        {
            return values.Contains(self);
        }
    }
}
