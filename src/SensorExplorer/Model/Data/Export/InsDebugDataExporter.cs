using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes one sensor's INS filter state for debugging the filter: GPS time, INS status, attitude,
    /// position and velocity estimates and their uncertainties, on a common time scale.
    /// </summary>
    internal class InsDebugDataExporter : TabularDataExporter
    {
        private static readonly string[] DataStreamNames =
            {
                "GpsTow", "GpsWeek", "InsStatus", "YawPitchRoll", "Position", "EstimatedPositionLla",
                "EstimatedVelocityNed", "YawPitchRollUncertainty", "EstimatedAttitudeUncertainty",
                "EstimatedPositionUncertainty", "EstimatedVelocityUncertainty"
            };

        public InsDebugDataExporter(string tempStorageLocation)
            : base(tempStorageLocation)
        {
        }

        public override void LoadOptions(IDataSet data, Control optionsView)
        {
            ((InsDebugOptionsView)optionsView).SetSources(data.DataStreams);
        }

        public override IEnumerable<string[]> GetRows(IDataSet data, Control optionsView)
        {
            var dataStreams = StreamsOfSource(data, ((InsDebugOptionsView)optionsView).SelectedSource, DataStreamNames);
            if (dataStreams.Count == 0)
                throw new InvalidOperationException("The recording holds no INS data of this sensor.");
            return InterleavedRows(data, dataStreams);
        }
    }
}
