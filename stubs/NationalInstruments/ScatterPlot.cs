// Stand-in for NI Measurement Studio's ScatterPlot (NationalInstruments.UI) and DataConverter
// (NationalInstruments): a line of x/y points on one x and one y axis, drawn by ScatterGraph.
using System;
using System.Drawing;
using System.Globalization;
using NationalInstruments.UI;
using ZedGraph;

namespace NationalInstruments
{
    public static class DataConverter
    {
        /// <summary>Converts a value; a DateTime becomes a double as ZedGraph's date axes count time.</summary>
        public static T Convert<T>(object value)
        {
            if (value is DateTime && typeof(T) == typeof(double))
                return (T)(object)XDate.DateTimeToXLDate((DateTime)value);

            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

namespace NationalInstruments.UI
{
    public class ScatterPlot : IChangeSource
    {
        private Color _lineColor;
        private EventHandler _changed;

        public ScatterPlot(XAxis xAxis, YAxis yAxis)
        {
            XAxis = xAxis;
            YAxis = yAxis;
            Points = new PointPairList();
        }

        event EventHandler IChangeSource.Changed { add { _changed += value; } remove { _changed -= value; } }

        internal XAxis XAxis { get; private set; }

        internal YAxis YAxis { get; private set; }

        internal PointPairList Points { get; private set; }

        public Color LineColor { get { return _lineColor; } set { _lineColor = value; OnChanged(); } }

        public void ClearData()
        {
            Points.Clear();
            OnChanged();
        }

        public void PlotXYAppend(double x, double y)
        {
            Points.Add(x, y);
            OnChanged();
        }

        public void PlotXYAppend(double[] x, double[] y)
        {
            Points.Add(x, y);
            OnChanged();
        }

        private void OnChanged()
        {
            if (_changed != null)
                _changed(this, EventArgs.Empty);
        }
    }
}
