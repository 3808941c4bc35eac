// Stand-in for the maker's TorteDex.Maths.MathUtil: comparison of values within a tolerance.
namespace TorteDex.Maths
{
    public static class MathUtil
    {
        /// <summary>
        /// True when the two values differ by no more than maxAbsoluteDifference.
        /// </summary>
        public static bool IsSame(double a, double b, double maxAbsoluteDifference)
        {
            return System.Math.Abs(a - b) <= maxAbsoluteDifference;
        }
    }
}
