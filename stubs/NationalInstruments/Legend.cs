// Stand-in for NI Measurement Studio's Legend (NationalInstruments.UI.WindowsForms) and LegendItem
// (NationalInstruments.UI): a control listing plots, each with a sample of its line and a text.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace NationalInstruments.UI
{
    public enum LegendItemLayoutMode { HorizontalWrap }

    public class LegendItem
    {
        public LegendItem(ScatterPlot source, string text)
        {
            Source = source;
            Text = text;
        }

        internal ScatterPlot Source { get; private set; }

        internal string Text { get; private set; }
    }
}

namespace NationalInstruments.UI.WindowsForms
{
    public class Legend : Control
    {
        private const int Gap = 4;
        private Border _border = Border.None;
        private Size _itemSize = new Size(16, 10);

        public Legend()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Items = new ObservableCollection<LegendItem>();
            Items.CollectionChanged += Items_CollectionChanged;
        }

        public ObservableCollection<LegendItem> Items { get; private set; }

        public Border Border { get { return _border; } set { _border = value; Invalidate(); } }

        public LegendItemLayoutMode ItemLayoutMode { get; set; }

        /// <summary>Size of the line sample drawn before each item's text.</summary>
        public Size ItemSize { get { return _itemSize; } set { _itemSize = value; Invalidate(); } }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (LegendItem item in e.OldItems)
                    ((IChangeSource)item.Source).Changed -= Source_Changed;
            if (e.NewItems != null)
                foreach (LegendItem item in e.NewItems)
                    ((IChangeSource)item.Source).Changed += Source_Changed;
            Invalidate();
        }

        private void Source_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return Arrange(proposedSize.Width, null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Arrange(ClientSize.Width, e.Graphics);
            Border.Draw(this, new BorderDrawArgs(e.Graphics, ClientRectangle));
        }

        /// <summary>
        /// Lays the items out left to right, wrapping at the given width (0: one row), drawing them
        /// when given a Graphics; returns the size they take with the border.
        /// </summary>
        private Size Arrange(int width, Graphics g)
        {
            Rectangle inner = Border.GetInnerRectangle(new Rectangle(0, 0, 100, 100));
            int x = Gap, y = Gap, rowHeight = 0, right = 0;

            foreach (LegendItem item in Items)
            {
                Size text = TextRenderer.MeasureText(item.Text, Font);
                int itemWidth = ItemSize.Width + 2 + text.Width;
                if (width > 0 && x > Gap && x + itemWidth + Gap + 100 - inner.Width > width)
                {
                    x = Gap;
                    y += rowHeight + 2;
                    rowHeight = 0;
                }
                rowHeight = Math.Max(rowHeight, Math.Max(ItemSize.Height, text.Height));

                if (g != null)
                {
                    Color color = item.Source.LineColor.IsEmpty ? ForeColor : item.Source.LineColor;
                    int middle = inner.Y + y + text.Height / 2;
                    using (var pen = new Pen(color, 2))
                        g.DrawLine(pen, inner.X + x, middle, inner.X + x + ItemSize.Width, middle);
                    TextRenderer.DrawText(g, item.Text, Font, new Point(inner.X + x + ItemSize.Width + 2, inner.Y + y), ForeColor);
                }

                right = Math.Max(right, x + itemWidth);
                x += itemWidth + 3 * Gap;
            }

            return new Size(right + Gap + 100 - inner.Width, y + rowHeight + Gap + 100 - inner.Height);
        }
    }
}
