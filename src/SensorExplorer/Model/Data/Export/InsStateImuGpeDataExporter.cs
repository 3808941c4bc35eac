/*
 * Picks, from the source chosen in the options view, the streams named in a fixed list of INS
 * state, IMU and GPS quantities. It writes them as one interleaved table through the base class
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes one sensor's INS state (attitude, position, velocity), its IMU measurements and its GPS
    /// position estimate (GPE) side by side on a common time scale.
    /// </summary>
    internal class InsStateImuGpeDataExporter : TabularDataExporter
    {
        /// <summary>
        /// StreamsOfSource returns matches in this order, so this list sets the column order; a
        /// name the source lacks is simply left out.
        /// </summary>
        private static readonly string[] DataStreamNames =
            {
                "GpsTow", "GpsWeek", "InsStatus", "YawPitchRoll", "Position", "EstimatedPositionLla", "EstimatedVelocityNed",
                "Acceleration", "AngularRate", "Magnetic", "Temperature", "Pressure",
                "GpsFix", "NumberOfSatellites", "GpsPositionLla", "GpsVelocityNed", "GpsPositionUncertainty",
                "GpsVelocityUncertainty", "GpsTimeUncertainty"
            };

        /// <summary>
        /// With a temporary storage location, the base class writes the table there first and then
        /// copies the finished file to the chosen name.
        /// </summary>
        public InsStateImuGpeDataExporter(string tempStorageLocation)
            : base(tempStorageLocation)
        {
        }

        public override void LoadOptions(IDataSet data, Control optionsView)
        {
            ((InsStateImuGpeOptionsView)optionsView).SetSources(data.DataStreams);
        }

        public override IEnumerable<string[]> GetRows(IDataSet data, Control optionsView)
        {
            var dataStreams = StreamsOfSource(data, ((InsStateImuGpeOptionsView)optionsView).SelectedSource, DataStreamNames);
            // When no stream matches, the export throws instead of writing a file with only a time
            // column.
            if (dataStreams.Count == 0)
                throw new InvalidOperationException("The recording holds no INS, IMU or GPS data of this sensor.");
            // The result is one row per record that holds at least one of these streams, with
            // empty cells for the streams it lacks.
            return InterleavedRows(data, dataStreams);
        }
    }
}
