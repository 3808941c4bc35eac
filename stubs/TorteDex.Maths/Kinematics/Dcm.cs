// Stand-in for the maker's TorteDex.Maths.Kinematics.Dcm: a direction cosine matrix, row-major,
// mapping navigation-frame vectors into the body frame (see MConv for the conventions).
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Maths.Kinematics
{
    public class Dcm : Matrix3x3
    {
        public Dcm(double m00, double m01, double m02,
                   double m10, double m11, double m12,
                   double m20, double m21, double m22)
            : base(m00, m01, m02, m10, m11, m12, m20, m21, m22)
        {
        }

        /// <summary>
        /// Copies a 3 x 3 matrix (or another Dcm).
        /// </summary>
        public Dcm(Matrix other)
            : base(other)
        {
        }

        /// <summary>
        /// The identity rotation; a new one on every call.
        /// </summary>
        public static Dcm NoRotation
        {
            get { return new Dcm(1, 0, 0, 0, 1, 0, 0, 0, 1); }
        }

        /// <summary>
        /// The product this * rhs.
        /// </summary>
        public Dcm Multiply(Dcm rhs)
        {
            var result = new Dcm(0, 0, 0, 0, 0, 0, 0, 0, 0);
            for (var r = 0; r < 3; r++)
                for (var c = 0; c < 3; c++)
                    for (var k = 0; k < 3; k++)
                        result[r, c] += this[r, k] * rhs[k, c];
            return result;
        }

        /// <summary>
        /// The product this * v of a vector of 3 elements.
        /// </summary>
        public Vector3 Multiply(Vector v)
        {
            var result = new Vector3();
            for (var r = 0; r < 3; r++)
                for (var k = 0; k < 3; k++)
                    result[r] += this[r, k] * v[k];
            return result;
        }

        public Dcm Transpose()
        {
            return new Dcm(this[0, 0], this[1, 0], this[2, 0],
                           this[0, 1], this[1, 1], this[2, 1],
                           this[0, 2], this[1, 2], this[2, 2]);
        }

        public Matrix3x3 ToMatrix3x3()
        {
            return new Matrix3x3(this);
        }
    }
}
