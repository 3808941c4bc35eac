// Stand-in for NI Measurement Studio's Border and BorderDrawArgs (NationalInstruments.UI):
// the frame a control draws around itself or around its plot area.
using System.Drawing;

namespace NationalInstruments.UI
{
    public class Border
    {
        public static readonly Border None = new Border();
        public static readonly Border SolidBlack = new Border(Color.Black);

        private readonly Color _color; // Empty: no frame

        public Border()
        {
        }

        private Border(Color color)
        {
            _color = color;
        }

        public virtual Rectangle GetInnerRectangle(Rectangle outerRectangle)
        {
            return _color.IsEmpty ? outerRectangle : Rectangle.Inflate(outerRectangle, -1, -1);
        }

        public virtual void Draw(object context, BorderDrawArgs args)
        {
            if (_color.IsEmpty)
                return;
            Rectangle r = args.Bounds;
            using (var pen = new Pen(_color))
                args.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
        }
    }

    public class BorderDrawArgs
    {
        public BorderDrawArgs(Graphics graphics, Rectangle bounds)
        {
            Graphics = graphics;
            Bounds = bounds;
        }

        public Graphics Graphics { get; private set; }

        public Rectangle Bounds { get; private set; }
    }
}
