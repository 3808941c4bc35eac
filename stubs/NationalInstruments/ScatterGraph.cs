// Stand-in for NI Measurement Studio's ScatterGraph (NationalInstruments.UI.WindowsForms): a control
// that draws its x and y axes, grid and plots; ZedGraph's GraphPane does the drawing.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZedGraph;

[assembly: InternalsVisibleTo("Graphing.Tests")]

namespace NationalInstruments.UI.WindowsForms
{
    public class ScatterGraph : Control
    {
        private readonly GraphPane _pane = new GraphPane();
        private Border _border = Border.None;
        private Border _plotAreaBorder = Border.SolidBlack;
        private Color _plotAreaColor = Color.White;
        private Rectangle _plotAreaBounds;

        public ScatterGraph()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            XAxes = Watch(new ObservableCollection<XAxis>());
            YAxes = Watch(new ObservableCollection<YAxis>());
            Plots = Watch(new ObservableCollection<ScatterPlot>());

            _pane.IsFontsScaled = false;
            _pane.Title.IsVisible = false;
            _pane.Legend.IsVisible = false;
            _pane.Border.IsVisible = false;
            _pane.Chart.Border.IsVisible = false;
        }

        public event EventHandler PlotAreaBoundsChanged;

        public ObservableCollection<XAxis> XAxes { get; private set; }

        public ObservableCollection<YAxis> YAxes { get; private set; }

        public ObservableCollection<ScatterPlot> Plots { get; private set; }

        public Border Border { get { return _border; } set { _border = value; Invalidate(); } }

        public Border PlotAreaBorder { get { return _plotAreaBorder; } set { _plotAreaBorder = value; Invalidate(); } }

        public Color PlotAreaColor { get { return _plotAreaColor; } set { _plotAreaColor = value; Invalidate(); } }

        /// <summary>The plot area as last drawn, in client coordinates.</summary>
        public Rectangle PlotAreaBounds { get { return _plotAreaBounds; } }

        private ObservableCollection<T> Watch<T>(ObservableCollection<T> parts)
        {
            parts.CollectionChanged += Parts_CollectionChanged;
            return parts;
        }

        private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IChangeSource part in e.OldItems)
                    part.Changed -= Part_Changed;
            if (e.NewItems != null)
                foreach (IChangeSource part in e.NewItems)
                    part.Changed += Part_Changed;
            Invalidate();
        }

        private void Part_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            float fontSize = Font.SizeInPoints * g.DpiY / 72;

            _pane.Rect = Border.GetInnerRectangle(ClientRectangle);
            _pane.Fill = new Fill(BackColor);
            _pane.Chart.Fill = new Fill(PlotAreaColor);
            // Room below the plot area for the x-axis caption drawn at its right edge
            _pane.Margin.Bottom = 10 + (XAxes.Count > 0 ? Font.Height : 0);

            while (_pane.YAxisList.Count < Math.Max(1, YAxes.Count))
                _pane.YAxisList.Add("");
            // Only the first two x axes are drawn, as ZedGraph's XAxis and X2Axis, and a plot goes
            // on X2Axis only when its axis is second in XAxes, so plots on any later x axis fall
            // back to the first; Measurement Studio draws every x axis in the collection.
            for (int i = 0; i < 2; i++)
                Configure(i < XAxes.Count ? XAxes[i] : null, i == 0 ? (ZedGraph.Axis)_pane.XAxis : _pane.X2Axis, fontSize);
            for (int i = 0; i < _pane.YAxisList.Count; i++)
                Configure(i < YAxes.Count ? YAxes[i] : null, _pane.YAxisList[i], fontSize);

            _pane.CurveList.Clear();
            foreach (ScatterPlot plot in Plots)
            {
                var curve = new LineItem("", plot.Points, plot.LineColor.IsEmpty ? ForeColor : plot.LineColor, SymbolType.None);
                curve.IsX2Axis = XAxes.IndexOf(plot.XAxis) == 1;
                curve.YAxisIndex = Math.Max(0, YAxes.IndexOf(plot.YAxis));
                _pane.CurveList.Add(curve);
            }

            _pane.AxisChange(g);
            _pane.Draw(g);

            var plotArea = Rectangle.Round(_pane.Chart.Rect);
            PlotAreaBorder.Draw(this, new BorderDrawArgs(g, Rectangle.Inflate(plotArea, 1, 1)));
            Border.Draw(this, new BorderDrawArgs(g, ClientRectangle));
            if (XAxes.Count > 0)
            {
                // XAxisPosition.RightEdgeHorizontal: the caption ends at the right edge of the axis
                Size size = TextRenderer.MeasureText(XAxes[0].Caption, Font);
                TextRenderer.DrawText(g, XAxes[0].Caption, Font,
                    new Point(plotArea.Right - size.Width, (int)_pane.Rect.Bottom - size.Height - 2), ForeColor);
            }

            if (plotArea != _plotAreaBounds)
            {
                _plotAreaBounds = plotArea;
                if (PlotAreaBoundsChanged != null)
                    PlotAreaBoundsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Gives a ZedGraph axis the caption, range, label format and grid of an axis (none: hidden).</summary>
        private void Configure(Axis axis, ZedGraph.Axis target, float fontSize)
        {
            target.IsVisible = axis != null;
            if (axis == null)
                return;

            AxisDivisions divisions = axis.MajorDivisions;
            target.Title.Text = axis.Caption;
            // An x axis gets no ZedGraph title: OnPaint draws the first x axis's caption itself,
            // so a second x axis shows no caption in this stub, while Measurement Studio shows the
            // caption of each axis.
            target.Title.IsVisible = !(axis is XAxis);
            target.Type = divisions.LabelFormat != null ? AxisType.Date : AxisType.Linear;
            target.Scale.FormatAuto = true;
            if (divisions.LabelFormat != null)
                target.Scale.Format = divisions.LabelFormat.Format;

            // A range of no width (as a new axis has) leaves the scale to the data
            double min = axis.Range.Minimum, max = axis.Range.Maximum;
            bool hasWidth = max - min > 1e-12 * Math.Max(1, Math.Abs(max));
            target.Scale.MinAuto = target.Scale.MaxAuto = !hasWidth;
            if (hasWidth)
            {
                target.Scale.Min = min;
                target.Scale.Max = max;
            }

            target.MajorGrid.IsVisible = divisions.GridVisible;
            target.MajorGrid.IsZeroLine = false;
            target.MajorGrid.Color = divisions.GridColor;
            target.MajorGrid.DashOn = 4;
            target.MajorGrid.DashOff = divisions.GridLineStyle == LineStyle.Dash ? 4 : 0;

            target.Color = ForeColor;
            target.MajorTic.Color = target.MinorTic.Color = ForeColor;
            foreach (FontSpec font in new[] { target.Scale.FontSpec, target.Title.FontSpec })
            {
                font.Family = Font.FontFamily.Name;
                font.Size = fontSize;
                font.IsBold = false;
                font.FontColor = ForeColor;
            }
        }
    }
}
