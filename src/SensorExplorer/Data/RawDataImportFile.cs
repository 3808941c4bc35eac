/*
 * Loads a tab-separated text file into a rectangular table of strings by reading the file twice.
 * The first pass counts the lines and finds the largest token count on any line. The second pass
 * splits each line again and pads short rows with empty strings, so every row has NumberOfColumns
 * cells and the indexer can read cell [row, col] directly.
 */
using System.Collections.Generic;
using System.IO;

namespace TorteDex.SensorExplorer.Data
{
    internal class RawDataImportFile
    {
        public int NumberOfColumns { get; private set; }
        public int NumberOfRows { get; private set; }
        public string this[int row, int col]
        {
            get
            {
                return _rawTable[row][col];
            }
        }
        private string[][] _rawTable;

        private RawDataImportFile()
        {
        }

        public static RawDataImportFile LoadFromFile(string fileName)
        {
            RawDataImportFile rtn = new RawDataImportFile();

            rtn.NumberOfColumns = 0;
            rtn.NumberOfRows = 0;

            StreamReader reader = new StreamReader(File.OpenRead(fileName));
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;
                rtn.NumberOfRows++;
                // An empty line splits into one empty token, so it still counts as a row with one
                // column.
                string[] tokens = line.Split('\t');
                if (tokens.Length > rtn.NumberOfColumns)
                    rtn.NumberOfColumns = tokens.Length;
            }
            reader.Close();

            rtn._rawTable = new string[rtn.NumberOfRows][];

            reader = new StreamReader(File.OpenRead(fileName));
            for (int i = 0; i < rtn.NumberOfRows; i++)
            {
                string line = reader.ReadLine();
                List<string> tokens = new List<string>(line.Split('\t'));
                // Example: the lines "a\tb\tc" and "d" give three columns, so the second row gets
                // two empty strings and becomes ["d", "", ""].
                int missingCount = rtn.NumberOfColumns - tokens.Count;
                for (int j = 0; j < missingCount; j++)
                    tokens.Add("");
                rtn._rawTable[i] = tokens.ToArray();
            }
            reader.Close();

            return rtn;
        }
    }
}
