using System;

namespace TorteDex.SensorExplorer.Controllers.DataLogger
{
    /// <summary>Receives the newest values of the data streams a listener asked for, in that order.</summary>
    public delegate void DataStreamListener(object listenId, object[] newValues);

    /// <summary>As DataStreamListener, with the time the values were taken.</summary>
    public delegate void DataStreamTimeStampedListener(object listenId, object[] newValues, DateTime timestamp);

    public enum DataStreamType
    {
        SensorData,
        BuiltInFunctionData
    }

    /// <summary>
    /// What the data system knows about a data stream beyond the stream itself.
    /// </summary>
    public class DataStreamExtraInformation
    {
        /// <param name="isUserCreated">Whether the user made the stream (and so may remove it).</param>
        public DataStreamExtraInformation(DataStreamType type, bool isUserCreated)
        {
            Type = type;
            IsUserCreated = isUserCreated;
        }

        public DataStreamType Type { get; private set; }

        public bool IsUserCreated { get; private set; }
    }
}

namespace TorteDex.SensorExplorer.Controllers.DataLogger
{
    using TorteDex.SensorExplorer.Model.Data;

    /// <summary>Reads saved recordings of format v0.1: no name (the file name is used), no duration.</summary>
    public class FileBackedDataSet_v0_1 : FileBackedDataSet
    {
        private FileBackedDataSet_v0_1(string path)
            : base(path, 0)
        {
        }

        public static IDataSet Load(string path)
        {
            var dataSet = new FileBackedDataSet_v0_1(path);
            dataSet.ReadFile();
            return dataSet;
        }
    }

    /// <summary>Reads saved recordings of format v0.1.1: no duration.</summary>
    public class FileBackedDataSet_v0_1_1 : FileBackedDataSet
    {
        private FileBackedDataSet_v0_1_1(string path)
            : base(path, 1)
        {
        }

        public static IDataSet Load(string path)
        {
            var dataSet = new FileBackedDataSet_v0_1_1(path);
            dataSet.ReadFile();
            return dataSet;
        }
    }

    /// <summary>Reads saved recordings of format v0.1.2: no raw sensor data.</summary>
    public class FileBackedDataSet_v0_1_2 : FileBackedDataSet
    {
        private FileBackedDataSet_v0_1_2(string path)
            : base(path, 2)
        {
        }

        public static IDataSet Load(string path)
        {
            var dataSet = new FileBackedDataSet_v0_1_2(path);
            dataSet.ReadFile();
            return dataSet;
        }
    }
}
