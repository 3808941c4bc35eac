// Stand-in for the maker's generated 3D hard/soft-iron estimator
// (TorteDex.Algorithms.Matlab.HardSoftIronCalibration3d).
//
// The state x0 holds the 9 ellipsoid parameters (see Ellipsoid); p0 is their 9 x 9 covariance,
// row-major. RunFilterStep is one recursive least-squares step with a magnetic sample; BulkProcess
// fits all samples at once. The results are a symmetric soft-iron matrix M and a hard-iron
// vector v: with forceVersion 2 the compensation is M (B - v), with forceVersion 1 (older
// firmware) it is M B - v. The gravity vector, the attitudes and the location belong to the
// generated interface; this fit needs the magnetic samples only.
using System;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Algorithms.Matlab
{
    public static class HardSoftIronCalibration3d
    {
        private const double InitialVariance = 1e4;
        private const double StandardGravity = 9.80665;

        public static int X0Size
        {
            get { return Ellipsoid.ParameterCount; }
        }

        public static int P0Size
        {
            get { return Ellipsoid.ParameterCount * Ellipsoid.ParameterCount; }
        }

        /// <summary>
        /// Starts from the unit sphere about the origin (no compensation) with a wide covariance.
        /// </summary>
        public static void Initialize(double[] x0, double[] p0)
        {
            var n = Ellipsoid.ParameterCount;
            Array.Clear(x0, 0, n);
            Array.Clear(p0, 0, n * n);
            for (var i = 0; i < 3; i++)
                x0[i] = 1.0;
            for (var i = 0; i < n; i++)
                p0[i * n + i] = InitialVariance;
        }

        /// <summary>
        /// One recursive least-squares step with the magnetic sample mag: the new state goes to
        /// newX0, and p0 is updated in place.
        /// </summary>
        public static void RunFilterStep(double[] mag, double[] gravity, double[] x0, double[] p0, double[] newX0)
        {
            var n = Ellipsoid.ParameterCount;
            var phi = Ellipsoid.Regressor(mag[0], mag[1], mag[2]);

            var pPhi = new double[n];
            double innovation = 1.0, denominator = 1.0;
            for (var i = 0; i < n; i++)
            {
                for (var j = 0; j < n; j++)
                    pPhi[i] += p0[i * n + j] * phi[j];
                innovation -= phi[i] * x0[i];
            }
            for (var i = 0; i < n; i++)
                denominator += phi[i] * pPhi[i];

            for (var i = 0; i < n; i++)
            {
                newX0[i] = x0[i] + pPhi[i] / denominator * innovation;
                for (var j = 0; j < n; j++)
                    p0[i * n + j] -= pPhi[i] * pPhi[j] / denominator;
            }
        }

        /// <summary>
        /// The soft-iron matrix and hard-iron vector of the state x0.
        /// </summary>
        public static void ExtractHsi(double[] x0, Matrix hsiM, Vector3 hsiV)
        {
            Ellipsoid.Extract(x0, hsiM, hsiV);
        }

        /// <summary>
        /// The gravity vector (pointing down, m/s^2) in the body frame of the attitude
        /// yawPitchRoll ([yaw, pitch, roll] in degrees).
        /// </summary>
        public static void ComputeGravityFromYpr(double[] yawPitchRoll, double[] gravity)
        {
            var dcm = MConv.YprToDcm(new YawPitchRoll(yawPitchRoll[0], yawPitchRoll[1], yawPitchRoll[2]));
            for (var i = 0; i < 3; i++)
                gravity[i] = dcm[i, 2] * StandardGravity;
        }

        /// <summary>
        /// Fits all magnetic samples at once.
        /// </summary>
        public static void BulkProcess(Vector3[] mags, YawPitchRoll[] yprs, double latitude, double longitude,
            Matrix hsiM, Vector3 hsiV, int forceVersion)
        {
            var center = new Vector3();
            Ellipsoid.Extract(Ellipsoid.Fit(mags), hsiM, center);
            for (var r = 0; r < 3; r++)
            {
                hsiV[r] = center[r];
                if (forceVersion == 1)
                    hsiV[r] = hsiM[r, 0] * center[0] + hsiM[r, 1] * center[1] + hsiM[r, 2] * center[2];
            }
        }
    }
}
