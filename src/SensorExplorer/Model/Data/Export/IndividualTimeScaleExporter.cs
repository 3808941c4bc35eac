/*
 * Builds a table where each selected data stream gets its own block of columns: a time column,
 * then the stream's value columns. It first collects, for each stream, one row per record in which
 * that stream has a value. It then writes a header row and places the per-stream lists side by
 * side, padding shorter lists with empty cells so that every row has the same width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes each chosen data stream with its own time scale: side by side, each stream has its own
    /// time column followed by its values, listing only the samples that stream has.
    /// </summary>
    internal class IndividualTimeScaleExporter : TabularDataExporter
    {
        public override void LoadOptions(IDataSet data, Control optionsView)
        {
            ((IndividualOptionsView)optionsView).SetDataStreams(data.DataStreams);
        }

        public override IEnumerable<string[]> GetRows(IDataSet data, Control optionsView)
        {
            var dataStreams = ((IndividualOptionsView)optionsView).SelectedDataStreams;
            // Finds each selected stream's position in data.DataStreams, because record.Data holds
            // values by that position.
            var indexes = dataStreams.Select(ds => Array.IndexOf(data.DataStreams, ds)).ToArray();
            // A block is the stream's components plus its time column, so a stream with three
            // components takes four columns; the padding below uses this width.
            var widths = dataStreams.Select(ds => ExportColumns.Components(ds.Type).Length + 1).ToArray();
            // Each selected stream gets its own list, so each stream keeps its own row count.
            var samples = dataStreams.Select(ds => new List<string[]>()).ToArray();

            foreach (DataRecord record in data)
            {
                // All streams with a value in the same record share this time, in seconds since
                // the data set's start.
                var time = ExportColumns.Format((record.Timestamp - data.StartTime).TotalSeconds);
                for (int i = 0; i < indexes.Length; i++)
                {
                    var value = record.Data[indexes[i]];
                    // A record that has no value for this stream adds no row to its list, so the
                    // stream's time column skips that moment.
                    if (value != null)
                        samples[i].Add(new[] { time }.Concat(ExportColumns.Values(dataStreams[i].Type, value).Select(ExportColumns.Format)).ToArray());
                }
            }

            var rows = new List<string[]>();
            rows.Add(dataStreams.SelectMany(ds => new[] { ExportColumns.Label(ds) + " Time (s)" }.Concat(ExportColumns.Headers(ds))).ToArray());

            // The table is as long as the longest list; with no streams selected, Max would throw
            // on an empty sequence, so there are then no data rows. Streams with 5 and 3 samples
            // give 5 data rows.
            var rowCount = samples.Length == 0 ? 0 : samples.Max(s => s.Count);
            // Past the end of a shorter list, a new string array of the block's width stands in
            // for the sample; its null cells become "" so the delimiters still line up. In the
            // 5-and-3 example, the second block is empty in rows 4 and 5.
            for (int r = 0; r < rowCount; r++)
                rows.Add(Enumerable.Range(0, samples.Length).SelectMany(i => r < samples[i].Count ? samples[i][r] : new string[widths[i]]).Select(c => c ?? "").ToArray());

            return rows;
        }
    }
}
