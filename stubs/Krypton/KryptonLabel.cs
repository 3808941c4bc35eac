// Stand-in for the Krypton Toolkit's labels: KryptonLabel, KryptonWrapLabel and KryptonLinkLabel
// are plain labels on a transparent back (the link label blue, raising LinkClicked on a click);
// the label style sets the font's weight, slant and size.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum LabelStyle
    {
        NormalPanel,
        NormalDataValue,
        BoldControl,
        ItalicControl,
        TitleControl
    }

    public class KryptonLabel : Label
    {
        private LabelStyle _labelStyle;

        public KryptonLabel()
        {
            AutoSize = true;
            BackColor = Color.Transparent;
            Values = new KryptonValues(this);
            StateCommon = new KryptonState(this);
        }

        public KryptonValues Values { get; private set; }

        public KryptonState StateCommon { get; private set; }

        public LabelStyle LabelStyle
        {
            get { return _labelStyle; }
            set
            {
                _labelStyle = value;
                FontStyle style = FontStyle.Regular;
                float size = Font.Size;
                if (value == LabelStyle.BoldControl)
                    style |= FontStyle.Bold;
                else if (value == LabelStyle.ItalicControl)
                    style |= FontStyle.Italic;
                else if (value == LabelStyle.TitleControl)
                {
                    style |= FontStyle.Bold;
                    size *= 1.5f;
                }
                // Real Krypton labels take their fonts from the palette; this stub rebuilds the
                // font from the current size instead, so TitleControl on a 10 pt font gives 15 pt.
                Font = new Font(Font.FontFamily, size, style);
            }
        }
    }

    public class KryptonWrapLabel : KryptonLabel
    {
    }

    public class KryptonLinkLabel : KryptonLabel
    {
        public KryptonLinkLabel()
        {
            ForeColor = Color.Blue;
            Cursor = Cursors.Hand;
        }

        public event EventHandler LinkClicked;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            LinkClicked?.Invoke(this, e);
        }
    }
}
