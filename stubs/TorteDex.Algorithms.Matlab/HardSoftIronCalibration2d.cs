// Stand-in for the maker's generated 2D hard/soft-iron estimator
// (TorteDex.Algorithms.Matlab.HardSoftIronCalibration2d).
//
// For a sensor that can only be turned about its vertical axis (a vehicle, a platform that may rock
// a little) the magnetic samples, turned level with each sample's pitch and roll, lie on an ellipse
// in the x-y plane. ComputeHsi fits that ellipse (the x-y part of the ellipsoid of Ellipsoid) and
// gives the soft-iron matrix M and hard-iron vector v with M (B - v) on a circle: the x-y block of
// M has determinant 1, and z is left as it is (M[2,2] = 1, v[2] = 0), since turning about one axis
// does not show it. The location belongs to the generated interface; this fit does not need it.
// ShouldKeepMeasurement picks the samples to fit: one each time the heading has turned far enough,
// while the sensor stays in the plane it started turning in.
using System;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Algorithms.Matlab
{
    public static class HardSoftIronCalibration2d
    {
        /// <summary>
        /// Parameters of the ellipse a x^2 + b y^2 + 2d xy + 2g x + 2h y = 1 in Ellipsoid's order.
        /// </summary>
        private static readonly int[] EllipseParameters = { 0, 1, 3, 6, 7 };

        /// <summary>
        /// Degrees the heading must turn between two kept samples.
        /// </summary>
        private const double MinHeadingChange = 2.0;

        /// <summary>
        /// Degrees the acceleration may tilt away from that of the first sample.
        /// </summary>
        private const double MaxTilt = 10.0;

        /// <summary>
        /// Fits the magnetic samples; softIron receives M column by column (9 values), hardIron v (3).
        /// </summary>
        public static void ComputeHsi(Vector3[] magnetic, YawPitchRoll[] yawPitchRoll, double latitude, double longitude,
            double[] softIron, double[] hardIron)
        {
            var level = new Vector3[magnetic.Length];
            for (var i = 0; i < magnetic.Length; i++)
                level[i] = MConv.YprToDcm(new YawPitchRoll(0, yawPitchRoll[i].Pitch, yawPitchRoll[i].Roll)).Transpose().Multiply(magnetic[i]);

            var p = Ellipsoid.Fit(level, EllipseParameters);
            var det = p[0] * p[1] - p[3] * p[3];
            if (det <= 0)
                throw new ArgumentException("The magnetic measurements do not lie on an ellipse; turn the sensor through a full circle.");

            // With this z coefficient the ellipsoid's z semi-axis is the geometric mean of the
            // ellipse's, so Ellipsoid.Extract's scaling leaves z unscaled.
            p[2] = Math.Sqrt(det);
            var m = new Matrix(3, 3);
            var v = new Vector3();
            Ellipsoid.Extract(p, m, v);

            for (var col = 0; col < 3; col++)
            {
                hardIron[col] = v[col];
                for (var row = 0; row < 3; row++)
                    softIron[3 * col + row] = m[row, col];
            }
        }

        /// <param name="count">The number of samples kept so far; the first sample is always kept.</param>
        /// <param name="gravityVector">Kept between calls: the acceleration of the first sample.</param>
        /// <param name="deltaTheta">Kept between calls: the heading (degrees) of the last sample kept.</param>
        public static bool ShouldKeepMeasurement(double[] magnetic, double[] acceleration, double[] angularRate,
            double[] yawPitchRollInDegs, int count, double[] gravityVector, double[] deltaTheta)
        {
            if (count == 0)
            {
                Array.Copy(acceleration, gravityVector, 3);
                deltaTheta[0] = yawPitchRollInDegs[0];
                return true;
            }

            if (AngleInDegs(acceleration, gravityVector) > MaxTilt)
                return false;

            var turned = Math.Abs(yawPitchRollInDegs[0] - deltaTheta[0]) % 360.0;
            if (Math.Min(turned, 360.0 - turned) < MinHeadingChange)
                return false;

            deltaTheta[0] = yawPitchRollInDegs[0];
            return true;
        }

        private static double AngleInDegs(double[] a, double[] b)
        {
            double dot = 0, na = 0, nb = 0;
            for (var i = 0; i < 3; i++)
            {
                dot += a[i] * b[i];
                na += a[i] * a[i];
                nb += b[i] * b[i];
            }
            if (na == 0 || nb == 0)
                return 180.0;
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, dot / Math.Sqrt(na * nb)))) * 180.0 / Math.PI;
        }
    }
}
