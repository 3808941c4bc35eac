// Part of the stand-in for the maker's generated hard/soft-iron estimators: the ellipsoid
// algebra they share.
//
// Magnetic samples B of a sensor turned through all attitudes lie on an ellipsoid
//     a x^2 + b y^2 + c z^2 + 2d xy + 2e xz + 2f yz + 2g x + 2h y + 2i z = 1,
// linear in the 9 parameters p = [a b c d e f g h i]. Its centre is the hard-iron vector and its
// shape gives the soft-iron matrix: a symmetric M with M (B - centre) on a sphere.
using System;
using MathNet.Numerics.LinearAlgebra;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Algorithms.Matlab
{
    internal static class Ellipsoid
    {
        public const int ParameterCount = 9;

        /// <summary>
        /// The row of the linear equation (row . p = 1) that a sample gives.
        /// </summary>
        public static double[] Regressor(double x, double y, double z)
        {
            return new[] { x * x, y * y, z * z, 2 * x * y, 2 * x * z, 2 * y * z, 2 * x, 2 * y, 2 * z };
        }

        /// <summary>
        /// Least-squares parameters of the ellipsoid through the samples.
        /// </summary>
        public static double[] Fit(Vector3[] samples)
        {
            return Fit(samples, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
        }

        /// <summary>
        /// Least-squares fit of only the parameters whose indices are in free; the others stay 0
        /// (e.g. an ellipse in the x-y plane: free = 0, 1, 3, 6, 7).
        /// </summary>
        public static double[] Fit(Vector3[] samples, int[] free)
        {
            if (samples.Length < free.Length)
                throw new ArgumentException(string.Format("At least {0} magnetic measurements are needed, {1} were given.", free.Length, samples.Length));
            var rows = new double[samples.Length][];
            for (var i = 0; i < samples.Length; i++)
            {
                var regressor = Regressor(samples[i].X, samples[i].Y, samples[i].Z);
                rows[i] = new double[free.Length];
                for (var j = 0; j < free.Length; j++)
                    rows[i][j] = regressor[free[j]];
            }
            var a = Matrix<double>.Build.DenseOfRowArrays(rows);
            var ones = Vector<double>.Build.Dense(samples.Length, 1.0);
            var solution = a.QR().Solve(ones);
            var p = new double[ParameterCount];
            for (var j = 0; j < free.Length; j++)
                p[free[j]] = solution[j];
            return p;
        }

        /// <summary>
        /// Writes into softIron the symmetric matrix M and into center the centre c such that
        /// M (B - c) lies on a sphere for every B on the ellipsoid p. M is scaled to determinant 1,
        /// so the sphere's radius is the geometric mean of the ellipsoid's semi-axes.
        /// </summary>
        public static void Extract(double[] p, TorteDex.Maths.LinearAlgebra.Matrix softIron, Vector3 center)
        {
            var q = Matrix<double>.Build.DenseOfArray(new[,]
            {
                { p[0], p[3], p[4] },
                { p[3], p[1], p[5] },
                { p[4], p[5], p[2] }
            });
            var u = Vector<double>.Build.DenseOfArray(new[] { p[6], p[7], p[8] });
            var c = -q.Solve(u);
            var k = 1 + c * (q * c);

            // Square root of the shape matrix q / k; while an estimate is still rough it may not be
            // positive definite, so the magnitudes of its eigenvalues are used.
            var evd = (q / k).Evd(Symmetricity.Symmetric);
            var roots = evd.EigenValues.Map(l => Math.Sqrt(Math.Abs(l.Real)));
            var s = evd.EigenVectors * Matrix<double>.Build.DenseOfDiagonalVector(roots) * evd.EigenVectors.Transpose();
            s /= Math.Pow(roots[0] * roots[1] * roots[2], 1.0 / 3.0);

            for (var r = 0; r < 3; r++)
            {
                center[r] = c[r];
                for (var col = 0; col < 3; col++)
                    softIron[r, col] = s[r, col];
            }
        }
    }
}
