// Stand-in for the maker's DateTimePrecise: the current time with the resolution of a Stopwatch
// instead of the system clock's tick. It sits in the root namespace TorteDex because src/ names it
// without a using directive from TorteDex.SensorExplorer.*.
using System;
using System.Diagnostics;

namespace TorteDex
{
    public static class DateTimePrecise
    {
        private static readonly DateTime Start = DateTime.Now;
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        public static DateTime Now
        {
            get { return Start.AddTicks(Clock.Elapsed.Ticks); }
        }
    }
}
