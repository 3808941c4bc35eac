/*
 * Checks the hard and soft iron calibration against made-up readings: a known north/east/down
 * field is turned by each yaw, pitch and roll, distorted by the fixed SoftIron matrix and HardIron
 * offset, and fed to the calibration together with gravity turned the same way. The tests expect
 * the twelve calibration parameters (a row-major 3×3 compensation matrix, then the hard iron
 * offset) to undo that distortion. Readings are expected to count only within a gravity range and
 * after enough turning, and the hard iron part to flip sign for some firmware versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteDex.Algorithms;
using TorteDex.Maths;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using Xunit;

namespace Algorithms.Tests
{
    public class NewMagneticHardSoftIronCalibrationTests
    {
        /// <summary>
        /// The distortion the tests expect the calibration to recover: measured = SoftIron · field
        /// + HardIron.
        /// </summary>
        private static readonly double[,] SoftIron = { { 1.2, 0.1, -0.05 }, { 0.1, 0.85, 0.08 }, { -0.05, 0.08, 1.05 } };
        private static readonly double[] HardIron = { 0.15, -0.3, 0.08 };
        private static readonly Vector3 FieldNed = new Vector3(0.21, 0.02, 0.44);

        // A reading as the wizard passes it: yaw, pitch, roll, magnetic (through SoftIron and
        // HardIron), acceleration of the given magnitude, angular rate.
        private static double[] Reading(double yaw, double pitch, double roll, double gravity = 9.80665)
        {
            // Each reading is twelve values: yaw, pitch, roll at 0–2, distorted magnetic at 3–5,
            // acceleration at 6–8 and zero angular rate at 9–11. The field and gravity go from
            // north/east/down into body axes through the same matrix.
            var dcm = MConv.YprToDcm(new YawPitchRoll(yaw, pitch, roll));
            var field = dcm.Multiply(FieldNed);
            var accel = dcm.Multiply(new Vector3(0, 0, -gravity));
            var reading = new List<double> { yaw, pitch, roll };
            for (var r = 0; r < 3; r++)
                reading.Add(SoftIron[r, 0] * field[0] + SoftIron[r, 1] * field[1] + SoftIron[r, 2] * field[2] + HardIron[r]);
            reading.AddRange(accel.ToArray());
            reading.AddRange(new double[3]);
            return reading.ToArray();
        }

        /// <summary>
        /// 12 rolls × 7 pitches (−75 to 75 in steps of 25) × 12 yaws gives 1008 readings spread
        /// over every direction.
        /// </summary>
        private static IEnumerable<double[]> Turning(double gravity = 9.80665)
        {
            for (var roll = -180; roll < 180; roll += 30)
                for (var pitch = -75; pitch <= 75; pitch += 25)
                    for (var yaw = 0; yaw < 360; yaw += 30)
                        yield return Reading(yaw, pitch, roll, gravity);
        }

        private static NewMagneticHardSoftIronCalibration NewCalibration()
        {
            return new NewMagneticHardSoftIronCalibration(45.5, -122.6, true, new Version(2, 0));
        }

        [Fact]
        public void TurnedSensorGivesCompensationThatUndoesTheDistortion()
        {
            var cal = NewCalibration();
            var readings = Turning().ToList();
            readings.ForEach(cal.AddReading);
            cal.StopProcessing();

            Assert.Equal(NewMagneticHardSoftIronCalibration.Status.Complete, cal.CalibrationStatus);
            var p = cal.CalibrationParameters;
            // Parameters 9–11 must equal HardIron to three decimals.
            for (var i = 0; i < 3; i++)
                Assert.Equal(HardIron[i], p[9 + i], 3);
            // M * D is a multiple of the identity, so every compensated reading has one length.
            var scale = Enumerable.Range(0, 3).Sum(k => p[k] * SoftIron[k, 0]);
            // Multiplies the compensation matrix (parameters 0–8) by SoftIron entry by entry:
            // off-diagonal entries must be zero, diagonal ones equal to scale, which is the (0,0)
            // entry.
            for (var r = 0; r < 3; r++)
                for (var c = 0; c < 3; c++)
                    Assert.Equal(r == c ? scale : 0.0, Enumerable.Range(0, 3).Sum(k => p[3 * r + k] * SoftIron[k, c]), 3);
            // Compensated reading = M · (magnetic − hard iron). The undistorted field has one
            // length, so all 1008 lengths must agree within 0.1% of the largest.
            var lengths = readings.Select(x => new Vector3(Enumerable.Range(0, 3)
                .Select(r => Enumerable.Range(0, 3).Sum(k => p[3 * r + k] * (x[3 + k] - p[9 + k]))).ToArray()).ComputeMagnitude()).ToList();
            Assert.True(lengths.Max() - lengths.Min() < 1e-3 * lengths.Max());
        }

        [Theory]
        [InlineData(9.5, false)]
        [InlineData(10.5, false)]
        [InlineData(10.3, true)]
        public void ReadingsCountOnlyWhileGravityIsInRange(double gravity, bool counted)
        {
            var cal = NewCalibration();
            foreach (var reading in Turning(gravity))
                cal.AddReading(reading);

            // At 9.5 or 10.5 nothing may count, at 10.3 the readings do; either way the stored
            // magnetic list must be as long as the count.
            Assert.Equal(counted, cal.NumberOfMeasurementsProcessed > 0);
            Assert.Equal(cal.NumberOfMeasurementsProcessed, cal.GetStoredMagForEndProcessing().Count);
        }

        [Fact]
        public void MeasurementsCountOnceTurnedFromTheStartAndCompleteOnlyWhenStopped()
        {
            var cal = NewCalibration();
            // The first reading is the reference; turns of less than 90 degrees from it count nothing.
            foreach (var roll in new[] { 0, 30, 60, 89 })
                cal.AddReading(Reading(0, 0, roll));
            Assert.Equal(0, cal.NumberOfMeasurementsProcessed);

            // A 95 degree roll is the first attitude at least 90 degrees from the reference, so it
            // counts once.
            cal.AddReading(Reading(0, 0, 95));
            // Less than one degree from the last processed attitude: not counted again.
            cal.AddReading(Reading(0, 0, 95.5));
            Assert.Equal(1, cal.NumberOfMeasurementsProcessed);

            var readings = Turning().ToList();
            readings.ForEach(cal.AddReading);
            // Adding readings leaves the status Incomplete; only StopProcessing completes it.
            Assert.Equal(NewMagneticHardSoftIronCalibration.Status.Incomplete, cal.CalibrationStatus);
            cal.StopProcessing();
            Assert.Equal(NewMagneticHardSoftIronCalibration.Status.Complete, cal.CalibrationStatus);
        }

        [Theory]
        [InlineData("8", true)]
        [InlineData("9", false)]
        [InlineData("2.0.0.0", false)]
        public void OlderFirmwareGetsTheHardIronVectorWithTheOppositeSign(string firmwareVersion, bool negated)
        {
            var cal = NewCalibration();
            foreach (var reading in Turning())
                cal.AddReading(reading);
            cal.StopProcessing();

            var expected = cal.CalibrationParameters;
            var actual = cal.GetCalibrationParameters(firmwareVersion);
            for (var i = 0; i < 12; i++)
                Assert.Equal(i >= 9 && negated ? -expected[i] : expected[i], actual[i]);
        }
    }
}
