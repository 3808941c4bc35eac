// Stand-in for the maker's TorteDex.Common.Range: a closed interval of doubles (a graph axis range).
namespace TorteDex.Common
{
    public class Range
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }

        public Range(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }
    }
}
