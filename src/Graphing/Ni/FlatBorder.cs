/*
 * Draws a solid one-pixel border in LineColor, black by default, and reports an inner rectangle
 * one pixel smaller on every side so that content stays clear of the line.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using NationalInstruments.UI;

namespace TorteDex.Graphing.Ni
{
    class FlatBorder : Border
    {
        public Color LineColor { get; set; }
        public FlatBorder()
        {
            LineColor = Color.Black;
        }
        public override Rectangle GetInnerRectangle(Rectangle outerRectangle)
        {
            return Rectangle.Inflate(outerRectangle, -1, -1);
        }
        public override void Draw(object context, BorderDrawArgs args)
        {
            Graphics g = args.Graphics;
            Rectangle r = args.Bounds;
            using (Pen pen = new Pen(LineColor, 1))
            {
                pen.DashStyle = DashStyle.Solid;
                // DrawRectangle with a one-pixel pen also covers the right and bottom edge pixels,
                // so width and height are reduced by one to keep the line inside the bounds.
                g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }
    }
}
