/*
 * Carries a minimum and a maximum of one type; neither constructor checks their order.
 */
using System;
using NationalInstruments.UI;

namespace TorteDex.Graphing
{
    public class Range<T>
    {
        public T Minimum { get; set; }

        public T Maximum { get; set; }

        public Range()
        {

        }

        public Range(T minimum, T maximum)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }
    }
}
