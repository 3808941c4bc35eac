/*
 * One navigation solution of a u-blox receiver (UBX NAV-SOL). The times keep the receiver's units
 * (milliseconds, nanoseconds, weeks); positions, velocities and their accuracies are converted
 * from centimetres to metres; the position DOP from hundredths to units. A value the message did
 * not give is null.
 */
using System;

namespace TorteDex.SensorExplorer.Ublox
{
    internal class UbloxGpsCompositeData
    {
        public double? GpsMillisecondTimeOfWeek { get; set; }
        public double? FractionalNanosecondsRemainderOfRoundedGpsMsTimeOfWeek { get; set; }
        public double? GpsWeek { get; set; }
        public GpsFix? GpsFix { get; set; }
        public double? FixStatusFlags { get; set; }
        public double? EcefXCoordinate { get; set; }
        public double? EcefYCoordinate { get; set; }
        public double? EcefZCoordinate { get; set; }
        public double? ThreeDPositionAccuracyEstimate { get; set; }
        public double? EcefXVelocity { get; set; }
        public double? EcefYVelocity { get; set; }
        public double? EcefZVelocity { get; set; }
        public double? SpeedAccuracyEstimate { get; set; }
        public double? PositionDop { get; set; }
        public double? NumberOfSvsUsedInNavSolution { get; set; }

        /// <summary>Reads the 52-byte NAV-SOL payload starting at offset (little-endian fields).</summary>
        public static UbloxGpsCompositeData FromNavSol(byte[] data, int offset)
        {
            var fix = data[offset + 10];
            return new UbloxGpsCompositeData
            {
                GpsMillisecondTimeOfWeek = BitConverter.ToUInt32(data, offset),
                FractionalNanosecondsRemainderOfRoundedGpsMsTimeOfWeek = BitConverter.ToInt32(data, offset + 4),
                GpsWeek = BitConverter.ToInt16(data, offset + 8),
                GpsFix = Enum.IsDefined(typeof(GpsFix), (int)fix) ? (GpsFix?)fix : null,
                FixStatusFlags = data[offset + 11],
                EcefXCoordinate = BitConverter.ToInt32(data, offset + 12) / 100.0,
                EcefYCoordinate = BitConverter.ToInt32(data, offset + 16) / 100.0,
                EcefZCoordinate = BitConverter.ToInt32(data, offset + 20) / 100.0,
                ThreeDPositionAccuracyEstimate = BitConverter.ToUInt32(data, offset + 24) / 100.0,
                EcefXVelocity = BitConverter.ToInt32(data, offset + 28) / 100.0,
                EcefYVelocity = BitConverter.ToInt32(data, offset + 32) / 100.0,
                EcefZVelocity = BitConverter.ToInt32(data, offset + 36) / 100.0,
                SpeedAccuracyEstimate = BitConverter.ToUInt32(data, offset + 40) / 100.0,
                PositionDop = BitConverter.ToUInt16(data, offset + 44) / 100.0,
                NumberOfSvsUsedInNavSolution = data[offset + 47]
            };
        }
    }
}
