/*
 * The base of the 3D views: a control whose picture a graphics library draws. Initialize runs once
 * the control has its window handle and Draw on every paint; GraphicsSystemInitializedSuccessfully
 * tells whether Initialize went through.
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

        protected override void OnPaint(PaintEventArgs e)
        {
            if (GraphicsSystemInitializedSuccessfully)
                Draw();
        }
    }
}
