// Stand-in for the native 3D view library's WHsiCalibrationView: a sphere of coloured triangles (the
// calibration zones) turned with the sensor and seen from below, so the zone the sensor now points down
// faces the viewer; drawn with GDI+ into the current GraphicsWindow.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using vnse.Math;

namespace vnse
{
    public class WHsiCalibrationView
    {
        private Face[] _triangles = new Face[0];
        private float[,] _rotation = Scene.Rotation(0, 0, 0);
        private Color _clearColor = Color.Black;
        private Size _viewport;

        public void Initialize()
        {
            SetNumberOfDivisions(80);
        }

        public void Resize(int width, int height)
        {
            _viewport = new Size(width, height);
        }

        public void SetClearColor(float red, float green, float blue)
        {
            _clearColor = Scene.ToColor(new vec3f(red, green, blue));
        }

        /// <summary>Rebuilds the sphere of that many triangles: 20·k² from an icosahedron, else 8·k² from an octahedron.</summary>
        public void SetNumberOfDivisions(uint triangles)
        {
            var k = (int)System.Math.Round(System.Math.Sqrt(triangles / 20.0));
            var corners = Icosahedron();
            if (k * k * 20 != triangles)
            {
                corners = Octahedron();
                k = System.Math.Max(1, (int)System.Math.Round(System.Math.Sqrt(triangles / 8.0)));
            }
            var result = new List<Face>();
            foreach (var face in Faces(corners))
            {
                Subdivide(face[0], face[1], face[2], k, result);
            }
            _triangles = result.ToArray();
        }

        public void SetAllTriangleColor(vec3f color)
        {
            foreach (var triangle in _triangles)
            {
                triangle.Color = Scene.ToColor(color);
            }
        }

        public void SetTriangleColor(uint triangleId, vec3f color)
        {
            _triangles[triangleId].Color = Scene.ToColor(color);
        }

        /// <summary>The outward normal of each triangle in body axes, indexed by triangle id.</summary>
        public vec3f[] GetNormals()
        {
            return _triangles.Select(t => t.Normal).ToArray();
        }

        /// <summary>The down direction in body axes for a yaw, pitch and roll in degrees.</summary>
        public vec3f DetermineVectorFromYpr(vec3f ypr)
        {
            var m = Scene.Rotation(ypr.X, ypr.Y, ypr.Z);
            return new vec3f(m[2, 0], m[2, 1], m[2, 2]);
        }

        /// <summary>Turns the sphere to the yaw, pitch and roll in degrees.</summary>
        public void SetRotation(float yaw, float pitch, float roll)
        {
            _rotation = Scene.Rotation(yaw, pitch, roll);
        }

        public void Render()
        {
            var window = GraphicsWindow.Current;
            var viewport = _viewport.IsEmpty ? window.WindowSize : _viewport;
            using (var g = window.BeginDraw())
            {
                g.Clear(_clearColor);
                Scene.DrawFaces(g, viewport, _triangles, _rotation, new vec3f(0, 0, 1), new vec3f(1, 0, 0), 1.1f);
            }
        }

        private static vec3f[] Icosahedron()
        {
            var t = (float)((1 + System.Math.Sqrt(5)) / 2);
            var result = new List<vec3f>();
            foreach (var a in new[] { -1f, 1f })
            {
                foreach (var b in new[] { -t, t })
                {
                    result.Add(new vec3f(0, a, b));
                    result.Add(new vec3f(a, b, 0));
                    result.Add(new vec3f(b, 0, a));
                }
            }
            return result.ToArray();
        }

        private static vec3f[] Octahedron()
        {
            return new[]
            {
                new vec3f(1, 0, 0), new vec3f(-1, 0, 0), new vec3f(0, 1, 0),
                new vec3f(0, -1, 0), new vec3f(0, 0, 1), new vec3f(0, 0, -1)
            };
        }

        /// <summary>The faces of a regular polyhedron: the corner triples whose sides all have the shortest length.</summary>
        private static IEnumerable<vec3f[]> Faces(vec3f[] corners)
        {
            var n = corners.Length;
            var side = corners.Skip(1).Min(c => Distance(corners[0], c));
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                    for (int k = j + 1; k < n; k++)
                        if (IsSide(corners[i], corners[j], side) && IsSide(corners[j], corners[k], side) &&
                            IsSide(corners[i], corners[k], side))
                            yield return new[] { corners[i], corners[j], corners[k] };
        }

        private static bool IsSide(vec3f a, vec3f b, float side)
        {
            return System.Math.Abs(Distance(a, b) - side) < 1e-3f;
        }

        private static float Distance(vec3f a, vec3f b)
        {
            var d = new vec3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
            return (float)System.Math.Sqrt(d.DotProduct(d));
        }

        /// <summary>Splits the face into k² triangles whose corners are pushed out onto the unit sphere.</summary>
        private static void Subdivide(vec3f a, vec3f b, vec3f c, int k, List<Face> result)
        {
            vec3f Point(int i, int j) => Scene.Normalize(new vec3f(
                a.X + (b.X - a.X) * i / k + (c.X - a.X) * j / k,
                a.Y + (b.Y - a.Y) * i / k + (c.Y - a.Y) * j / k,
                a.Z + (b.Z - a.Z) * i / k + (c.Z - a.Z) * j / k));

            for (int i = 0; i < k; i++)
            {
                for (int j = 0; i + j < k; j++)
                {
                    result.Add(Triangle(Point(i, j), Point(i + 1, j), Point(i, j + 1)));
                    if (i + j < k - 1)
                    {
                        result.Add(Triangle(Point(i + 1, j), Point(i + 1, j + 1), Point(i, j + 1)));
                    }
                }
            }
        }

        private static Face Triangle(vec3f a, vec3f b, vec3f c)
        {
            var normal = Scene.Normalize(new vec3f(a.X + b.X + c.X, a.Y + b.Y + c.Y, a.Z + b.Z + c.Z));
            return new Face { Corners = new[] { a, b, c }, Normal = normal, Color = Color.Gray };
        }
    }
}
