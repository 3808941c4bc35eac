using System;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer
{
    /// <summary>
    /// Because the AdvancedTerminal control makes heavy use of OpenGL for rendering, we must
    /// make sure that we call on OpenGL to paint before the native .NET Panel class does it
    /// automatically. This class assists in this effort.
    /// 
    /// It is important to note that the Panel class calls SetCursor() (among other things) in
    /// its OnPaint() method. Since the AdvancedTerminal sets the cursor after the Panel's
    /// OnPaint() method, this would cause the cursor to never be set to our custom cursor when
    /// displayed on the Output/Terminal. Therefore, we must take control of that method as well.
    /// </summary>
    class OpenGlPanel : Panel
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaint(e);
                return;
            }
            OnOpenGlPaintNeeded();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaintBackground(e);
                return;
            }
            OnOpenGlPaintNeeded();
        }

        private void OnOpenGlPaintNeeded()
        {
            if (OpenGlPaintNeeded != null)
                OpenGlPaintNeeded(this, EventArgs.Empty);
        }

        public event EventHandler OpenGlPaintNeeded;
    }
}
