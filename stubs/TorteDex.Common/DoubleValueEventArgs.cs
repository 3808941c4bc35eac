// Stand-in for the maker's TorteDex.Common.DoubleValueEventArgs<T1, T2>: event data of two values.
using System;

namespace TorteDex.Common
{
    public class DoubleValueEventArgs<T1, T2> : EventArgs
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public DoubleValueEventArgs(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
