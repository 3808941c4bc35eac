// Stand-in for the native 3D view library's GraphicsWindow: the drawing surface of a window handle.
// Views render into its back buffer (a bitmap) while it is current; SwapBuffers shows the buffer in the window.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace vnse
{
    public class GraphicsWindow
    {
        [ThreadStatic]
        private static GraphicsWindow _current;

        private Control _window;
        private Bitmap _backBuffer;

        /// <summary>The window that views on this thread render into.</summary>
        internal static GraphicsWindow Current
        {
            get { return _current; }
        }

        internal Size WindowSize
        {
            get { return _window.ClientSize; }
        }

        /// <summary>Takes the window of the handle as the drawing surface and makes it current.</summary>
        public void Initialize(IntPtr windowHandle)
        {
            _window = Control.FromHandle(windowHandle);
            MakeCurrent();
        }

        public void MakeCurrent()
        {
            _current = this;
        }

        /// <summary>A drawing surface over the back buffer, which always has the window's size.</summary>
        internal Graphics BeginDraw()
        {
            var size = _window.ClientSize;
            if (_backBuffer == null || _backBuffer.Size != size)
            {
                if (_backBuffer != null)
                {
                    _backBuffer.Dispose();
                }
                _backBuffer = new Bitmap(System.Math.Max(size.Width, 1), System.Math.Max(size.Height, 1));
            }
            return Graphics.FromImage(_backBuffer);
        }

        public void SwapBuffers()
        {
            if (_backBuffer == null)
            {
                return;
            }
            using (var g = _window.CreateGraphics())
            {
                g.DrawImageUnscaled(_backBuffer, 0, 0);
            }
        }
    }
}
