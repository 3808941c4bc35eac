using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// An exporter that writes a table, header row first: tab separated, or comma separated when the
    /// file name ends in .csv. Given a temporary storage location, it writes the table there first
    /// and copies the finished file to its place.
    /// </summary>
    internal abstract class TabularDataExporter : IDataExporter
    {
        private readonly string _tempStorageLocation;

        protected TabularDataExporter()
        {
        }

        protected TabularDataExporter(string tempStorageLocation)
        {
            _tempStorageLocation = tempStorageLocation;
        }

        public string FileFilter
        {
            get { return "Tab Delimited Text (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv"; }
        }

        public abstract void LoadOptions(IDataSet data, Control optionsView);

        /// <summary>
        /// The rows of the table, the header row first.
        /// </summary>
        public abstract IEnumerable<string[]> GetRows(IDataSet data, Control optionsView);

        public void Export(IDataSet data, Control optionsView, string fileName)
        {
            var rows = GetRows(data, optionsView);
            var delimiter = string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase) ? "," : "\t";
            var writePath = _tempStorageLocation == null ? fileName : Path.Combine(_tempStorageLocation, Guid.NewGuid() + ".tmp");

            using (var writer = new StreamWriter(writePath))
            {
                foreach (var row in rows)
                    writer.WriteLine(string.Join(delimiter, row));
            }

            if (writePath != fileName)
            {
                File.Copy(writePath, fileName, true);
                File.Delete(writePath);
            }
        }

        /// <summary>
        /// One row per record that holds a value of at least one of the streams: the time in seconds
        /// since the start of the data set, then the streams' values (empty where a record has none).
        /// </summary>
        protected static IEnumerable<string[]> InterleavedRows(IDataSet data, IList<DataStream> dataStreams)
        {
            var indexes = dataStreams.Select(ds => Array.IndexOf(data.DataStreams, ds)).ToArray();

            yield return new[] { "Time (s)" }.Concat(dataStreams.SelectMany(ds => ExportColumns.Headers(ds))).ToArray();

            foreach (DataRecord record in data)
            {
                if (indexes.All(i => record.Data[i] == null))
                    continue;

                var row = new List<string> { ExportColumns.Format((record.Timestamp - data.StartTime).TotalSeconds) };
                for (int i = 0; i < indexes.Length; i++)
                    row.AddRange(ExportColumns.Values(dataStreams[i].Type, record.Data[indexes[i]]).Select(ExportColumns.Format));
                yield return row.ToArray();
            }
        }

        /// <summary>
        /// The streams of one source that have the given names, in the order of the names.
        /// </summary>
        protected static IList<DataStream> StreamsOfSource(IDataSet data, string sourceId, IEnumerable<string> names)
        {
            return names.SelectMany(n => data.DataStreams.Where(ds => ds.SourceId == sourceId && ds.Name == n)).ToList();
        }
    }
}
