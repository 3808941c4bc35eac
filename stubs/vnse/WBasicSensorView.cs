// Stand-in for the native 3D view library's WBasicSensorView: draws the sensor as a box turned by the set
// yaw/pitch/roll, with the given text lines, into the current GraphicsWindow. The box faces are coloured by
// body axis: front (+x) orange, right (+y) green, bottom (+z) blue, the opposite faces grey.
using System.Drawing;
using vnse.Math;

namespace vnse
{
    public class WBasicSensorView
    {
        private static readonly float[] HalfSize = { 1.0f, 0.8f, 0.3f };
        private readonly vec3f _eye;
        private Face[] _box;
        private float[,] _rotation = Scene.Rotation(0, 0, 0);
        private string[] _text = new string[0];
        private Size _viewport;
        private readonly Font _font = new Font(FontFamily.GenericSansSerif, 14f, GraphicsUnit.Pixel);

        /// <summary>
        /// A view of the sensor model in the file, seen from the camera position (x right, y up, z towards the
        /// viewer when the sensor points north). The stand-in has no model loader and draws a box instead.
        /// </summary>
        public WBasicSensorView(string modelFile, int cameraX, int cameraY, int cameraZ)
        {
            _eye = new vec3f(-cameraZ, cameraX, -cameraY);
        }

        /// <summary>The renderer draws text itself, so callers need no text label of their own.</summary>
        public static bool IsOnlyOpenGlV11()
        {
            return false;
        }

        public void Initialize()
        {
            _box = new[]
            {
                Side(0, 1, Color.FromArgb(230, 110, 40)), Side(0, -1, Color.Silver),
                Side(1, 1, Color.FromArgb(80, 180, 80)), Side(1, -1, Color.Silver),
                Side(2, 1, Color.FromArgb(70, 120, 220)), Side(2, -1, Color.Silver)
            };
        }

        /// <summary>The stand-in draws the same box for every sensor model.</summary>
        public void SensorTypeDetermined(int type)
        {
        }

        public void Resize(int width, int height)
        {
            _viewport = new Size(width, height);
        }

        /// <summary>Turns the box to the yaw, pitch and roll in degrees.</summary>
        public void SetRotation(float yaw, float pitch, float roll)
        {
            _rotation = Scene.Rotation(yaw, pitch, roll);
        }

        public void DisplayText(string[] lines)
        {
            _text = lines;
        }

        public void Render()
        {
            var window = GraphicsWindow.Current;
            var viewport = _viewport.IsEmpty ? window.WindowSize : _viewport;
            using (var g = window.BeginDraw())
            {
                g.Clear(Color.Black);
                Scene.DrawFaces(g, viewport, _box, _rotation, _eye, new vec3f(0, 0, -1), 1.4f);
                for (int i = 0; i < _text.Length; i++)
                {
                    g.DrawString(_text[i], _font, Brushes.White, 8, 8 + i * 20);
                }
            }
        }

        /// <summary>The face of the box whose outward normal is the body axis (0 x, 1 y, 2 z) of the sign.</summary>
        private static Face Side(int axis, int sign, Color color)
        {
            int a = (axis + 1) % 3, b = (axis + 2) % 3;
            int[] aSigns = { -1, 1, 1, -1 }, bSigns = { -1, -1, 1, 1 };
            var corners = new vec3f[4];
            for (int i = 0; i < 4; i++)
            {
                var p = new float[3];
                p[axis] = sign * HalfSize[axis];
                p[a] = aSigns[i] * HalfSize[a];
                p[b] = bSigns[i] * HalfSize[b];
                corners[i] = new vec3f(p[0], p[1], p[2]);
            }
            var n = new float[3];
            n[axis] = sign;
            return new Face { Corners = corners, Normal = new vec3f(n[0], n[1], n[2]), Color = color };
        }
    }
}
