// Stand-in for the Krypton Toolkit's content values and state objects (button.Values.Text,
// label.StateCommon.ShortText.Font, ...): each passes straight through to the plain control.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonValues
    {
        protected readonly Control Owner;

        internal KryptonValues(Control owner)
        {
            Owner = owner;
        }

        public string Text
        {
            get { return Owner.Text; }
            set { Owner.Text = value; }
        }
    }

    public class ButtonValues : KryptonValues
    {
        internal ButtonValues(ButtonBase owner) : base(owner)
        {
        }

        public Image Image
        {
            get { return ((ButtonBase)Owner).Image; }
            set { ((ButtonBase)Owner).Image = value; }
        }
    }

    /// <summary>
    /// A control's common state: its font (through ShortText or Content), text colour and back
    /// colour. A back colour set here overrides the palette's.
    /// </summary>
    public class KryptonState
    {
        private readonly Control _owner;
        private Color _color1;

        internal KryptonState(Control owner)
        {
            _owner = owner;
        }

        public KryptonState ShortText
        {
            get { return this; }
        }

        public KryptonState Content
        {
            get { return this; }
        }

        public Font Font
        {
            get { return _owner.Font; }
            set { _owner.Font = value; }
        }

        public Color TextColor
        {
            get { return _owner.ForeColor; }
            set { _owner.ForeColor = value; }
        }

        public Color Color1
        {
            get { return _color1; }
            set
            {
                _color1 = value;
                _owner.BackColor = value;
            }
        }
    }
}
