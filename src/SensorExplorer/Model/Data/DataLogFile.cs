using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorteDex.SensorExplorer.Model.Data
{
    /// <summary>
    /// A data log as tab-separated text: a header line, then one line per sample. The first column
    /// is the time (a date and time, or seconds from the start); every other column is headed
    /// "source - stream" or "source - stream (units)" and holds numbers (empty for no value).
    /// Loading turns it into a data set with one data stream per column.
    /// </summary>
    public class DataLogFile
    {
        private DataLogFile()
        {
            DataStreamToSensorNameMap = new Dictionary<DataStream, string>();
        }

        public IDataSet Data { get; private set; }

        /// <summary>The source (sensor) name of each data stream, from the column headers.</summary>
        public Dictionary<DataStream, string> DataStreamToSensorNameMap { get; private set; }

        public static DataLogFile Load(string filePath, string dataSetStorageLocation)
        {
            var result = new DataLogFile();
            var lines = File.ReadAllLines(filePath).Where(l => l.Trim().Length > 0).ToArray();
            if (lines.Length == 0)
                throw new IOException(filePath + " is not a data log: it is empty");
            var headers = lines[0].Split('\t');
            var streams = new DataStream[headers.Length - 1];
            for (int i = 1; i < headers.Length; i++)
            {
                var parts = headers[i].Split(new[] { " - " }, 2, StringSplitOptions.None);
                string source = parts.Length == 2 ? parts[0].Trim() : "Imported", name = parts[parts.Length - 1].Trim(), units = "n/a";
                int unitsStart = name.LastIndexOf(" (", StringComparison.Ordinal);
                if (unitsStart > 0 && name.EndsWith(")"))
                {
                    units = name.Substring(unitsStart + 2, name.Length - unitsStart - 3);
                    name = name.Substring(0, unitsStart);
                }
                streams[i - 1] = new DataStream(name, typeof(double), units, source);
                result.DataStreamToSensorNameMap[streams[i - 1]] = source;
            }

            var dataSet = FileBackedDataSet_v0_1_3.CreateNew(streams, Path.Combine(dataSetStorageLocation, Guid.NewGuid() + ".log"));
            var start = DateTimePrecise.Now;
            DateTime last = start;
            try
            {
                for (int row = 1; row < lines.Length; row++)
                {
                    var cells = lines[row].Split('\t');
                    double seconds;
                    bool inSeconds = CultureTools.CultureTryParseDouble(cells[0], out seconds);
                    DateTime time = inSeconds ? start.AddTicks((long)Math.Round(seconds * TimeSpan.TicksPerSecond)) : DateTime.Parse(cells[0], CultureInfo.CurrentCulture, DateTimeStyles.None);
                    if (row == 1)
                        dataSet.StartTime = inSeconds ? start : time;
                    var values = new object[streams.Length];
                    for (int i = 1; i < cells.Length && i <= streams.Length; i++)
                        if (cells[i].Trim().Length > 0)
                            values[i - 1] = CultureTools.CultureParseDouble(cells[i]);
                    dataSet.AppendRecord(new DataRecord(time, values));
                    last = time;
                }
            }
            catch (FormatException e)
            {
                dataSet.Delete();
                throw new IOException(filePath + " is not a data log: " + e.Message, e);
            }
            if (lines.Length == 1)
                dataSet.StartTime = start;
            dataSet.Duration = last - dataSet.StartTime;
            dataSet.FinalizeRecording();
            result.Data = dataSet;
            return result;
        }
    }
}
