/*
 * Imports a numeric table as a recorded data set. The text loader parses each non-blank line into
 * a row of doubles. The MATLAB loaders walk the file's data elements and pull one matrix out as
 * rows. CreateDataSet then makes one double stream per column, stamps row i at i / sampleRate
 * seconds after the start and writes the rows to a new log file. Data is assigned only after the
 * recording is finalized, so a failed import leaves the previous data set in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace TorteDex.SensorExplorer.Model.Data
{
    /// <summary>
    /// Imports the VN-200 filter state (and raw sensor data) the maker's tools save: a table of
    /// numbers with one row per sample, taken at the given sample rate, as a text file (numbers
    /// separated by spaces, tabs or commas) or as a MATLAB (level 5) file holding the matrix. Each
    /// column becomes a data stream of doubles.
    /// </summary>
    public class Vn200FilterStateFile
    {
        public IDataSet Data { get; private set; }

        public void LoadFromTextFile(string filePath, string dataSetStorageLocation, int sampleRate)
        {
            // Cells split on spaces, tabs, commas and semicolons with empty entries dropped, so
            // "1.5, 2;3" gives [1.5, 2, 3]. Blank lines vanish. Any cell that is not an
            // invariant-culture number aborts the whole import with an IOException.
            var rows = File.ReadAllLines(filePath)
                .Select(l => l.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(cells => cells.Length > 0)
                .Select(cells => cells.Select(c => double.TryParse(c, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : throw new IOException(filePath + " holds \"" + c + "\", not a number.")).ToArray())
                .ToList();
            CreateDataSet(rows, "State", dataSetStorageLocation, sampleRate);
        }

        /// <summary>Loads the matrix x_sto_lla (or the file's first matrix).</summary>
        public void LoadFromMatlabFile(string filePath, string dataSetStorageLocation, int sampleRate)
        {
            CreateDataSet(ReadMatlabMatrix(filePath, "x_sto_lla"), "State", dataSetStorageLocation, sampleRate);
        }

        /// <summary>Loads the matrix se_raw_data (or the file's first matrix).</summary>
        public void LoadMatlabRawSensorDataFromFile(string filePath, string dataSetStorageLocation, int sampleRate)
        {
            CreateDataSet(ReadMatlabMatrix(filePath, "se_raw_data"), "Raw", dataSetStorageLocation, sampleRate);
        }

        private void CreateDataSet(List<double[]> rows, string columnName, string dataSetStorageLocation, int sampleRate)
        {
            // Rows may differ in length. The widest row sets the stream count, and an empty table
            // gives no streams.
            int columns = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
            var streams = Enumerable.Range(1, columns).Select(i => new DataStream(columnName + " " + i, typeof(double), "n/a", "Imported")).ToArray();
            var dataSet = FileBackedDataSet_v0_1_3.CreateNew(streams, Path.Combine(dataSetStorageLocation, Guid.NewGuid() + ".log"));
            dataSet.StartTime = DateTimePrecise.Now;
            // sampleRate must be positive. At 100 Hz, row 250 is stamped 2.5 s after the start and
            // 1000 rows last 10 s. With 0, the seconds become NaN or infinite.
            for (int i = 0; i < rows.Count; i++)
                dataSet.AppendRecord(new DataRecord(dataSet.StartTime.AddSeconds((double)i / sampleRate), rows[i].Cast<object>().ToArray()));
            dataSet.Duration = TimeSpan.FromSeconds((double)rows.Count / sampleRate);
            dataSet.FinalizeRecording();
            Data = dataSet;
        }

        #region MATLAB level 5 files

        /// <summary>
        /// Tag type codes of the MAT-file level 5 format: 1 marks the name's bytes, 14 a matrix and
        /// 15 a zlib-compressed element.
        /// </summary>
        private const int MiInt8 = 1, MiMatrix = 14, MiCompressed = 15;

        /// <summary>The named numeric matrix (else the first), one array per row.</summary>
        private static List<double[]> ReadMatlabMatrix(string filePath, string variableName)
        {
            var bytes = File.ReadAllBytes(filePath);
            List<double[]> first = null;
            // The first 128 bytes are the file header. Data elements follow, each as a 4-byte
            // type, a 4-byte size and the data.
            int pos = 128;
            while (pos + 8 <= bytes.Length)
            {
                int type = BitConverter.ToInt32(bytes, pos), size = BitConverter.ToInt32(bytes, pos + 4);
                var element = new byte[size];
                Array.Copy(bytes, pos + 8, element, 0, size);
                // The next element starts after the data rounded up to 8 bytes; for example, size
                // 13 moves pos on by 8 + 16 = 24.
                pos += 8 + (size + 7) / 8 * 8;
                if (type == MiCompressed)
                {
                    using (var inflated = new MemoryStream())
                    using (var deflate = new DeflateStream(new MemoryStream(element, 2, element.Length - 2), CompressionMode.Decompress))
                    {
                        deflate.CopyTo(inflated);
                        element = inflated.ToArray();
                    }
                    // The inflated bytes form a whole element, so its own type is read and its
                    // 8-byte tag dropped.
                    type = BitConverter.ToInt32(element, 0);
                    element = element.Skip(8).ToArray();
                }
                if (type != MiMatrix)
                    continue;
                string name;
                var matrix = ReadMatrix(element, out name);
                if (matrix == null)
                    continue;
                // A matrix with the wanted name returns at once; otherwise the first numeric
                // matrix seen is kept as the fallback.
                if (name == variableName)
                    return matrix;
                first = first ?? matrix;
            }
            if (first == null)
                throw new InvalidDataException(filePath + " holds no numeric matrix.");
            return first;
        }

        private static List<double[]> ReadMatrix(byte[] element, out string name)
        {
            var parts = new List<KeyValuePair<int, byte[]>>();
            for (int pos = 0; pos + 8 <= element.Length; )
            {
                int type = BitConverter.ToInt32(element, pos), size, header = 8;
                // In the small form, the upper 16 bits hold the size and the lower 16 the type,
                // with up to 4 data bytes right after. For example, 0x00040005 means 4 bytes of
                // Int32, and the whole part takes 8 bytes.
                if ((type >> 16) != 0)
                {
                    size = type >> 16;
                    type &= 0xFFFF;
                    header = 4;
                }
                else
                    size = BitConverter.ToInt32(element, pos + 4);
                parts.Add(new KeyValuePair<int, byte[]>(type, element.Skip(pos + header).Take(size).ToArray()));
                pos += header == 4 ? 8 : 8 + (size + 7) / 8 * 8;
            }
            // Parts come in the format's order: array flags, dimensions, name, real values. Any
            // further part is not read.
            name = parts.Count > 2 && parts[2].Key == MiInt8 ? Encoding.ASCII.GetString(parts[2].Value) : "";
            int arrayClass = parts[0].Value[0];
            // The low byte of the flags is the array class. Classes 6 to 15 are the numeric ones,
            // so char, cell, struct or sparse arrays give null and the caller skips them.
            if (parts.Count < 4 || arrayClass < 6 || arrayClass > 15)
                return null;
            int rows = BitConverter.ToInt32(parts[1].Value, 0), columns = BitConverter.ToInt32(parts[1].Value, 4);
            var values = ToDoubles(parts[3].Key, parts[3].Value);
            // Values are stored column by column; the longer dimension holds the samples.
            bool samplesInColumns = columns > rows;
            // For a 3 × 1000 matrix the columns are samples, and sample s, component k is values[s
            // * 3 + k]. A 1000 × 3 or square matrix takes its rows as samples and reads values[k *
            // rows + s].
            return Enumerable.Range(0, samplesInColumns ? columns : rows)
                .Select(s => Enumerable.Range(0, samplesInColumns ? rows : columns)
                    .Select(k => samplesInColumns ? values[s * rows + k] : values[k * rows + s]).ToArray())
                .ToList();
        }

        private static double[] ToDoubles(int type, byte[] data)
        {
            // Codes are the format's numeric types: 1 to 6 are 8-, 16- and 32-bit integers, 7
            // single, 9 double, 12 and 13 64-bit integers. A trailing partial value is dropped by
            // the integer division.
            switch (type)
            {
                case 1: return data.Select(b => (double)(sbyte)b).ToArray();
                case 2: return data.Select(b => (double)b).ToArray();
                case 3: return Enumerable.Range(0, data.Length / 2).Select(i => (double)BitConverter.ToInt16(data, i * 2)).ToArray();
                case 4: return Enumerable.Range(0, data.Length / 2).Select(i => (double)BitConverter.ToUInt16(data, i * 2)).ToArray();
                case 5: return Enumerable.Range(0, data.Length / 4).Select(i => (double)BitConverter.ToInt32(data, i * 4)).ToArray();
                case 6: return Enumerable.Range(0, data.Length / 4).Select(i => (double)BitConverter.ToUInt32(data, i * 4)).ToArray();
                case 7: return Enumerable.Range(0, data.Length / 4).Select(i => (double)BitConverter.ToSingle(data, i * 4)).ToArray();
                case 9: return Enumerable.Range(0, data.Length / 8).Select(i => BitConverter.ToDouble(data, i * 8)).ToArray();
                case 12: return Enumerable.Range(0, data.Length / 8).Select(i => (double)BitConverter.ToInt64(data, i * 8)).ToArray();
                case 13: return Enumerable.Range(0, data.Length / 8).Select(i => (double)BitConverter.ToUInt64(data, i * 8)).ToArray();
                default: throw new InvalidDataException("Unsupported MATLAB data type " + type + ".");
            }
        }

        #endregion
    }
}
