/*
 * Keeps a data set in one binary file. While recording, records are appended after a header whose
 * trailer offset slot holds 0; FinalizeRecording then writes the trailer after the records and
 * stores its position in that slot. Loading reads only the header and trailer, and every
 * enumeration reads the records from the file again, so they are not kept in memory. After
 * finishing, setting Name or Duration rewrites the trailer in place. Raw device bytes go to
 * separate files beside the data set's file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorteDex.Communication;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer.Model.Data
{
    /// <summary>
    /// A recording kept in a file, the saved-recording format of all versions:
    /// a header (format name, version, position of the trailer), the records (time, then per data
    /// stream the length of its value, -1 for none, and the value as ValueCodec writes it), and a
    /// trailer: start time, record count, the data streams (name, type, units, source id), from
    /// v0.1.1 the name, from v0.1.2 the duration, from v0.1.3 the serial numbers of the sensors whose
    /// raw bytes were logged beside the file. A file whose trailer position is still 0 was never
    /// finished and does not load.
    /// </summary>
    public abstract class FileBackedDataSet : IDataSet
    {
        private const string FormatName = "TorteDex SensorExplorer DataSet";
        /// <summary>
        /// The constructor's version number indexes this array; that string is written to the
        /// header and must match when reading.
        /// </summary>
        private static readonly string[] VersionNames = { "0.1", "0.1.1", "0.1.2", "0.1.3" };

        private readonly string _path;
        private readonly int _version;
        /// <summary>
        /// These serial numbers name the raw files beside the data set; they are saved in v0.1.3
        /// trailers and used by Delete.
        /// </summary>
        private readonly List<string> _rawDataSerialNumbers = new List<string>();
        /// <summary>
        /// Each logged device adds one action here that unsubscribes its handler and closes its raw
        /// file.
        /// </summary>
        private readonly List<Action> _rawDataLoggingStops = new List<Action>();
        private string _name;
        private TimeSpan _duration;
        private BinaryWriter _writer;
        /// <summary>
        /// These hold the header slot holding the trailer offset, the position of the first record
        /// and the trailer's start, which stays 0 until the file is finished.
        /// </summary>
        private long _trailerOffsetPosition, _dataStart, _trailerOffset;

        /// <param name="version">0 for v0.1, 1 for v0.1.1, 2 for v0.1.2, 3 for v0.1.3.</param>
        protected FileBackedDataSet(string path, int version)
        {
            _path = path;
            _version = version;
            _name = Path.GetFileNameWithoutExtension(path);
            DataStreams = new DataStream[0];
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // Once the file is finished, the trailer is rewritten so the new name lasts; while
                // recording, FinalizeRecording writes it.
                SaveTrailerIfFinished();
            }
        }

        public DataStream[] DataStreams { get; private set; }

        public DateTime StartTime { get; set; }

        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                SaveTrailerIfFinished();
            }
        }

        public long RecordCount { get; private set; }

        public bool SupportsSensorRawDataLogging
        {
            // Only the v0.1.3 trailer has room for the raw data serial numbers.
            get { return _version >= 3; }
        }

        private bool IsFinished
        {
            // This is non-zero only after FinalizeRecording, or after ReadFile of a finished file.
            get { return _trailerOffset != 0; }
        }

        #region Writing

        /// <summary>Creates the file, ready for AppendRecord; FinalizeRecording finishes it.</summary>
        protected void CreateFile(DataStream[] dataStreams)
        {
            DataStreams = dataStreams;
            // Streams without a source get this data set as their source.
            foreach (var ds in dataStreams)
                ds.Source = ds.Source ?? this;
            // FileMode.CreateNew throws if the path already exists; FileShare.Read lets
            // GetEnumerator read the file while it is still being recorded.
            _writer = new BinaryWriter(new FileStream(_path, FileMode.CreateNew, FileAccess.Write, FileShare.Read));
            _writer.Write(FormatName);
            // Strings are written length-prefixed, which is what ReadFile's ReadString expects.
            _writer.Write(VersionNames[_version]);
            _trailerOffsetPosition = _writer.BaseStream.Position;
            // The 0 placeholder marks the file as unfinished until SaveTrailer overwrites it.
            _writer.Write(0L);
            _dataStart = _writer.BaseStream.Position;
        }

        public void AppendRecord(DataRecord newRecord)
        {
            if (_writer == null)
                throw new InvalidOperationException("The data set is not being recorded.");
            // A data set whose start nobody set (an import) starts at its first record.
            if (RecordCount == 0 && StartTime == default(DateTime))
                StartTime = newRecord.Timestamp;
            _writer.Write(newRecord.Timestamp.Ticks);
            for (int i = 0; i < DataStreams.Length; i++)
            {
                // A missing slot or missing data writes a length of -1, which GetEnumerator reads
                // back as null. A record with 2 values for 3 streams stores -1 for the third.
                var value = newRecord.Data != null && i < newRecord.Data.Length ? ValueCodec.Encode(newRecord.Data[i]) : null;
                _writer.Write(value == null ? -1 : value.Length);
                if (value != null)
                    _writer.Write(value);
            }
            RecordCount++;
        }

        /// <summary>Writes the trailer: the data set is complete and can be loaded again.</summary>
        public void FinalizeRecording()
        {
            // Raw logging stops first, so the raw files are closed together with the recording.
            StopLoggingRawSensorData();
            // The trailer begins right after the last record.
            _trailerOffset = _writer.BaseStream.Position;
            // The writer must be closed first, because SaveTrailer opens the file for writing and
            // the open writer shares it only for reading.
            _writer.Close();
            _writer = null;
            SaveTrailer();
        }

        private void SaveTrailerIfFinished()
        {
            if (IsFinished)
                SaveTrailer();
        }

        private void SaveTrailer()
        {
            using (var writer = new BinaryWriter(new FileStream(_path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)))
            {
                // The offset goes into the header slot, then the trailer is written at that
                // offset, over any earlier trailer.
                writer.Seek((int)_trailerOffsetPosition, SeekOrigin.Begin);
                writer.Write(_trailerOffset);
                writer.BaseStream.Position = _trailerOffset;
                writer.Write(StartTime.Ticks);
                writer.Write(RecordCount);
                writer.Write(DataStreams.Length);
                foreach (var ds in DataStreams)
                {
                    writer.Write(ds.Name ?? "");
                    // The type is stored as the full name plus the assembly name, so Type.GetType
                    // can find it on load.
                    writer.Write(ds.Type == null ? "" : ds.Type.FullName + ", " + ds.Type.Assembly.GetName().Name);
                    writer.Write(ds.Units ?? "");
                    writer.Write(ds.SourceId ?? "");
                }
                if (_version >= 1)
                    writer.Write(_name ?? "");
                if (_version >= 2)
                    writer.Write(_duration.Ticks);
                if (_version >= 3)
                {
                    writer.Write(_rawDataSerialNumbers.Count);
                    _rawDataSerialNumbers.ForEach(writer.Write);
                }
                // Truncating at the trailer's end drops leftover bytes when a rewritten trailer,
                // for example one with a shorter name, is shorter than the old one.
                writer.BaseStream.SetLength(writer.BaseStream.Position);
            }
        }

        #endregion

        #region Reading

        /// <summary>Reads the header and trailer; throws when the file is not of this version.</summary>
        protected void ReadFile()
        {
            using (var reader = new BinaryReader(new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // A file with another format name or version string is rejected rather than
                // misread.
                if (reader.BaseStream.Length < FormatName.Length || reader.ReadString() != FormatName || reader.ReadString() != VersionNames[_version])
                    throw new InvalidDataException(_path + " is not a data set of version " + VersionNames[_version] + ".");
                _trailerOffsetPosition = reader.BaseStream.Position;
                _trailerOffset = reader.ReadInt64();
                _dataStart = reader.BaseStream.Position;
                if (_trailerOffset == 0)
                    throw new InvalidDataException(_path + " was never finished.");

                reader.BaseStream.Position = _trailerOffset;
                StartTime = new DateTime(reader.ReadInt64());
                RecordCount = reader.ReadInt64();
                DataStreams = new DataStream[reader.ReadInt32()];
                for (int i = 0; i < DataStreams.Length; i++)
                {
                    string name = reader.ReadString(), typeName = reader.ReadString(), units = reader.ReadString(), sourceId = reader.ReadString();
                    // A type that can no longer be found falls back to object.
                    DataStreams[i] = new DataStream(name, Type.GetType(typeName) ?? typeof(object), units, sourceId) { Source = this };
                }
                if (_version >= 1)
                    _name = reader.ReadString();
                if (_version >= 2)
                    _duration = new TimeSpan(reader.ReadInt64());
                if (_version >= 3)
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                        _rawDataSerialNumbers.Add(reader.ReadString());
                }
            }
            // Older files store no duration, so it is taken from the last record, which means
            // reading the whole file. A start of 10:00:00 and a last record at 10:05:30 give 5.5
            // minutes.
            if (_version < 2 && RecordCount > 0)
                _duration = this.Last().Timestamp - StartTime;
        }

        public IEnumerator<DataRecord> GetEnumerator()
        {
            // Flushing makes buffered records visible to the reader while recording.
            if (_writer != null)
                _writer.Flush();
            using (var reader = new BinaryReader(new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                // An unfinished file's records run to the end of the file; a finished one stops
                // where the trailer starts.
                long end = IsFinished ? _trailerOffset : reader.BaseStream.Length;
                reader.BaseStream.Position = _dataStart;
                while (reader.BaseStream.Position < end)
                {
                    // Each record gets a slot per stream; a slot whose stored length was -1 stays
                    // null.
                    var record = new DataRecord(new DateTime(reader.ReadInt64()), new object[DataStreams.Length]);
                    for (int i = 0; i < DataStreams.Length; i++)
                    {
                        int length = reader.ReadInt32();
                        if (length >= 0)
                            record.Data[i] = ValueCodec.Decode(reader.ReadBytes(length), DataStreams[i].Type);
                    }
                    yield return record;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Raw sensor data

        /// <summary>
        /// Keeps every byte the devices send, beside the data set file, until StopLoggingRawSensorData.
        /// </summary>
        public void StartLoggingRawSensorData(IEnumerable<VnDevice> devices)
        {
            if (!SupportsSensorRawDataLogging)
                return;
            foreach (var device in devices.Where(d => d != null))
            {
                string serialNumber;
                try
                {
                    // If asking the device fails, the port name is used, and "Unknown" is used
                    // when both are null.
                    serialNumber = device.GetSerialNumber();
                }
                catch (Exception)
                {
                    serialNumber = device.SerialPortName;
                }
                serialNumber = serialNumber ?? "Unknown";
                // FileMode.Create replaces an existing raw file at the same path.
                var file = new FileStream(RawDataPath(serialNumber), FileMode.Create, FileAccess.Write, FileShare.Read);
                // The lock keeps writes and the close from overlapping, and CanWrite drops bytes
                // that arrive after the close.
                EventHandler<StreamDataEventArgs> handler = (s, e) => { lock (file) if (file.CanWrite) file.Write(e.Data, 0, e.Data.Length); };
                var stream = device.AssociatedSafeSimpleStream;
                stream.DataReceived += handler;
                _rawDataSerialNumbers.Add(serialNumber);
                _rawDataLoggingStops.Add(() =>
                {
                    stream.DataReceived -= handler;
                    lock (file) file.Close();
                });
            }
        }

        public void StopLoggingRawSensorData()
        {
            // Clearing the list makes a second call do nothing.
            _rawDataLoggingStops.ForEach(stop => stop());
            _rawDataLoggingStops.Clear();
        }

        public List<string> GetRawDataSensorSerialNumbers()
        {
            // Callers get a copy, so they cannot change the list that the trailer saves.
            return new List<string>(_rawDataSerialNumbers);
        }

        public byte[] ReadRawSensorData(string serialNumber)
        {
            // File.ReadAllBytes throws when no raw file exists for the serial number.
            return File.ReadAllBytes(RawDataPath(serialNumber));
        }

        private string RawDataPath(string serialNumber)
        {
            return _path + "." + serialNumber + ".raw";
        }

        #endregion

        /// <summary>Lets go of the files (the program is closing).</summary>
        public void ProgramIsExiting()
        {
            StopLoggingRawSensorData();
            if (_writer != null)
                _writer.Close();
            _writer = null;
        }

        /// <summary>Deletes the data set's files.</summary>
        public void Delete()
        {
            // Files are released first, because open streams would block the deletes.
            ProgramIsExiting();
            foreach (var serialNumber in _rawDataSerialNumbers)
                File.Delete(RawDataPath(serialNumber));
            File.Delete(_path);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The current saved-recording format; the only one that records.</summary>
    public class FileBackedDataSet_v0_1_3 : FileBackedDataSet
    {
        private FileBackedDataSet_v0_1_3(string path)
            : base(path, 3)
        {
        }

        /// <summary>
        /// The file is created at once; the caller appends records and must call FinalizeRecording
        /// before the file can be loaded.
        /// </summary>
        public static FileBackedDataSet_v0_1_3 CreateNew(DataStream[] dataStreams, string fullPath)
        {
            var dataSet = new FileBackedDataSet_v0_1_3(fullPath);
            dataSet.CreateFile(dataStreams);
            return dataSet;
        }

        /// <summary>
        /// Only finished v0.1.3 files load here; other versions and unfinished files throw
        /// InvalidDataException.
        /// </summary>
        public static IDataSet Load(string path)
        {
            var dataSet = new FileBackedDataSet_v0_1_3(path);
            dataSet.ReadFile();
            return dataSet;
        }
    }
}
