/*
 * Keeps the program's registry of data streams and routes new samples from them to subscribed
 * listeners. While recording, it appends each sample to a file-backed data set, and it plays
 * loaded data sets back on a timer. Incoming data enters through ReceiveDataStreamData. Each
 * listener gets an array in the order of its own requested streams, and a recording session stores
 * rows in its own column order. Built-in functions subscribe as listeners, and their outputs
 * re-enter through ReceiveDataStreamData. LoadPlaybackData must precede Play, and
 * StartNewRecording must precede StopRecording; the playback enumerator is shared by timer ticks
 * and seeks under _lockForDataPlayback.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.ComponentModel;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Controllers.DataLogger;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Data.Export;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Views.Data.Export;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;
using Timer = System.Threading.Timer;


namespace TorteDex.SensorExplorer.Data
{


    /// <summary>
    /// Represents the subsystem responsible for managing and recording data.
    /// </summary>
    internal class DataSystem : IDataSystem, IDataLogger, ISimplePlayback
    {
        #region Fields

        /// <summary>
        /// Changed only through the DataMode property, whose setter also raises the derived
        /// IsInLiveDataMode notice.
        /// </summary>
        private DataMode _dataMode;
       
        /// <summary>
        /// Duplicates are kept; every change is wrapped in a delay/push pair, so subscribers are
        /// notified once per batch after the change is complete.
        /// </summary>
        private readonly EnhancedObservableCollection<DataStream> _dataStreams = new EnhancedObservableCollection<DataStream>(enableModifying: true, ignoreDuplicates: false);

        private readonly EnhancedObservableCollection<IBuiltInFunction> _builtInFunctions = new EnhancedObservableCollection<IBuiltInFunction>(enableModifying: true, ignoreDuplicates: false);
        private object _activeRecordingSessionLockObject = new object();

        /// <summary>
        /// Keyed by callback plus listen id, so one callback can subscribe many times under
        /// different ids, as built-in functions do. The value is the requested stream list, whose
        /// order fixes the order of values in every callback array.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<DataStreamListener, object>, IEnumerable<DataStream>> _listeners = new ConcurrentDictionary<Tuple<DataStreamListener, object>, IEnumerable<DataStream>>();
        /// <summary>
        /// Same keying and ordering rule as _listeners, for callbacks that also receive a
        /// timestamp.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<DataStreamTimeStampedListener, object>, IEnumerable<DataStream>> _timestampedlisteners = new ConcurrentDictionary<Tuple<DataStreamTimeStampedListener, object>, IEnumerable<DataStream>>();

        /// <summary>
        /// Rebuilt from scratch by InitializeExportOptions on each export, so it reflects the
        /// current data set and the extra-features flag.
        /// </summary>
        private readonly List<DataExportViewOption> _exportOptions = new List<DataExportViewOption>();
        /// <summary>
        /// Maps each wizard option to the exporter that performs it; cleared and refilled together
        /// with _exportOptions.
        /// </summary>
        private readonly Dictionary<DataExportViewOption, IDataExporter> _exportOptionsMapper = new Dictionary<DataExportViewOption, IDataExporter>();

        /// <summary>
        /// Filled with Dictionary.Add, so a stream can carry extra information only once until
        /// UnregisterDataStreams removes it; a second Add throws ArgumentException.
        /// </summary>
        private readonly Dictionary<DataStream, DataStreamExtraInformation> _dataStreamExtraInformation = new Dictionary<DataStream, DataStreamExtraInformation>();

        /// <summary>
        /// Filled only by the LoadDataSet overload that takes a name map, and read by GetSourceName
        /// and HasSourceName.
        /// </summary>
        private readonly Dictionary<DataStream, string> _HACK_dataStreamToSourceName = new Dictionary<DataStream, string>();

        #region I Data Logger implementations
        /// <summary>
        /// Non-null only between StartNewRecording and StopRecording.
        /// </summary>
        private IDataSet _currentRecordingSession;
        private DataLoggingMode _currentMode;
        #endregion I Data Logger implementations

        #region ISimplePlayback Implementation
        /// <summary>
        /// Moves from NoData to Loaded in LoadPlaybackData and from Loaded to Playing in Play. It
        /// returns to Loaded in Stop or when the enumerator runs out, and RemoveDataSet sets it
        /// back to NoData.
        /// </summary>
        private PlaybackState _state;
        private DateTime _currentPlaybackPosition;
        private IDataSet _loadedPlaybackData;
        /// <summary>
        /// Created disabled. Each tick sends one record and re-arms the timer one-shot with the gap
        /// to the next record, so ticks never overlap.
        /// </summary>
        private readonly Timer _playbackTimer;
        /// <summary>
        /// Points at the next record to send; null makes the next Play start again from the first
        /// record.
        /// </summary>
        private IEnumerator<DataRecord> _dataPlaybackEnumerator;
        /// <summary>
        /// Serializes timer ticks against seeks from RequestChangePlaybackPosition, since both
        /// advance and replace _dataPlaybackEnumerator.
        /// </summary>
        private readonly object _lockForDataPlayback = new object();
        #endregion ISimplePlayback Implementation

        #region Service Requirements
        private readonly IProgram _program;
        private readonly ISensorSystem _sensorSystem;

        private IElementRepository _elementRepo;
        private readonly IStatusBarNotify _statusBarNotify;
        private IHacks _hacks;

        private readonly Control _mainWindow;
        #endregion Service Requirements
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets the collection of data streams.
        /// </summary>
        public IObservableCollection<DataStream> DataStreams
        {
            get { return _dataStreams; }
        }

        #region IDataSystem Methods

        public bool IsDataSetRenameValid(IDataSet dataSetBeingRenamed, string suggestedNewName)
        {
            // Checks every data set in the repository, including the one being renamed, with
            // case-sensitive string comparison; an empty repository makes any name valid.
            return _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<IDataSet>().ToList().TrueForAll(ds => ds.Name != suggestedNewName);
        }

        public void RegisterDataStreams(IEnumerable<DataStream> dataStreams)
        {
            // Notifications are held until the whole range is added, so subscribers see one change
            // instead of one per stream.
            _dataStreams.DelayNotificationsAndEnableModifying();
            _dataStreams.AddRange(dataStreams);
            _dataStreams.PushNotificationsAndDisableModifying();
        }

        /// <summary>
        /// The arrays are paired by index, so extraInformation must be at least as long as
        /// dataStreams. A stream that already has extra information makes Add throw partway
        /// through, after earlier pairs were stored.
        /// </summary>
        public void RegisterDataStreams(DataStream[] dataStreams, DataStreamExtraInformation[] extraInformation)
        {
            _dataStreams.DelayNotificationsAndEnableModifying();

            for (int i = 0; i < dataStreams.Length; i++)
            {
                var stream = dataStreams[i];
                _dataStreams.Add(stream);
                _dataStreamExtraInformation.Add(stream, extraInformation[i]);
            }

            _dataStreams.PushNotificationsAndDisableModifying();
        }

        public void UnregisterDataStreams(IEnumerable<DataStream> dataStreams)
        {
            _dataStreams.DelayNotificationsAndEnableModifying();
            // Extra information is removed for the same streams; the ContainsKey check lets
            // streams registered without it pass through.
            _dataStreams.RemoveRange(dataStreams);

            foreach (var dataStream in dataStreams)
                if (_dataStreamExtraInformation.ContainsKey(dataStream))
                    _dataStreamExtraInformation.Remove(dataStream);

            _dataStreams.PushNotificationsAndDisableModifying();
        }

        /// <summary>
        /// Throws ArgumentException if the stream already has information registered.
        /// </summary>
        public void RegisterDataStreamExtraInformation(DataStream associatedDataStream, DataStreamExtraInformation information)
        {
            _dataStreamExtraInformation.Add(associatedDataStream, information);
        }

        public DataStreamExtraInformation RetrieveDataStreamExtraInformation(DataStream dataStream)
        {
            // Unknown streams yield null instead of a KeyNotFoundException.
            if (!_dataStreamExtraInformation.ContainsKey(dataStream))
                return null;
            return _dataStreamExtraInformation[dataStream];
        }

        public void AddDataStreamListener(DataStreamListener dataStreamListener, object listenId, IEnumerable<DataStream> requestedDataStreams)
        {
            // Tuple equality compares both items, and delegates compare by target and method. A
            // new delegate made from the same method group later still finds this entry.
            var tuple = new Tuple<DataStreamListener, object>(dataStreamListener, listenId);

            if (_listeners.ContainsKey(tuple))
                return; // Tuple already exists, therefore we must not have gotten an unregister request last time

            // TryAdd also returns false if another thread added the same pair after the check, so
            // the first stream list always wins.
            _listeners.TryAdd(tuple, requestedDataStreams);
        }

        public void AddDataStreamListener(DataStreamTimeStampedListener dataStreamListener, object listenId, IEnumerable<DataStream> requestedDataStreams)
        {
            // With no prior check, TryAdd simply keeps the existing entry and ignores the new
            // stream list on a duplicate pair.
            _timestampedlisteners.TryAdd(new Tuple<DataStreamTimeStampedListener, object>(dataStreamListener, listenId), requestedDataStreams);
        }

        public void RemoveDataStreamListener(DataStreamListener dataStreamListener, object listenId)
        {
            // Removing a pair that was never added does nothing.
            _listeners.TryRemove(new Tuple<DataStreamListener, object>(dataStreamListener, listenId), out _);
        }

        public void RemoveDataStreamListener(DataStreamTimeStampedListener dataStreamListener, object listenId)
        {
            _timestampedlisteners.TryRemove(new Tuple<DataStreamTimeStampedListener, object>(dataStreamListener, listenId), out _);
        }

        public void ReceiveDataStreamData(IEnumerable<DataStream> dataStreams, IEnumerable<object> data)
        {
            // The two checks are independent, so one batch can be forwarded, recorded, both or
            // neither, depending on DataMode and CurrentMode.
            if (IsInLiveDataMode)
                SendDataToListeners(dataStreams, data);

            if (CurrentMode == DataLoggingMode.Recording)
                AddNewDataRecord(dataStreams, data);
        }

        public IObservableCollection<IBuiltInFunction> BuiltInFunctions
        {
            get { return _builtInFunctions; }
        }

        #endregion IDataSystem Methods

        #endregion Properties

        #region IDataSystem Properties

        /// <summary>
        /// Gets the current data mode the system is in.
        /// </summary>
        public DataMode DataMode
        {
            get { return _dataMode; }
            private set
            {
                _dataMode = value;
                // IsInLiveDataMode is derived from DataMode, so it has no setter of its own and is
                // announced here.
                OnPropertyChanged("DataMode");
                OnPropertyChanged("IsInLiveDataMode");
            }
        }

        /// <summary>
        /// Gets whether or not the data system is in mode DataMode.Live, represented as a bool. 
        /// </summary>
        public bool IsInLiveDataMode { get { return DataMode == DataMode.Live; } }

        /// <summary>
        /// Only PauseLiveData and ResumeLiveData change it, and each change raises a notice.
        /// </summary>
        private bool _isLiveDataPaused;
        public bool IsLiveDataPaused
        {
            get
            {
                return _isLiveDataPaused;
            }
            private set
            {
                _isLiveDataPaused = value;
                OnPropertyChanged("IsLiveDataPaused");
            }
        }

        #endregion IDataSystem Properties

        #region IDataSystem Methods
        public void PauseLiveData()
        {
            IsLiveDataPaused = true;
        }

        public void ResumeLiveData()
        {
            IsLiveDataPaused = false;
        }

        public void ChangeDataMode(DataMode newMode)
        {
            // Switching to the current mode returns before anything is purged.
            if (DataMode == newMode)
                return;
            // Running playback is halted before the program's data is purged, so no further tick
            // sends old records after the purge.
            if (DataMode == DataMode.Playback && State == PlaybackState.Playing)
                Stop();

            // Purging before the switch clears data from the old mode before listeners see the new
            // mode.
            _program.PurgeData();
            DataMode = newMode;
        }

        public void RemoveDataSet(IDataSet dataSet)
        {
            // The data set is unregistered first. If it is the loaded playback data, playback is
            // stopped and cleared, and State goes back to NoData.
            this._elementRepo.UnregisterElement(dataSet);
            if (dataSet == LoadedPlaybackData)
            {
                if (State == PlaybackState.Playing)
                    Stop();
                _loadedPlaybackData = null;
                _dataPlaybackEnumerator = null;
                State = PlaybackState.NoData;
            }

            // Each file format type has its own Delete, so the backing file is deleted by concrete
            // type. Any other type throws NotSupportedException after it has already been
            // unregistered.
            if (dataSet is FileBackedDataSet_v0_1)
                (dataSet as FileBackedDataSet_v0_1).Delete();
            else if (dataSet is FileBackedDataSet_v0_1_1)
                (dataSet as FileBackedDataSet_v0_1_1).Delete();
            else if (dataSet is FileBackedDataSet_v0_1_2)
                (dataSet as FileBackedDataSet_v0_1_2).Delete();
            else if (dataSet is FileBackedDataSet_v0_1_3)
                (dataSet as FileBackedDataSet_v0_1_3).Delete();
            else
                throw new NotSupportedException();
        }

        public string GetSourceName(DataStream dataStream)
        {
            // The indexer throws KeyNotFoundException for streams without a name, so callers check
            // HasSourceName first.
            return this._HACK_dataStreamToSourceName[dataStream];
        }

        public bool HasSourceName(DataStream dataStream)
        {
            return this._HACK_dataStreamToSourceName.ContainsKey(dataStream);
        }

        public void ExportDataRecording(IDataSet data)
        {
            // Options are rebuilt first, so the wizard receives lists that match this data set.
            this.InitializeExportOptions(data);
            var view = new DataExportWizardView();
            var controller = new DataExportWizardController(view, _exportOptions, _exportOptionsMapper, data, _program, _sensorSystem, _statusBarNotify, _mainWindow);
            // ShowDialog is modal, so this call returns only after the wizard closes.
            view.ShowDialog();
        }

        private void InitializeExportOptions(IDataSet data)
        {
            this._exportOptions.Clear();
            this._exportOptionsMapper.Clear();

            List<string> rawDataSerialNumbers = new List<string>();
            // Stays an empty list when the data set has no raw sensor logging, and
            // RawDataOptionsView receives that empty list.
            if (data.SupportsSensorRawDataLogging)
                rawDataSerialNumbers = data.GetRawDataSensorSerialNumbers();

            DataExportViewOption interleaved = new DataExportViewOption("Interleaved", new GenericOptionsView(), new TabularDataExportPreview());
            DataExportViewOption individualTimeScales = new DataExportViewOption("IndividualTimeScales", new IndividualOptionsView(), new TabularDataExportPreview());
            DataExportViewOption googleEarth = new DataExportViewOption("Google Earth", new GoogleEarthOptionsView(), new KryptonLabel() { Text = "No Preview Available", LabelStyle = LabelStyle.TitleControl });
            DataExportViewOption insDebug = new DataExportViewOption("INS Debug", new InsDebugOptionsView(), new TabularDataExportPreview());
            DataExportViewOption insStateImuGpe = new DataExportViewOption("INS State/IMU/GPE", new InsStateImuGpeOptionsView(), new TabularDataExportPreview());
            DataExportViewOption kmlFile = new DataExportViewOption("KML File", new KmlFileOptionsView(), new KryptonLabel() { Text = "No Preview Available", LabelStyle = LabelStyle.TitleControl });
            DataExportViewOption matlabFile = new DataExportViewOption("MATLAB File", new MatlabFileOptionsView(), new KryptonLabel() { Text = "No Preview Available", LabelStyle = LabelStyle.TitleControl });
            DataExportViewOption rawData = new DataExportViewOption("Raw Data", new RawDataOptionsView(rawDataSerialNumbers), new KryptonLabel() { Text = "No Preview Available", LabelStyle = LabelStyle.TitleControl });
            _exportOptions.Add(interleaved);
            _exportOptions.Add(individualTimeScales);
            _exportOptions.Add(googleEarth);
            // The two INS options are listed only when extra features are enabled.
            if (_program.IsExtraFeaturesEnabled)
                _exportOptions.Add(insDebug);
            if (_program.IsExtraFeaturesEnabled)
                _exportOptions.Add(insStateImuGpe);
            _exportOptions.Add(rawData);

            // A new exporter is created for each option on every export, so no exporter state
            // carries over between exports. The two INS exporters receive the temporary storage
            // location.
            _exportOptionsMapper[interleaved] = new InterleavedDataExporter();
            _exportOptionsMapper[individualTimeScales] = new IndividualTimeScaleExporter();
            _exportOptionsMapper[googleEarth] = new GoogleEarthDataExporter(_hacks);
            _exportOptionsMapper[insDebug] = new InsDebugDataExporter(AppUtils.GetTempStorageLocation());
            _exportOptionsMapper[insStateImuGpe] = new InsStateImuGpeDataExporter(AppUtils.GetTempStorageLocation());
            _exportOptionsMapper[kmlFile] = new KmlFileDataExporter();
            _exportOptionsMapper[matlabFile] = new MatlabFileDataExporter();
            _exportOptionsMapper[rawData] = new RawDataExporter();
        }

        public void AddBuiltInFunction(IBuiltInFunction builtInFunction)
        {
            // Modifying is allowed and notifications are delayed, so subscribers see the function
            // only after its streams and listener are in place.
            this._builtInFunctions.AllowModifying = true;
            this._builtInFunctions.DelayNotifications();

            this._builtInFunctions.Add(builtInFunction);

            //Add new data streams from the built in function only
            foreach (var outDataStream in builtInFunction.OutputDataStreams)
            {
                // Single-element arrays let each output use the paired overload, which marks it as
                // BuiltInFunctionData.
                var dataStreams = new[] { outDataStream };
                var dataStreamInfo = new[] { new DataStreamExtraInformation(DataStreamType.BuiltInFunctionData, true) };
                // Each call pushes its own _dataStreams notification, so a function with three
                // outputs causes three notices.
                this.RegisterDataStreams(dataStreams, dataStreamInfo);
            }

            //Register for updates to the newly added builtin function
            this.AddDataStreamListener(this.ProcessDataForBuiltInFunction, builtInFunction, builtInFunction.InputDataStreams);

            // Subscribing with the function itself as listen id lets ProcessDataForBuiltInFunction
            // recover the function from the id. A second function with the same inputs gets its
            // own entry because its id differs.
            this._builtInFunctions.AllowModifying = false;
            this._builtInFunctions.PushNotifications();
        }

        public void RemoveBuiltInFunction(IBuiltInFunction builtInFunction)
        {
            this._builtInFunctions.AllowModifying = true;
            this._builtInFunctions.DelayNotifications();

            // The listener is removed before the outputs are unregistered, so no new input reaches
            // the function while its streams disappear. The delegate matches the one stored in
            // AddBuiltInFunction because delegate equality compares target and method.
            this.RemoveDataStreamListener(this.ProcessDataForBuiltInFunction, builtInFunction);
            this.UnregisterDataStreams(builtInFunction.OutputDataStreams);

            this._builtInFunctions.Remove(builtInFunction);

            this._builtInFunctions.AllowModifying = false;
            this._builtInFunctions.PushNotifications();
        }
        #endregion IDataSystem Methods

        #region INotifyPropertyChanged Events/Handlers
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged

        #region IDataLogger Methods/Properties/Events
        /// <summary>
        /// Gets the DataSet instance that is currently recording data.  
        /// </summary>
        public IDataSet CurrentRecordingSession
        {
            get { return _currentRecordingSession; }
            private set
            {
                _currentRecordingSession = value;
                OnPropertyChanged("CurrentRecordingSession");
               
            }
        }

        public DataLoggingMode CurrentMode
        {
            get { return _currentMode; }
            private set
            {
                _currentMode = value;
                OnPropertyChanged("CurrentMode");
            }
        }

        /// <summary>
        /// Set just after the data set's own StartTime, so the two can differ slightly.
        /// </summary>
        public DateTime CurrentRecordingStartTime { get; private set; }

        /// <summary>
        /// An estimate of 8 bytes per value slot per record, with null slots counted too. A session
        /// with 5 streams grows by 40 per record.
        /// </summary>
        public int CurrentRecordingNumberOfBytesCollected { get; private set; }

        public IDataSet StartNewRecording()
        {
            // Recording is refused during playback and while a recording is already running.
            if (DataMode == DataMode.Playback || CurrentMode == DataLoggingMode.Recording)
                throw new InvalidOperationException();

            //Create data file & set up to receive data

            string fileName = Guid.NewGuid() + ".log";
            string fullPath = Path.Combine(AppUtils.GetDataSetStorageLocation(), fileName);

            // Only streams whose Source is a Sensor become columns; their order here is the row
            // order AddNewDataRecord later fills.
            var validDataStreams = _dataStreams.Where(ds => ds.Source is Sensor).ToList();

            FileBackedDataSet_v0_1_3 result = FileBackedDataSet_v0_1_3.CreateNew(validDataStreams.ToArray(), fullPath);
            result.StartTime = DateTimePrecise.Now;

            // The as cast yields null for sensors whose LowLevelAccess is not a VnDevice, and
            // those nulls are passed on unchanged.
            var devices = _elementRepo.RetrieveElementList(Model.Common.SensorTypeId).Cast<Sensor>().Select(x => x.LowLevelAccess as VnDevice);
            result.StartLoggingRawSensorData(devices);

            var dataSetNames = _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<IDataSet>().Select(x => x.Name);
            // The name is derived from the base "Recording" and the existing data set names.
            result.Name = _program.NextDefaultItemName(dataSetNames, "Recording");

            // The session is assigned before CurrentMode becomes Recording. ReceiveDataStreamData
            // starts calling AddNewDataRecord as soon as the mode changes, and that method reads
            // the session.
            CurrentRecordingSession = result;
            CurrentRecordingStartTime = DateTimePrecise.Now;
            CurrentMode = DataLoggingMode.Recording;
            _statusBarNotify.UpdateStatusBar("Data recording started");
			
			return CurrentRecordingSession;
        }

        public void StopRecording()
        {
            // Throws unless a recording is running.
            if (CurrentMode != DataLoggingMode.Recording)
                throw new InvalidOperationException();

            CurrentRecordingSession.StopLoggingRawSensorData();
            // The mode changes before the file is finalized, so ReceiveDataStreamData stops
            // appending before FinalizeRecording runs.
            CurrentMode = DataLoggingMode.FreeRunning;
            CurrentRecordingSession.Duration = DateTimePrecise.Now - CurrentRecordingSession.StartTime;
            ((FileBackedDataSet_v0_1_3)CurrentRecordingSession).FinalizeRecording();

            // Registering the finished session makes it a normal data set that can be renamed,
            // exported, played back or removed.
            _elementRepo.RegisterElement(Model.Common.DataSetTypeId, CurrentRecordingSession, new DataSetProperties(CurrentRecordingSession, this));
            _statusBarNotify.UpdateStatusBar("Data recording stopped");
            CurrentRecordingSession = null;
        }

        public void Reset()
        {
            // Always throws.
            throw new NotSupportedException();
        }
        #endregion IDataStorage Methods/Properties/Events

        #region IDataSystem Methods
        public void LoadDataSet(IDataSet dataSet)
        {
            // Streams are added without extra information, so RetrieveDataStreamExtraInformation
            // returns null for them.
            _elementRepo.RegisterElement(Model.Common.DataSetTypeId, dataSet, new DataSetProperties(dataSet, this));
            RegisterDataStreams(dataSet.DataStreams);
        }

        public void LoadDataSet(IDataSet dataSet, Dictionary<DataStream, string> dataStreamToSourceName)
        {
            LoadDataSet(dataSet);
            // Dictionary.Add throws if a stream already has a source name from an earlier load.
            foreach(var kvp in dataStreamToSourceName)
                this._HACK_dataStreamToSourceName.Add(kvp.Key, kvp.Value);
        }
        #endregion IDataSystem Methods

        #region ISimplePlayback Methods/Properties/Events
        public PlaybackState State
        {
            get { return _state; }
            private set
            {
                _state = value; 
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notice.
        /// </summary>
        public DateTime CurrentPlaybackPosition
        {
            get { return _currentPlaybackPosition; }
            private set { _currentPlaybackPosition = value; }
        }

        public IDataSet LoadedPlaybackData
        {
            get { return _loadedPlaybackData; }
            // Also resets the position to the data set's start; a null value throws when StartTime
            // is read.
            private set
            {
                _loadedPlaybackData = value;
                _currentPlaybackPosition = _loadedPlaybackData.StartTime;
                OnPropertyChanged("LoadedPlaybackData");
            }
        }

        public event EventHandler PlayBackStarted;

        public void LoadPlaybackData(IDataSet dataRecording)
        {
            // A new data set can't be loaded while playing; Stop must come first.
            if (State == PlaybackState.Playing)
                throw new InvalidOperationException();

            LoadedPlaybackData = dataRecording;
            CurrentPlaybackPosition = LoadedPlaybackData.StartTime;
            // A null enumerator forces the next Play to begin at the first record and raise
            // PlayBackStarted.
            _dataPlaybackEnumerator = null;
            State = PlaybackState.Loaded;
        }

        public void Play()
        {
            // Play needs loaded data and is refused while already playing.
            if (State == PlaybackState.NoData || State == PlaybackState.Playing)
                throw new InvalidOperationException();

            // This runs after a load, after RemoveDataSet, or when the last playback ran to the
            // end. Only this path purges program data.
            if (_dataPlaybackEnumerator == null)
            {
                _dataPlaybackEnumerator = LoadedPlaybackData.GetEnumerator();
                _dataPlaybackEnumerator.MoveNext();
                CurrentPlaybackPosition = LoadedPlaybackData.StartTime;
                _program.PurgeData();

                OnPlayBackStarted();
            }

            // This rewinds when the enumerator is at or past the end. For example, with a start of
            // 10:00:00 and a duration of 30 s, a current record stamped 10:00:30 counts as
            // finished and playback restarts without a purge.
            if (_dataPlaybackEnumerator.Current == null || _dataPlaybackEnumerator.Current.Timestamp >= LoadedPlaybackData.StartTime + LoadedPlaybackData.Duration)
            {
                _dataPlaybackEnumerator = LoadedPlaybackData.GetEnumerator();
                _dataPlaybackEnumerator.MoveNext();
                CurrentPlaybackPosition = LoadedPlaybackData.StartTime;

                OnPlayBackStarted();
            }

            // The setter is used directly rather than ChangeDataMode, so entering playback here
            // does not purge data again.
            if (DataMode != DataMode.Playback)
                DataMode = DataMode.Playback;

            State = PlaybackState.Playing;
            // A due time of 0 and a period of -1 fire one tick immediately and never repeat;
            // PlaybackNextDataValue re-arms the timer for each following record.
            _playbackTimer.Change(0, -1);

            _statusBarNotify.UpdateStatusBar(LoadedPlaybackData.Name + " playback started");
        }
        #endregion ISimplePlayback Methods/Properties/Events

        #region IDataSystem Methods
        public void Initialize(ISeServiceProvider serviceBank)
        {
            // Every file in the storage folder is tried against each known format, newest first,
            // and the first successful Load wins.
            string[] dataSetFiles = Directory.GetFiles(AppUtils.GetDataSetStorageLocation());
            foreach (string path in dataSetFiles)
            {
                IDataSet dataSet = null;
                try
                {
                    dataSet = FileBackedDataSet_v0_1_3.Load(path);
                }
                catch (Exception)
                {
                    try
                    {
                        dataSet = FileBackedDataSet_v0_1_2.Load(path);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            dataSet = FileBackedDataSet_v0_1_1.Load(path);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                dataSet = FileBackedDataSet_v0_1.Load(path);
                            }
                            catch (Exception)
                            {
                                //Files that match no known format are skipped
                            }
                        }
                    }
                }

                // Files that loaded under no format leave dataSet null and are not registered.
                if (dataSet != null)
                    this.LoadDataSet(dataSet);
            }
        }

        public void Run()
        {
        }
        #endregion IDataSystem Methods

        #region ISimplePlayback Methods/Properties/Events
        public void Stop()
        {
            // Throws unless playing.
            if (State != PlaybackState.Playing)
                throw new InvalidOperationException();

            // Passing -1 twice disables the timer. A tick already running sees State is Loaded and
            // does not re-arm the timer.
            _playbackTimer.Change(-1, -1);
            State = PlaybackState.Loaded;

            _statusBarNotify.UpdateStatusBar(LoadedPlaybackData.Name + " playback stopped");
        }

        /// <summary>
        /// Seeks by replaying data under the playback lock. The program data is purged, the
        /// enumerator is rewound, and records are sent to listeners until the position reaches the
        /// target, so listeners hold everything up to that point.
        /// </summary>
        public void RequestChangePlaybackPosition(double locationAsPercentage)
        {
            lock (_lockForDataPlayback)
            {
                _program.PurgeData();
                // locationAsPercentage is on a 0 to 100 scale. For example, a start of 12:00:00, a
                // 200 s duration and 25 give a target time of 12:00:50.
                var searchTime = this.LoadedPlaybackData.StartTime.AddSeconds(this.LoadedPlaybackData.Duration.TotalSeconds * locationAsPercentage / 100.0);
                _dataPlaybackEnumerator = LoadedPlaybackData.GetEnumerator();
                _dataPlaybackEnumerator.MoveNext();
                CurrentPlaybackPosition = LoadedPlaybackData.StartTime;
                // If the records run out first, SendOutNextPlaybackValue nulls the enumerator and
                // sets State to Loaded, which ends the loop.
                while (_dataPlaybackEnumerator != null && CurrentPlaybackPosition < searchTime)
                    SendOutNextPlaybackValue();
            }
        }
        #endregion ISimplePlayback Methods/Properties/Events

        #region ISystemModule Methods
        public void Deinitialize()
        {
            // Always throws.
            throw new NotSupportedException();
        }

        public object[] GetAuxiliaryInterfaces()
        {
            // Returns null, not an empty array.
            return null;
        }
        #endregion ISystemModule Methods

        #region Helper Methods

        private void ProcessDataForBuiltInFunction(object listenId, object[] newValues)
        {
            // The listen id is the function itself, as registered in AddBuiltInFunction.
            var builtInFunction = (IBuiltInFunction)listenId;
            var result = builtInFunction.ProcessNewData(newValues);
            // Results go back through the normal entry point, so a function whose inputs are
            // another function's outputs is fed in turn.
            ReceiveDataStreamData(builtInFunction.OutputDataStreams, result);
        }

        /// <summary>
        /// Builds one row in the session's column order, with null for columns absent from this
        /// batch. For example, columns [A,B,C] with a batch of streams [C,A] and data [3,1] give
        /// the row [1,null,3].
        /// </summary>
        private void AddNewDataRecord(IEnumerable<DataStream> dataStreams, IEnumerable<object> data)
        {
            var dataStreamList = new List<DataStream>(dataStreams);
            var dataList = new List<object>(data);

            var addList = new List<object>();
            foreach (DataStream ds in CurrentRecordingSession.DataStreams)
            {
                var indexOfDataStream = dataStreamList.IndexOf(ds);
                if (indexOfDataStream >= 0)
                {
                    var dataStreamData = dataList[indexOfDataStream];
                    addList.Add(dataStreamData);
                }
                else
                {
                    addList.Add(null);
                }
            }

            // Locking the session serializes appends from different threads and keeps the byte
            // counter consistent with them.
            lock (CurrentRecordingSession)
            {
                // The record is stamped when it is appended, not when the sender produced the
                // data.
                var newRecord = new DataRecord(DateTimePrecise.Now, addList.ToArray());
                var appendRecord = DateTimePrecise.Now;
                CurrentRecordingSession.AppendRecord(newRecord);
                var measureAppend = DateTimePrecise.Now;

                CurrentRecordingNumberOfBytesCollected += 8 * addList.Count;
            }
        }

        /// <summary>
        /// Sends the current record and advances the enumerator. It returns the whole milliseconds
        /// until the next record, or -1 at the end.
        /// </summary>
        private double SendOutNextPlaybackValue()
        {
            int msWaitForNextData;
            var currentRecord = _dataPlaybackEnumerator.Current;
            bool hasNextElement = _dataPlaybackEnumerator.MoveNext();

            if (hasNextElement)
            {
                var nextRecord = _dataPlaybackEnumerator.Current;

                // For example, records stamped .000 and .0126 seconds give 12.6 ms, which rounds
                // to 13. Out-of-order timestamps that give a negative gap are clamped to 0, so the
                // next record goes out at once.
                msWaitForNextData = (int)Math.Round((nextRecord.Timestamp - currentRecord.Timestamp).TotalMilliseconds);
                if (msWaitForNextData < 0)
                    msWaitForNextData = 0;
            }
            else
            {
                // At the end, State becomes Loaded, so the tick that called this does not re-arm
                // the timer and the next Play starts over.
                msWaitForNextData = -1;
                _dataPlaybackEnumerator = null;
                State = PlaybackState.Loaded;
            }

            var dataStreamList = new List<DataStream>();
            var dataList = new List<object>();
            // Null slots are skipped, so listeners are called only with streams that have a value
            // in this record.
            for (int i = 0; currentRecord != null && i < LoadedPlaybackData.DataStreams.Length; i++)
            {
                if (currentRecord.Data[i] == null)
                    continue;
                dataStreamList.Add(LoadedPlaybackData.DataStreams[i]);
                dataList.Add(currentRecord.Data[i]);
            }

            if (dataStreamList.Count > 0)
                SendDataToListeners(dataStreamList, dataList);
            // The position becomes the timestamp of the record just sent, which is what the seek
            // loop compares against its target.
            if (currentRecord != null)
                CurrentPlaybackPosition = currentRecord.Timestamp;

            return msWaitForNextData;
        }

        private void PlaybackNextDataValue(object placeHolder)
        {
            // Runs on a thread-pool thread. The lock keeps a seek from replacing the enumerator
            // mid-tick.
            lock (_lockForDataPlayback)
            {
                if (State != PlaybackState.Playing)
                    return;
                var value = SendOutNextPlaybackValue();
                // State is checked again because SendOutNextPlaybackValue sets it to Loaded at the
                // end, and that must stop the chain.
                if (State == PlaybackState.Playing)
                    _playbackTimer.Change((int)value, -1);
            }
        }

        /// <summary>
        /// Routes data the same way as the overload without a timestamp, but to the timestamped
        /// listeners, passing the given time through.
        /// </summary>
        private void SendDataToListeners(IEnumerable<DataStream> dataStreams, IEnumerable<object> data, DateTime timestamp)
        {
            var dataStreamList = new List<DataStream>(dataStreams);
            var dataList = new List<object>(data);

            // Enumerating a ConcurrentDictionary does not throw when listeners are added or
            // removed concurrently.
            foreach (var listener in _timestampedlisteners)
            {
                bool atLeastOneDataStreamFound = false;
                var dataToSend = new List<object>();
                foreach (DataStream ds in listener.Value)
                {
                    var indexOfDataStream = dataStreamList.IndexOf(ds);
                    if (indexOfDataStream >= 0)
                    {
                        var dataStreamData = dataList[indexOfDataStream];
                        dataToSend.Add(dataStreamData);
                        atLeastOneDataStreamFound = true;
                    }
                    else
                    {
                        dataToSend.Add(null);
                    }
                }
                if (atLeastOneDataStreamFound)
                {
                    // Item1 is the callback and Item2 is the listen id, so the callback can tell
                    // which subscription the data belongs to.
                    listener.Key.Item1(listener.Key.Item2, dataToSend.ToArray(), timestamp);
                }
            }
        }

        private void SendDataToListeners(IEnumerable<DataStream> dataStreams, IEnumerable<object> data)
        {
            var dataStreamList = new List<DataStream>(dataStreams);
            var dataList = new List<object>(data);

            // Callbacks run on the caller's thread: the thread that called ReceiveDataStreamData,
            // or the timer thread during playback.
            foreach (var listener in _listeners)
            {
                bool atLeastOneDataStreamFound = false;
                var dataToSend = new List<object>();
                // The array follows the listener's requested order, with null for missing streams.
                // For example, a listener wanting [X,Y] and a batch holding only Y=5 receives
                // [null,5].
                foreach (DataStream ds in listener.Value)
                {
                    var indexOfDataStream = dataStreamList.IndexOf(ds);
                    if (indexOfDataStream >= 0)
                    {
                        var dataStreamData = dataList[indexOfDataStream];
                        dataToSend.Add(dataStreamData);
                        atLeastOneDataStreamFound = true;
                    }
                    else
                    {
                        dataToSend.Add(null);
                    }
                }
                // Listeners whose streams are all absent from the batch are not called at all.
                if (atLeastOneDataStreamFound)
                {
                    listener.Key.Item1(listener.Key.Item2, dataToSend.ToArray());
                }
            }
        }

        /// <summary>
        /// Tells each file-backed data set in the repository that the program is exiting,
        /// dispatching by concrete format type; data sets of any other type are skipped.
        /// </summary>
        public void ProgramIsExiting()
        {
            foreach(object dataSet in _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId))
                if (dataSet is FileBackedDataSet_v0_1_3)
                    (dataSet as FileBackedDataSet_v0_1_3).ProgramIsExiting();
                else if (dataSet is FileBackedDataSet_v0_1_2)
                    (dataSet as FileBackedDataSet_v0_1_2).ProgramIsExiting();
                else if (dataSet is FileBackedDataSet_v0_1_1)
                    (dataSet as FileBackedDataSet_v0_1_1).ProgramIsExiting();
                else if (dataSet is FileBackedDataSet_v0_1)
                    (dataSet as FileBackedDataSet_v0_1).ProgramIsExiting();
        }

        #endregion Helper Methods

        #region Events
        /// <summary>
        /// With no subscribers, PropertyChanged is null and nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised from Play each time playback starts from the first record.
        /// </summary>
        private void OnPlayBackStarted()
        {
            if (this.PlayBackStarted != null)
            {
                this.PlayBackStarted(this, EventArgs.Empty);
            }
        }

        #endregion Events

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataSystem(IProgram program, ISensorSystem sensorSystem, IElementRepository elementRepository, IStatusBarNotify statusBarNotify, IHacks hacks, Control mainWindow)
        {
            _program = program;
            _sensorSystem = sensorSystem;
            _hacks = hacks;
            _mainWindow = mainWindow;
            _elementRepo = elementRepository;
            _statusBarNotify = statusBarNotify;
            // Due time and period of -1 create the timer disabled; Play starts it.
            _playbackTimer = new Timer(PlaybackNextDataValue, null, -1, -1);
        }
    }
}
