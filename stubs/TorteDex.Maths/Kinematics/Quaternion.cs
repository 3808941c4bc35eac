// Stand-in for the maker's TorteDex.Maths.Kinematics.Quaternion: a unit attitude quaternion,
// scalar last (X, Y, Z vector part, W scalar part), Hamilton product (see MConv).
using System;

namespace TorteDex.Maths.Kinematics
{
    public class Quaternion
    {
        public Quaternion(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        /// <summary>
        /// The rotation from rhs to this one: this * conjugate(rhs).
        /// </summary>
        public Quaternion Subtract(Quaternion rhs)
        {
            double x = -rhs.X, y = -rhs.Y, z = -rhs.Z, w = rhs.W;
            return new Quaternion(
                W * x + w * X + Y * z - Z * y,
                W * y + w * Y + Z * x - X * z,
                W * z + w * Z + X * y - Y * x,
                W * w - X * x - Y * y - Z * z);
        }

        /// <summary>
        /// The angle, 0 to 180 degrees, of the single rotation about one axis that this quaternion
        /// describes.
        /// </summary>
        public double ComputePrincipleRotationAngleInDegs()
        {
            var norm = Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            var cosHalf = Math.Min(1.0, Math.Abs(W) / norm);
            return MConv.RadsToDegs(2 * Math.Acos(cosHalf));
        }

        public override string ToString()
        {
            return string.Format("({0:G6}, {1:G6}, {2:G6}, {3:G6})", X, Y, Z, W);
        }
    }
}
