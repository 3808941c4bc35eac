// Stand-in for the maker's MagneticHardSoftIronCalibration: estimates the hard- and soft-iron
// compensation of a magnetometer from readings taken while the sensor is turned every way. It
// fits an ellipsoid (m - B)' A (m - B) = 1 to the magnetic readings by least squares; the soft-iron
// matrix C = A^(1/2) scaled to keep the mean field strength, so that C (m - B) lies on a sphere.
using System;
using System.Collections.Generic;

namespace TorteDex.Devices
{
    public class MagneticHardSoftIronCalibration
    {
        public enum Status { Complete, Incomplete }

        /// <summary>
        /// A reading is kept only this far (relative to the field) from the last one kept, so that
        /// holding the sensor still adds nothing.
        /// </summary>
        private const double MinimumRelativeChange = 0.02;

        private readonly List<double[]> _magnetic = new List<double[]>();
        private double[] _calibrationParameters;

        public MagneticHardSoftIronCalibration()
        {
            NumberOfMeasurements = 100;
        }

        public int NumberOfMeasurements { get; set; }

        public int PercentComplete
        {
            get { return Math.Min(100, _magnetic.Count * 100 / NumberOfMeasurements); }
        }

        public Status CalibrationStatus
        {
            get { return _magnetic.Count >= NumberOfMeasurements ? Status.Complete : Status.Incomplete; }
        }

        /// <summary>
        /// C row by row (9 values), then B (3); null before GetCalibrationParameters.
        /// </summary>
        public IList<double> CalibrationParameters
        {
            get { return _calibrationParameters; }
        }

        /// <param name="reading">Magnetic (3), acceleration (3) and angular rate (3); only the magnetic part is used.</param>
        public void AddReading(double[] reading)
        {
            if (CalibrationStatus == Status.Complete)
                return;
            var m = new[] { reading[0], reading[1], reading[2] };
            if (_magnetic.Count > 0)
            {
                var last = _magnetic[_magnetic.Count - 1];
                if (Distance(m, last) < MinimumRelativeChange * Norm(last))
                    return;
            }
            _magnetic.Add(m);
        }

        /// <param name="firmwareVersion">The sensor's firmware, kept with the result by the caller.</param>
        public double[] GetCalibrationParameters(string firmwareVersion)
        {
            // Least squares for p in a x^2 + b y^2 + c z^2 + 2d xy + 2e xz + 2f yz + 2g x + 2h y + 2i z = 1.
            var normal = new double[9, 10];
            foreach (var m in _magnetic)
            {
                double x = m[0], y = m[1], z = m[2];
                var row = new[] { x * x, y * y, z * z, 2 * x * y, 2 * x * z, 2 * y * z, 2 * x, 2 * y, 2 * z };
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                        normal[i, j] += row[i] * row[j];
                    normal[i, 9] += row[i];
                }
            }
            double[] p = Solve(normal);
            var quadric = new[,] { { p[0], p[3], p[4] }, { p[3], p[1], p[5] }, { p[4], p[5], p[2] } };
            var linear = new[] { p[6], p[7], p[8] };

            // Centre B = -Q^-1 v; then (m - B)' Q (m - B) = 1 + B' Q B.
            var inverse = Invert(quadric);
            var b = new double[3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    b[i] -= inverse[i, j] * linear[j];
            double k = 1;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    k += b[i] * quadric[i, j] * b[j];

            // A = Q / k = V diag(l) V'; C = r V diag(sqrt l) V' with r = (l1 l2 l3)^(-1/6).
            double[] eigenvalues;
            double[,] vectors = Eigen(quadric, out eigenvalues);
            double scale = 1;
            for (int i = 0; i < 3; i++)
            {
                eigenvalues[i] /= k;
                scale *= eigenvalues[i];
            }
            scale = Math.Pow(scale, -1.0 / 6);
            var result = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    for (int e = 0; e < 3; e++)
                        result[3 * i + j] += scale * vectors[i, e] * Math.Sqrt(eigenvalues[e]) * vectors[j, e];
                result[9 + i] = b[i];
            }
            _calibrationParameters = result;
            return result;
        }

        private static double Norm(double[] v)
        {
            return Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
        }

        private static double Distance(double[] a, double[] b)
        {
            return Norm(new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] });
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting of an n x (n + 1) augmented matrix.
        /// </summary>
        private static double[] Solve(double[,] a)
        {
            int n = a.GetLength(0);
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < n; row++)
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                        pivot = row;
                for (int c = 0; c <= n; c++)
                {
                    double t = a[col, c];
                    a[col, c] = a[pivot, c];
                    a[pivot, c] = t;
                }
                for (int row = 0; row < n; row++)
                {
                    if (row == col)
                        continue;
                    double f = a[row, col] / a[col, col];
                    for (int c = col; c <= n; c++)
                        a[row, c] -= f * a[col, c];
                }
            }
            var x = new double[n];
            for (int i = 0; i < n; i++)
                x[i] = a[i, n] / a[i, i];
            return x;
        }

        private static double[,] Invert(double[,] m)
        {
            var inverse = new double[3, 3];
            for (int col = 0; col < 3; col++)
            {
                var a = new double[3, 4];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        a[i, j] = m[i, j];
                    a[i, 3] = i == col ? 1 : 0;
                }
                var x = Solve(a);
                for (int i = 0; i < 3; i++)
                    inverse[i, col] = x[i];
            }
            return inverse;
        }

        /// <summary>
        /// Jacobi rotations of a symmetric 3 x 3 matrix: the eigenvalues, and the eigenvectors as
        /// the columns of the result.
        /// </summary>
        private static double[,] Eigen(double[,] m, out double[] eigenvalues)
        {
            var a = (double[,])m.Clone();
            var v = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            for (int sweep = 0; sweep < 50; sweep++)
            {
                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (Math.Abs(a[p, q]) < 1e-300)
                            continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - s * vkq;
                            v[k, q] = s * vkp + c * vkq;
                        }
                    }
                }
            }
            eigenvalues = new[] { a[0, 0], a[1, 1], a[2, 2] };
            return v;
        }
    }
}
