/*
 * The base of the 3D views: a control whose picture a graphics library draws. Initialize runs once
 * the control has its window handle and Draw on every paint; GraphicsSystemInitializedSuccessfully
 * tells whether Initialize went through. Invalidate may be called from any thread.
 */
using System;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Graphics
{
    public abstract class DrawControl : Control
    {
        protected DrawControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
        }

        public bool GraphicsSystemInitializedSuccessfully { get; private set; }

        protected abstract void Initialize();

        protected abstract void Draw();

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            try
            {
                Initialize();
                GraphicsSystemInitializedSuccessfully = true;
            }
            catch (Exception)
            {
                GraphicsSystemInitializedSuccessfully = false;
            }
        }

        /// <summary>
        /// Invalidates the control on its UI thread, from whichever thread asks (the views' draw threads).
        /// </summary>
        public new void Invalidate()
        {
            try
            {
                if (IsHandleCreated)
                    BeginInvoke((Action)base.Invalidate);
            }
            catch (InvalidOperationException)
            {
                // the handle went away (disposed) after the check
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (GraphicsSystemInitializedSuccessfully)
                Draw();
        }
    }
}
