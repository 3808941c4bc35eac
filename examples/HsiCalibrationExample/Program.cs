// Runs the 3D hard/soft-iron calibration on made-up measurements: a sensor turned through many
// attitudes whose magnetometer sees the earth's field through a known soft-iron matrix D and
// hard-iron offset b (raw = D * field + b). The calibration should return a matrix M and vector v
// with M (raw - v) of one length for every attitude: M * D a multiple of the identity and v = b.
using System;
using System.Collections.Generic;
using System.Linq;
using TorteDex.Algorithms;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;

namespace HsiCalibrationExample
{
    internal static class Program
    {
        private static void Main()
        {
            var softIron = new Matrix3x3(1.20, 0.10, -0.05,
                                         0.10, 0.85, 0.08,
                                        -0.05, 0.08, 1.05);
            var hardIron = new Vector3(0.15, -0.30, 0.08);
            var fieldNed = new Vector3(0.21, 0.02, 0.44); // Gauss
            var gravityNed = new Vector3(0, 0, 9.80665);
            // A fixed seed makes the noise, and so the printed results, the same on every run.
            var noise = new Random(1);

            var cal = new NewMagneticHardSoftIronCalibration(45.5, -122.6, true, new Version(2, 0));
            var raws = new List<Vector3>();
            // There are 12 roll steps (-180 to 150), 7 pitch steps (-75 to 75) and 12 yaw steps (0
            // to 330). That gives 12 × 7 × 12 = 1008 readings.
            for (var roll = -180; roll < 180; roll += 30)
                for (var pitch = -75; pitch <= 75; pitch += 25)
                    for (var yaw = 0; yaw < 360; yaw += 30)
                    {
                        var ypr = new YawPitchRoll(yaw, pitch, roll);
                        var dcm = MConv.YprToDcm(ypr);
                        // The NED field is rotated into the sensor frame for this attitude.
                        var field = dcm.Multiply(fieldNed);
                        var raw = new Vector3();
                        // Each axis is row r of D times the field, plus b[r], plus uniform noise
                        // in [-0.001, 0.001).
                        for (var r = 0; r < 3; r++)
                            raw[r] = softIron[r, 0] * field[0] + softIron[r, 1] * field[1] + softIron[r, 2] * field[2]
                                     + hardIron[r] + (noise.NextDouble() - 0.5) * 0.002;
                        var accel = dcm.Multiply(gravityNed);
                        raws.Add(raw);
                        // Each reading holds twelve values in this order: yaw, pitch, roll, the
                        // raw magnetometer vector, the negated body-frame gravity, and three
                        // zeros.
                        cal.AddReading(new[] { yaw, pitch, roll, raw.X, raw.Y, raw.Z,
                                               -accel.X, -accel.Y, -accel.Z, 0.0, 0.0, 0.0 });
                    }
            // The results are read only after processing has been stopped.
            cal.StopProcessing();

            var p = cal.CalibrationParameters;
            Console.WriteLine("Measurements processed: {0} of {1}", cal.NumberOfMeasurementsProcessed, raws.Count);
            Console.WriteLine("Status: {0}", cal.CalibrationStatus);
            Console.WriteLine();
            PrintMatrix("Made-up soft-iron distortion D", softIron);
            Console.WriteLine("Made-up hard-iron offset b: {0}", hardIron);
            Console.WriteLine();
            // The first nine parameters are taken as M. Parameters 9 to 11 are v.
            var m = new Matrix(3, 3, p.Take(9).ToArray(), true);
            PrintMatrix("Calibration matrix M", m);
            Console.WriteLine("Calibration vector v:       ({0:F4}, {1:F4}, {2:F4})", p[9], p[10], p[11]);
            Console.WriteLine();

            // The product M·D is summed into md by hand with +=, one element at a time.
            var md = new Matrix(3, 3);
            for (var r = 0; r < 3; r++)
                for (var c = 0; c < 3; c++)
                    for (var k = 0; k < 3; k++)
                        md[r, c] += m[r, k] * softIron[k, c];
            PrintMatrix("M * D (a multiple of the identity when M undoes D)", md);

            // For each raw reading, this computes the rows of M (raw - v) and takes its length.
            // When the calibration is right, the minimum and maximum lie close to each other.
            var lengths = raws.Select(raw => new Vector3(
                Enumerable.Range(0, 3).Select(r => Enumerable.Range(0, 3).Sum(c => m[r, c] * (raw[c] - p[9 + c]))).ToArray())
                .ComputeMagnitude()).ToList();
            Console.WriteLine("|M (raw - v)|: {0:F4} to {1:F4} (field strength {2:F4})",
                lengths.Min(), lengths.Max(), fieldNed.ComputeMagnitude());
        }

        /// <summary>
        /// Prints only the top-left 3×3 block, in columns 8 wide with four decimals.
        /// </summary>
        private static void PrintMatrix(string title, Matrix m)
        {
            Console.WriteLine(title + ":");
            for (var r = 0; r < 3; r++)
                Console.WriteLine("    {0,8:F4} {1,8:F4} {2,8:F4}", m[r, 0], m[r, 1], m[r, 2]);
        }
    }
}
