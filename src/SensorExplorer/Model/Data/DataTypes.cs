using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Controllers.DataLogger;
using TorteDex.SensorExplorer.Model.SystemModule;

namespace TorteDex.SensorExplorer.Model.Data
{
    /// <summary>
    /// One line of recorded data: a time and one value per data stream of its data set (null where
    /// the stream had no new value).
    /// </summary>
    public class DataRecord
    {
        public DataRecord()
        {
        }

        public DataRecord(DateTime timestamp, object[] data)
        {
            Timestamp = timestamp;
            Data = data;
        }

        public DateTime Timestamp { get; set; }

        public object[] Data { get; set; }
    }

    public enum DataMode
    {
        Live,
        Playback
    }

    public enum DataLoggingMode
    {
        FreeRunning,
        Recording
    }

    public enum PlaybackState
    {
        NoData,
        Loaded,
        Playing
    }

    /// <summary>
    /// A graph view's request that a data stream be plotted on its graph.
    /// </summary>
    public class RequestAddDataStream : EventArgs
    {
        public RequestAddDataStream(DataStream dataStream)
        {
            DataStream = dataStream;
        }

        public DataStream DataStream { get; private set; }
    }

    /// <summary>
    /// A recording: its data streams and the records that hold their values over time.
    /// </summary>
    public interface IDataSet : IEnumerable<DataRecord>
    {
        string Name { get; set; }
        DataStream[] DataStreams { get; }
        DateTime StartTime { get; }
        TimeSpan Duration { get; set; }
        long RecordCount { get; }

        void AppendRecord(DataRecord newRecord);

        /// <summary>Whether the bytes the sensors sent during the recording were kept too.</summary>
        bool SupportsSensorRawDataLogging { get; }
        void StopLoggingRawSensorData();
        List<string> GetRawDataSensorSerialNumbers();

        /// <summary>The bytes the sensor with this serial number sent during the recording.</summary>
        byte[] ReadRawSensorData(string serialNumber);
    }

    public interface ILiveData : INotifyPropertyChanged
    {
        bool IsLiveDataPaused { get; }
        void PauseLiveData();
        void ResumeLiveData();
    }

    public interface IDataLogger : INotifyPropertyChanged
    {
        DataLoggingMode CurrentMode { get; }
        IDataSet CurrentRecordingSession { get; }
        DateTime CurrentRecordingStartTime { get; }
        int CurrentRecordingNumberOfBytesCollected { get; }

        IDataSet StartNewRecording();
        void StopRecording();
        void LoadDataSet(IDataSet dataSet);
    }

    /// <summary>
    /// Routes data stream values from their sources to the listeners, in live or playback mode, and
    /// keeps the data sets and built-in functions.
    /// </summary>
    public interface IDataSystem : ISystemModule, ILiveData
    {
        IObservableCollection<DataStream> DataStreams { get; }
        IObservableCollection<IBuiltInFunction> BuiltInFunctions { get; }
        DataMode DataMode { get; }
        bool IsInLiveDataMode { get; }

        void ChangeDataMode(DataMode newMode);
        void RegisterDataStreams(IEnumerable<DataStream> dataStreams);
        void UnregisterDataStreams(IEnumerable<DataStream> dataStreams);
        DataStreamExtraInformation RetrieveDataStreamExtraInformation(DataStream dataStream);

        void AddDataStreamListener(DataStreamListener dataStreamListener, object listenId, IEnumerable<DataStream> requestedDataStreams);
        void AddDataStreamListener(DataStreamTimeStampedListener dataStreamListener, object listenId, IEnumerable<DataStream> requestedDataStreams);
        void RemoveDataStreamListener(DataStreamListener dataStreamListener, object listenId);
        void RemoveDataStreamListener(DataStreamTimeStampedListener dataStreamListener, object listenId);
        void ReceiveDataStreamData(IEnumerable<DataStream> dataStreams, IEnumerable<object> data);

        void AddBuiltInFunction(IBuiltInFunction builtInFunction);
        void RemoveBuiltInFunction(IBuiltInFunction builtInFunction);

        void LoadDataSet(IDataSet dataSet);
        void LoadDataSet(IDataSet dataSet, Dictionary<DataStream, string> dataStreamToSourceName);
        void RemoveDataSet(IDataSet dataSet);
        void ExportDataRecording(IDataSet data);
        bool IsDataSetRenameValid(IDataSet dataSetBeingRenamed, string suggestedNewName);
        bool HasSourceName(DataStream dataStream);
        string GetSourceName(DataStream dataStream);
    }
}
