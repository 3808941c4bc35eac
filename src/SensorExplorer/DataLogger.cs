using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.ComponentModel;
using TorteDex.Maths;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.SystemModule;

namespace TorteDex.SensorExplorer
{
    using Common = TorteDex.SensorExplorer.Model.Common;

    /// <summary>
    /// Contains recorded sensor data along with recording parameters and current status.
    /// </summary>
    public class DataLogger : ISystemModule
    {
        /// <summary>
        /// Represents the current status of the recorder.
        /// </summary>
        public enum RecorderStatus
        {
            Stopped,
            Playing,
            Recording
        }

        #region Public Properties

        /// <summary>
        /// Gets the list of sensors being recorded.
        /// </summary>
        /// <value>The list of sensors being recorded.</value>
        public ObservableCollection<Sensor> Sensors
        {
            get { return _sensors; }
        }

        /// <summary>
        /// Gets the start time of the current recording session.
        /// If no recording is occurring then <see cref="DateTime.MinValue"/> is returned.
        /// </summary>
        public DateTime RecordingStartTime
        {
            get { return _currentRecordingSessionStartTime; }
        }

        /// <summary>
        /// Gets the duration of the current recording session.
        /// </summary>
        public TimeSpan RecordingDuration
        {
            get
            {
                if (RecordingStartTime == DateTime.MinValue)
                    return TimeSpan.Zero;

                return DateTimePrecise.Now - _currentRecordingSessionStartTime;
            }
        }

        /// <summary>
        /// Gets the number of records collected in the current log file.
        /// </summary>
        public int NumberOfRecordsCollected
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the number of data bytes collected for the current log file.
        /// </summary>
        public double NumberOfDataBytesCollected
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether data is being recorded.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return _isRecording;
            }
            private set
            {
                _isRecording = value;
                OnPropertyChanged("IsRecording");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current data set being recorded has been saved to
        /// a file. Data that has been gathered from a file is considered saved, while data that is
        /// recorded or cleared are not considered saved.
        /// </summary>
        public bool IsDataSetSaved
        {
            get { return _isDataSetSaved; }
            private set
            {
                _isDataSetSaved = value;
                OnPropertyChanged("IsDataSetSaved");
            }
        }

        /// <summary>
        /// Gets the data streams that data is being logged for.
        /// </summary>
        public IList<DataStream> LoggedDataStreams
        {
            get { return _dataStreams; }
        }

        /// <summary>
        /// Gets all data that has been logged to the data log.
        /// </summary>
        public IList<DataRecord> LoggedData
        {
            get { lock (_records) return _records.ToList(); }
        }

        /// <summary>
        /// Gets the enumerable data set of <see cref="DataRecord"/> objects.
        /// </summary>
        /// <returns>
        /// The enumerable data set of <see cref="DataRecord"/> objects.
        /// </returns>
        public IList<DataRecord> DataSet
        {
            get { lock (_records) return _records.ToArray(); }
        }

        /// <summary>
        /// Gets a snapshot of the recorded <see cref="DataRecord"/> objects.
        /// </summary>
        public IList<DataRecord> Records
        {
            get { lock (_records) return _records.ToArray(); }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// A collection of the sensors being recorded.
        /// </summary>
        private readonly ObservableCollection<Sensor> _sensors =
            new ObservableCollection<Sensor>();

        /// <summary>
        /// The data records captured during this recording.
        /// </summary>
        private readonly Queue<DataRecord> _records = new Queue<DataRecord>();

        /// <summary>
        /// A set of sensor mappings of the form: (runtime object, Sensor object).
        /// This object is used to convert between the runtime ids and sensor objects.
        /// </summary>
        private readonly Dictionary<object, Sensor> _sensorMapping =
            new Dictionary<object, Sensor>();

        /// <summary>
        /// Time stamp of the start of the last recording session.
        /// </summary>
        private DateTime _currentRecordingSessionStartTime = DateTime.MinValue;

        /// <summary>
        /// Running total of all recording time not counting the current recording session.
        /// </summary>
        private TimeSpan _runningRecordingTimeAccumulation = TimeSpan.Zero;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogger"/> class.
        /// </summary>
        public DataLogger()
        {
            NumberOfDataBytesCollected = 0;
            NumberOfRecordsCollected = 0;
            _currentRecordingSessionStartTime = DateTime.MinValue;
        }

        #endregion

        #region Methods that affect data

        private void DataStreamListener(object id, object[] values)
        {
            var dr = new DataRecord(DateTimePrecise.Now, values);

            lock (_records)
            {
                _records.Enqueue(dr);
                NumberOfRecordsCollected += 1;
                NumberOfDataBytesCollected += (sizeof(double)*values.Length);
            }
        }


        public void StartRecording() {

            _dataStreams = new List<DataStream>(_dataSystem.DataStreams);

            _dataSystem.AddDataStreamListener(DataStreamListener, 0, _dataStreams);

            _currentRecordingSessionStartTime = DateTimePrecise.Now;

            IsDataSetSaved = false;
            IsRecording = true;
        }

        public void StopRecording() {

            _dataSystem.RemoveDataStreamListener(DataStreamListener, 0);

            var now = DateTimePrecise.Now;
            _runningRecordingTimeAccumulation += now - _currentRecordingSessionStartTime;
            _currentRecordingSessionStartTime = DateTime.MinValue;

            IsRecording = false;
        }

        /// <summary>
        /// Resets the data log. This will clear any recorded data.
        /// </summary>
        public void Reset()
        {
            lock (_records)
                _records.Clear();
            NumberOfDataBytesCollected = 0;
            NumberOfRecordsCollected = 0;
            _currentRecordingSessionStartTime = DateTime.MinValue;
            _runningRecordingTimeAccumulation = TimeSpan.Zero;
            IsDataSetSaved = false;
        }

        /// <summary>
        /// Returns an array of double values length long that is filled in with
        /// NaN.
        /// </summary>
        /// <param name="length">The length of the array.</param>
        /// <returns>Returns an array of double values length long that is filled in with
        /// NaN.</returns>
        private static double[] GetNanArray(int length)
        {
            var m = new List<double>();
            for (var i = 0; i < length; i++)
                m.Add(double.NaN);

            return m.ToArray();
        }

        /// <summary>
        /// Converts the double value by calling the <see cref="MConv.RadsToDegs"/> method.
        /// </summary>
        /// <param name="m"> The m </param>
        /// <returns> The result of the operation </returns>
        private static double[] ConvertRadsToDegs(double[] m)
        {
            return Array.ConvertAll(m, MConv.RadsToDegs);
        }

        #endregion

        #region Methods that deal with data logs

        /// <summary>
        /// Loads the specified log file.
        /// </summary>
        /// <param name="filename">Filename to load.</param>
        public void LoadDataSet(string filename)
        {
            // Clear out the current data.
            lock (_records)
                _records.Clear();

            // Open the file and create the stream reader and associated input queue.
            var fs = File.Open(filename, FileMode.Open, FileAccess.Read);
            using var reader = new StreamReader(fs);

            // Skip the header line.
            reader.ReadLine();

            while (!reader.EndOfStream)
            {
                // First we read each record and fill in a data record object.
                var dr = new DataRecord();
                var data = new List<object>();

                // parse elements from record.
                var elements = new Queue<string>(reader.ReadLine().Split('\t'));

                // retrieve timestamp from the data set.
                dr.Timestamp = DateTime.Parse(elements.Dequeue());

                // put in the ypr.
                for (var i = 0; i < 3; i++)
                {
                    var s = elements.Dequeue();
                    if (string.IsNullOrEmpty(s))
                        data.Add(double.NaN);
                    else
                        data.Add(MConv.DegsToRads(CultureTools.CultureParseDouble(s)));
                }

                // we don't know the type of the parameters, but we'll try and cast them to doubles
                foreach (var s in elements)
                {
                    if (string.IsNullOrEmpty(s))
                        data.Add(double.NaN);
                    else
                        data.Add(CultureTools.CultureParseDouble(s));
                }

                // add the set to the data set.
                dr.Data = data.ToArray();
                lock (_records)
                    _records.Enqueue(dr);
            }
            reader.Close();

            // We didn't record this on the fly, so set the data set saved flag.
            IsDataSetSaved = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Triggers whenever a property in the model has changed, informing listeners of such an event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Responds to changes to the list of <see cref="Element"/> objects available which are
        /// <see cref="Sensor"/> types.
        /// </summary>
        /// <param name="sender"> The source of the event </param>
        /// <param name="e"> The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data. </param>
        private void SensorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Add all new sensors to the data log list.
                foreach (var o in e.NewItems)
                {
                    var s = (Sensor) o;
                    Sensors.Add(s);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Remove all old sensors from the data log list.
                foreach (var o in e.OldItems)
                {
                    var s = (Sensor) o;
                    Sensors.Remove(s);
                }
            }
        }

        /// <summary>
        /// Invokes the PropertyChanged event when a value in the container has
        /// changed.
        /// </summary>
        /// <param name="propertyName">An optional parameter that provides the
        /// name of the property that changed.</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ISystemModule Members

        /// <summary>
        /// Runs the service.
        /// </summary>
        public void Run()
        {
            // Not used.
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        public void Stop()
        {
            // Not used.
        }

        /// <summary>
        /// Initializes the service. This can be used to initialize the service after all
        /// systems have been initialized as well.
        /// </summary>
        /// <param name="serviceBank"></param>
        public void Initialize(ISeServiceProvider serviceBank)
        {
            _sensorSystem = serviceBank.RetrieveService<ISensorSystem>();
            _dataSystem = serviceBank.RetrieveService<IDataSystem>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();

            _elementRepo.RegisterElementListChangedListener(
                Common.SensorTypeId,
                SensorsCollectionChanged);
        }

        /// <summary>
        /// Deinitializes the service.
        /// </summary>
        public void Deinitialize()
        {
            // Not used.
        }

        /// <summary>
        /// Gets an array of interfaces to pass into a custom module added by the user.
        /// </summary>
        /// <returns>
        /// A list of lists of interfaces.
        /// </returns>
        public object[] GetAuxiliaryInterfaces()
        {
            return null;
        }

        #endregion

        private bool _isDataSetSaved;

        private bool _isRecording;

        private ISensorSystem _sensorSystem;
        private IDataSystem _dataSystem;
        private List<DataStream> _dataStreams;
        private IElementRepository _elementRepo;
    }
}
