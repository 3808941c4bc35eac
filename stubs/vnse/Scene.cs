// Stand-in for the native 3D view library's rendering: turns flat faces by a yaw/pitch/roll and draws them
// with GDI+ in an orthographic projection, hiding the faces turned away from the viewer (the bodies are convex).
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using vnse.Math;

namespace vnse
{
    /// <summary>A flat face of a body: its corners and outward normal in body axes (x forward, y right, z down).</summary>
    internal class Face
    {
        public vec3f[] Corners;
        public vec3f Normal;
        public Color Color;
    }

    internal static class Scene
    {
        /// <summary>The body-to-north/east/down rotation of a yaw, pitch and roll in degrees (turned in that order).</summary>
        public static float[,] Rotation(float yaw, float pitch, float roll)
        {
            double y = Conv.Deg2Rad(yaw), p = Conv.Deg2Rad(pitch), r = Conv.Deg2Rad(roll);
            double cy = System.Math.Cos(y), sy = System.Math.Sin(y);
            double cp = System.Math.Cos(p), sp = System.Math.Sin(p);
            double cr = System.Math.Cos(r), sr = System.Math.Sin(r);
            return new[,]
            {
                { (float)(cy * cp), (float)(cy * sp * sr - sy * cr), (float)(cy * sp * cr + sy * sr) },
                { (float)(sy * cp), (float)(sy * sp * sr + cy * cr), (float)(sy * sp * cr - cy * sr) },
                { (float)(-sp), (float)(cp * sr), (float)(cp * cr) }
            };
        }

        public static vec3f Rotate(float[,] m, vec3f v)
        {
            return new vec3f(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                             m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                             m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }

        public static vec3f Normalize(vec3f v)
        {
            var length = (float)System.Math.Sqrt(v.DotProduct(v));
            return new vec3f(v.X / length, v.Y / length, v.Z / length);
        }

        private static vec3f Cross(vec3f a, vec3f b)
        {
            return new vec3f(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// Draws the faces turned by the rotation into a viewport, seen from the direction of eye (north/east/down)
        /// with upHint upwards on the screen; radius is the body's size that fills 80% of the viewport.
        /// </summary>
        public static void DrawFaces(Graphics g, Size viewport, IEnumerable<Face> faces, float[,] rotation,
            vec3f eye, vec3f upHint, float radius)
        {
            var forward = Normalize(new vec3f(-eye.X, -eye.Y, -eye.Z));
            var right = Normalize(Cross(forward, upHint));
            var up = Cross(right, forward);
            var scale = 0.4f * System.Math.Min(viewport.Width, viewport.Height) / radius;
            var centre = new PointF(viewport.Width / 2f, viewport.Height / 2f);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var edge = new Pen(Color.FromArgb(40, 40, 40)))
            {
                foreach (var face in faces)
                {
                    var facing = -Rotate(rotation, face.Normal).DotProduct(forward);
                    if (facing <= 0)
                    {
                        continue;
                    }
                    var points = face.Corners.Select(c => Rotate(rotation, c))
                        .Select(c => new PointF(centre.X + scale * c.DotProduct(right), centre.Y - scale * c.DotProduct(up)))
                        .ToArray();
                    var light = 0.35f + 0.65f * facing;
                    using (var fill = new SolidBrush(Color.FromArgb((int)(face.Color.R * light),
                        (int)(face.Color.G * light), (int)(face.Color.B * light))))
                    {
                        g.FillPolygon(fill, points);
                    }
                    g.DrawPolygon(edge, points);
                }
            }
        }

        public static Color ToColor(vec3f rgb)
        {
            return Color.FromArgb(ToByte(rgb.X), ToByte(rgb.Y), ToByte(rgb.Z));
        }

        private static int ToByte(float value)
        {
            return (int)System.Math.Round(255 * System.Math.Max(0f, System.Math.Min(1f, value)));
        }
    }
}
