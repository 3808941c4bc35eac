/*
 * Adapts the generic Axis<T> to native NationalInstruments.UI axes, where T must be double or
 * DateTime. Each ScatterGraph that asks for this axis gets its own native XAxis or YAxis, built on
 * first request and cached per graph, so one logical axis can drive several graphs. Every native
 * axis built is also kept in _allAxes, which carries caption and range changes to all of them.
 * Grid settings are pushed by SyncSettings over the two dictionaries instead.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace TorteDex.Graphing.Ni
{
    internal class NiAxis<T> : Axis<T>
    {
        /// <summary>
        /// Keyed by graph, so repeated requests from the same graph return the same native axis
        /// rather than building another.
        /// </summary>
        private readonly Dictionary<ScatterGraph, XAxis> _nativeGraphXAxes = new Dictionary<ScatterGraph, NationalInstruments.UI.XAxis>();
        private readonly Dictionary<ScatterGraph, YAxis> _nativeGraphYAxes = new Dictionary<ScatterGraph, NationalInstruments.UI.YAxis>();
        /// <summary>
        /// Holds x and y native axes alike; caption and range updates walk this list, while
        /// SyncSettings walks the dictionaries.
        /// </summary>
        private readonly List<NationalInstruments.UI.Axis> _allAxes = new List<NationalInstruments.UI.Axis>();

        #region Types

        private static bool IsTypeDateTime
        {
            get { return (typeof (T) == typeof (DateTime)); }
        }

        private static bool IsTypeDouble
        {
            get { return (typeof(T) == typeof(double)); }
        }
        #endregion

        /// <summary>
        /// GetNativeRange can convert only these two types, so any other T fails here at
        /// construction. _allAxes is still empty, so UpdateNativeRange changes no native axis yet.
        /// </summary>
        public NiAxis()
        {
            if (!IsTypeDateTime && !IsTypeDouble)
                throw new ArgumentException(string.Format("Type of '{0}' is not valid.", typeof (T)));

            UpdateNativeRange();
        }

        /// <summary>
        /// Grid settings are not set here. The GetNative...Axis methods apply them through
        /// SyncSettings after registering the axis. DateTime labels show minutes and seconds.
        /// </summary>
        private void ConfigureNewNativeAxis(NationalInstruments.UI.Axis axis)
        {
            axis.Caption = Caption;
            axis.Range = GetNativeRange();
            
            if (IsTypeDateTime)
                axis.MajorDivisions.LabelFormat = new FormatString(FormatStringMode.DateTime, "mm:ss");
        }

        /// <summary>
        /// Instantiate a new native x-axis and add it to the _allAxes collection.
        /// </summary>
        /// <returns>A new NI x-axis configured to match the NiAxis.</returns>
        private NationalInstruments.UI.XAxis GetNewNativeXAxis()
        {
            var result = new NationalInstruments.UI.XAxis();

            ConfigureNewNativeAxis(result);

            _allAxes.Add(result);
            return result;
        }

        /// <summary>
        /// Instantiate a new native y-axis and add it to the _allAxes collection.
        /// </summary>
        /// <returns>A new NI y-axis configured to match the NiAxis.</returns>
        private YAxis GetNewNativeYAxis()
        {
            var result = new NationalInstruments.UI.YAxis();

            ConfigureNewNativeAxis(result);

            _allAxes.Add(result);
            return result;
        }

        #region GetNative...Axis

        /// <summary>
        /// SyncSettings runs only when a new axis is built, after its dictionary entry exists, so
        /// the new axis gets the grid settings. The axis is not added to the graph's XAxes here;
        /// NiGraph does that.
        /// </summary>
        internal XAxis GetNativeXAxis(ScatterGraph graph)
        {
            if (_nativeGraphXAxes.ContainsKey(graph))
                return _nativeGraphXAxes[graph];

            var result = GetNewNativeXAxis();
            _nativeGraphXAxes[graph] = result;
            SyncSettings();
            return result;
        }

        internal YAxis GetNativeYAxis(ScatterGraph graph)
        {
            if (_nativeGraphYAxes.ContainsKey(graph))
                return _nativeGraphYAxes[graph];

            var result = GetNewNativeYAxis();
            _nativeGraphYAxes[graph] = result;
            SyncSettings();
            return result;
        }
        #endregion

        /// <summary>
        /// Reapplies grid visibility, plus fixed dashed gray grid lines, to every axis in the
        /// dictionaries, not just a new one. Only x-axes also get their caption placed at the right
        /// edge.
        /// </summary>
        private void SyncSettings()
        {
            foreach (var xAxis in _nativeGraphXAxes.Values)
            {
                xAxis.MajorDivisions.GridVisible = DisplayMajorDivisions;
                xAxis.MajorDivisions.GridLineStyle = LineStyle.Dash;
                xAxis.MajorDivisions.GridColor = System.Drawing.Color.Gray;
                xAxis.CaptionPosition = XAxisPosition.RightEdgeHorizontal;
            }

            foreach (var yAxis in _nativeGraphYAxes.Values)
            {
                yAxis.MajorDivisions.GridVisible = DisplayMajorDivisions;
                yAxis.MajorDivisions.GridLineStyle = LineStyle.Dash;
                yAxis.MajorDivisions.GridColor = System.Drawing.Color.Gray;
            }
        }

        #region Overrides
        public override bool DisplayMajorDivisions
        {
            get
            {
                return _displayMajorDivisions;
            }
            set
            {
                // Setting the same value again skips the resync.
                if (_displayMajorDivisions != value)
                {
                    _displayMajorDivisions = value;
                    SyncSettings();
                }
            }
        }
        private bool _displayMajorDivisions = false;

        protected override void OnCaptionChanged()
        {
            base.OnCaptionChanged();

            _allAxes.ForEach(x => x.Caption = Caption);
        }

        protected override void OnRangeChanged()
        {
            base.OnRangeChanged();

            UpdateNativeRange();
        }

        /// <summary>
        /// Casting through object is valid only because the constructor restricted T to these two
        /// types.
        /// </summary>
        private NationalInstruments.UI.Range GetNativeRange()
        {
            if (IsTypeDouble)
            {
                var min = (double)(object)Range.Minimum;
                var max = (double)(object)Range.Maximum;

                // The step to the next double above max: double.Epsilon alone is lost on any
                // non-zero max.
                if (min == max)
                    max += Math.Max(double.Epsilon, Math.Abs(max) * 2.2204460492503131E-16);

                // Worked case: min = max = 5 gives max ≈ 5 + 5 × 2.22e-16; min = max = 0 gives 0 ×
                // 2.22e-16 = 0, so double.Epsilon is used instead.
                return new NationalInstruments.UI.Range(min, max);
            }
            else if (IsTypeDateTime)
            {
                var min = (DateTime)(object)Range.Minimum;
                var max = (DateTime)(object)Range.Maximum;

                // A single-instant range is widened by one 100-nanosecond tick.
                if (min == max)
                    max = max.AddTicks(1);

                return new NationalInstruments.UI.Range(min, max);
            }

            throw new NotImplementedException();
        }

        private void UpdateNativeRange()
        {
            var nr = GetNativeRange();
            _allAxes.ForEach(x => x.Range = nr);
        }
        #endregion
    }
}
