// Stand-in for NI Measurement Studio's axes (NationalInstruments.UI): Axis, XAxis, YAxis with
// caption, range and major divisions, and the Range, FormatString and style enums they use.
// ScatterGraph draws them.
using System;
using System.Drawing;

namespace NationalInstruments.UI
{
    public enum LineStyle { Dash }

    public enum XAxisPosition { RightEdgeHorizontal }

    public enum FormatStringMode { DateTime }

    public class FormatString
    {
        public FormatString(FormatStringMode mode, string format)
        {
            Mode = mode;
            Format = format;
        }

        internal FormatStringMode Mode { get; private set; }

        internal string Format { get; private set; }
    }

    public class Range
    {
        public Range(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Range(DateTime minimum, DateTime maximum)
            : this(DataConverter.Convert<double>(minimum), DataConverter.Convert<double>(maximum))
        {
        }

        internal double Minimum { get; private set; }

        internal double Maximum { get; private set; }
    }

    /// <summary>Raised by the parts of a graph when a change must be redrawn.</summary>
    internal interface IChangeSource
    {
        event EventHandler Changed;
    }

    public class AxisDivisions
    {
        private readonly Axis _axis;
        private FormatString _labelFormat;
        private bool _gridVisible;
        private LineStyle _gridLineStyle;
        private Color _gridColor = Color.Gray;

        internal AxisDivisions(Axis axis)
        {
            _axis = axis;
        }

        public FormatString LabelFormat { get { return _labelFormat; } set { _labelFormat = value; _axis.OnChanged(); } }

        public bool GridVisible { get { return _gridVisible; } set { _gridVisible = value; _axis.OnChanged(); } }

        public LineStyle GridLineStyle { get { return _gridLineStyle; } set { _gridLineStyle = value; _axis.OnChanged(); } }

        public Color GridColor { get { return _gridColor; } set { _gridColor = value; _axis.OnChanged(); } }
    }

    public abstract class Axis : IChangeSource
    {
        private string _caption = "";
        private Range _range = new Range(0, 10);

        protected Axis()
        {
            MajorDivisions = new AxisDivisions(this);
        }

        private EventHandler _changed;

        event EventHandler IChangeSource.Changed { add { _changed += value; } remove { _changed -= value; } }

        public string Caption { get { return _caption; } set { _caption = value; OnChanged(); } }

        public Range Range { get { return _range; } set { _range = value; OnChanged(); } }

        public AxisDivisions MajorDivisions { get; private set; }

        internal void OnChanged()
        {
            if (_changed != null)
                _changed(this, EventArgs.Empty);
        }
    }

    public class XAxis : Axis
    {
        private XAxisPosition _captionPosition;

        public XAxisPosition CaptionPosition { get { return _captionPosition; } set { _captionPosition = value; OnChanged(); } }
    }

    public class YAxis : Axis
    {
    }
}
