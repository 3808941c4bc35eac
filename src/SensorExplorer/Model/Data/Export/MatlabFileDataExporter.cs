/*
 * Gathers, for every data stream in the data set, one row of doubles per record that holds a
 * value: the time, then the values. It then writes the 128-byte MAT-file header and one miMATRIX
 * element per stream. Each element holds its array flags, its dimensions, a unique name and its
 * data, in column-major order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes a MATLAB MAT-file (level 5, uncompressed) with one double matrix per data stream, named
    /// after the stream: one row per sample, the time in seconds since the start of the data set in
    /// the first column and the stream's values in the others (NaN where a value is no number).
    /// </summary>
    internal class MatlabFileDataExporter : IDataExporter
    {
        /// <summary>
        /// These are the MAT-file level 5 codes for the element data types and the double array
        /// class used below.
        /// </summary>
        private const int MiInt8 = 1;
        private const int MiInt32 = 5;
        private const int MiUInt32 = 6;
        private const int MiDouble = 9;
        private const int MiMatrix = 14;
        private const int MxDoubleClass = 6;

        public string FileFilter
        {
            get { return "MATLAB File (*.mat)|*.mat"; }
        }

        public void LoadOptions(IDataSet data, Control optionsView)
        {
        }

        public void Export(IDataSet data, Control optionsView, string fileName)
        {
            // All streams are exported, not a chosen subset; a stream's rows come only from
            // records where it has a value, so matrices can differ in row count.
            var rows = data.DataStreams.Select(ds => new List<double[]>()).ToArray();
            foreach (DataRecord record in data)
            {
                var time = (record.Timestamp - data.StartTime).TotalSeconds;
                for (int i = 0; i < rows.Length; i++)
                {
                    if (record.Data[i] != null)
                        rows[i].Add(new[] { time }.Concat(ExportColumns.Values(data.DataStreams[i].Type, record.Data[i]).Select(ExportColumns.ToDouble)).ToArray());
                }
            }

            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                // The descriptive text fills the first 116 bytes of the header.
                var header = string.Format("MATLAB 5.0 MAT-file, Created on: {0:ddd MMM dd HH:mm:ss yyyy}", DateTime.Now).PadRight(116);
                writer.Write(Encoding.ASCII.GetBytes(header));
                // Eight zero bytes fill the subsystem data offset field.
                writer.Write(new byte[8]);
                // The version 0x0100 is followed by the endian indicator; BinaryWriter writes
                // little-endian, which the bytes "IM" announce.
                writer.Write((short)0x0100);
                writer.Write(Encoding.ASCII.GetBytes("IM"));

                var names = new List<string>();
                for (int i = 0; i < rows.Length; i++)
                {
                    var name = VariableName(data.DataStreams[i].Name, names);
                    names.Add(name);
                    WriteMatrix(writer, name, rows[i], ExportColumns.Components(data.DataStreams[i].Type).Length + 1);
                }
            }
        }

        /// <summary>
        /// A valid MATLAB name (a letter, then letters, digits or underscores, at most 63) not yet used.
        /// </summary>
        private static string VariableName(string label, List<string> usedNames)
        {
            // Any character that is not an ASCII letter or digit becomes an underscore, so "Yaw
            // Pitch Roll" becomes "Yaw_Pitch_Roll".
            var name = new string(label.Select(c => char.IsLetterOrDigit(c) && c < 128 ? c : '_').ToArray());
            // Names that are empty or start with a digit or underscore get an "x" prefix, so "3D"
            // becomes "x3D".
            if (name.Length == 0 || !char.IsLetter(name[0]))
                name = "x" + name;
            // Cutting to 60 characters leaves room for a suffix of up to three digits within
            // MATLAB's 63-character limit.
            if (name.Length > 60)
                name = name.Substring(0, 60);
            var unique = name;
            // A taken name gets suffixes 2, 3 and so on; a second "Position" becomes "Position2".
            for (int n = 2; usedNames.Contains(unique); n++)
                unique = name + n;
            return unique;
        }

        private static void WriteMatrix(BinaryWriter writer, string name, List<double[]> rows, int columns)
        {
            var nameBytes = Encoding.ASCII.GetBytes(name);
            // The name is padded to a multiple of 8 bytes: a 5-byte name needs 3 bytes of padding,
            // and an 8-byte name needs none.
            var namePadding = (8 - nameBytes.Length % 8) % 8;
            // Doubles take 8 bytes each, so the data is already a multiple of 8 and needs no
            // padding.
            var dataBytes = 8 * rows.Count * columns;

            writer.Write(MiMatrix);
            // The element size counts the flags (16 bytes), the dimensions (16), the name tag (8),
            // the name and its padding, the data tag (8) and the data. For "Position" with 10 rows
            // and 4 columns this is 16+16+8+8+0+8+320 = 376.
            writer.Write(16 + 16 + 8 + nameBytes.Length + namePadding + 8 + dataBytes);

            // The array flags hold the double class; the second flags word stays 0.
            writer.Write(MiUInt32);
            writer.Write(8);
            writer.Write(MxDoubleClass);
            writer.Write(0);

            // The dimensions are rows, then columns.
            writer.Write(MiInt32);
            writer.Write(8);
            writer.Write(rows.Count);
            writer.Write(columns);

            writer.Write(MiInt8);
            writer.Write(nameBytes.Length);
            writer.Write(nameBytes);
            writer.Write(new byte[namePadding]);

            // Column-major, as MATLAB stores matrices.
            writer.Write(MiDouble);
            writer.Write(dataBytes);
            // The first column, holding every row's time, comes first, then each value column in
            // turn.
            for (int c = 0; c < columns; c++)
                foreach (var row in rows)
                    writer.Write(row[c]);
        }
    }
}
