/*
 * Imports recorded sensor data from a file the user picks, turns it into a data set, and makes
 * that data set the primary selected element. PerformDataImport opens the import wizard, and the
 * wizard calls back into DiwfRequestStartDataImport, which picks an import path by the chosen file
 * type: replaying raw async bytes through a software sensor, loading a data-log file, or loading
 * one of the internal filter-state or MATLAB formats behind a progress bar. Each path stores its
 * result in the shared _importedDataSet field, which PerformDataImport reads once the wizard
 * closes with OK. Initialize must run first, because every import path uses the services it
 * fetches.
 */
using System;
using System.Linq;
using TorteDex.Common.Filters.Adaptors;
using TorteDex.Communication;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer.Data
{
    internal class DataImportSystem : Model.IDataImportSystem, Model.SystemModule.ISystemModule
    {
        #region Setup and Teardown

        /// <summary>
        /// Service references filled by Initialize; they are null until it runs.
        /// </summary>
        private Model.ISaveOpen _saveOpen;
        private Model.Data.IDataSystem _dataSystem;
        private Model.Data.IDataLogger _dataLogger;
        private Model.ProgramSystem.IProgram _program;
        private Model.IElementRepository _elementRepo;
        /// <summary>
        /// Result of the latest import, shared between the wizard callbacks and PerformDataImport;
        /// reset to null at the start of each import.
        /// </summary>
        private Model.Data.IDataSet _importedDataSet;
        /// <summary>
        /// Set once in the constructor, unlike the other services, which come from Initialize.
        /// </summary>
        private readonly Model.IStatusBarNotify _statusBarNotify;

        public void Initialize(Model.ISeServiceProvider serviceBank)
        {
            // Each service is fetched by its interface type from the service bank, and all five
            // are used by the import paths below.
            _saveOpen = serviceBank.RetrieveService<Model.ISaveOpen>();
            _dataSystem = serviceBank.RetrieveService<Model.Data.IDataSystem>();
            _dataLogger = serviceBank.RetrieveService<Model.Data.IDataLogger>();
            _program = serviceBank.RetrieveService<Model.ProgramSystem.IProgram>();
            _elementRepo = serviceBank.RetrieveService<Model.IElementRepository>();
        }

        /// <summary>
        /// Run, Stop and Deinitialize have no work to do, because this module holds no running
        /// resources between imports.
        /// </summary>
        public void Run()
        {
        }

        public void Stop()
        {
        }

        public void Deinitialize()
        {
        }

        public object[] GetAuxiliaryInterfaces()
        {
            // Returns null rather than an empty array, so callers must check for null before using
            // the result.
            return null;
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Keys for the internal-file choices shown in the wizard; DiwfRequestStartDataImport casts
        /// the wizard's selection back to this type to pick a loader.
        /// </summary>
        public enum TorteDexInternalFileType
        {
            Vn200FilterState,
            MatlabVn200FilterStateWithLla,
            MatlabRawSensorData
        }

        #endregion

        #region Constructors

        public DataImportSystem(Model.IStatusBarNotify statusBarNotify)
        {
            _statusBarNotify = statusBarNotify;
        }

        #endregion

        #region Methods

        public void PerformDataImport()
        {
            // Cleared first so a cancelled or failed import does not leave an earlier data set to
            // be selected.
            _importedDataSet = null;

            var importFilePath = _saveOpen.AskUserToOpenFile();

            // A null path means the user closed the open-file dialog without choosing a file, so
            // the import ends with nothing changed.
            if (importFilePath == null)
            {
                return;
            }

            // Each dictionary key is an enum value and its string is the label shown to the user;
            // the selected key comes back through SelectedTorteDexInternalFileType.
            var importDataWizardForm = new Views.Data.ImportWizard.DataImportWizardForm(
                new System.Collections.Generic.Dictionary<object, string>()
                    {
                        { TorteDexInternalFileType.Vn200FilterState, "VN-200 Filter State" },
                        { TorteDexInternalFileType.MatlabVn200FilterStateWithLla, "MATLAB VN-200 Filter State with LLA (x_sto_lla)"},
                        { TorteDexInternalFileType.MatlabRawSensorData, "MATLAB Raw Sensor Data (se_raw_data)"}
                    })
                {
                    // The wizard gets the chosen path and a delegate that returns true when an
                    // import succeeds and false otherwise.
                    ImportFilePath = importFilePath,
                    RequestStartDataImport = DiwfRequestStartDataImport
                };
            importDataWizardForm.RequestAssignSensors += DiwfRequestAssignSensors;

            // The selection changes only on an OK result, and it uses whatever _importedDataSet
            // the start callback left behind.
            if (importDataWizardForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _elementRepo.RequestChangePrimarySelectedElement(_importedDataSet);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Handles the wizard's sensor-assignment step; sender must implement IDataImportWizardView
        /// or the cast throws InvalidCastException.
        /// </summary>
        private void DiwfRequestAssignSensors(object sender, EventArgs e)
        {
            var theForm = (Views.Data.ImportWizard.IDataImportWizardView)sender;

            if (theForm.SelectedImportFileType == Views.Data.ImportWizard.ImportFileType.AsyncData)
            {
                // Async data has no sensor assignment step, so asking for one here throws
                // NotSupportedException.
                throw new System.NotSupportedException();
            }
            if (theForm.SelectedImportFileType == Views.Data.ImportWizard.ImportFileType.SensorExplorerDataLog2xx)
            {
                theForm.GetSensorAssignments();
            }
        }

        /// <summary>
        /// Runs the import for the wizard's selected file type and returns whether it succeeded.
        /// Only IOException is caught and turned into a user alert with a false result; any other
        /// exception propagates to the wizard.
        /// </summary>
        private bool DiwfRequestStartDataImport(Views.Data.ImportWizard.IDataImportWizardView diwf)
        {
            try
            {
                if (diwf.SelectedImportFileType == Views.Data.ImportWizard.ImportFileType.AsyncData)
                {
                    ImportAsyncData(diwf.ImportFilePath, diwf.SelectedAsyncCaptureFrequency, diwf.SelectedAsyncInputSensorType);
                }
                else if (diwf.SelectedImportFileType == Views.Data.ImportWizard.ImportFileType.SensorExplorerDataLog2xx)
                {
                    // The data-log path loads the file together with a map from data streams to
                    // sensor names, and passes both to the data system.
                    var dataLogFile = Model.Data.DataLogFile.Load(diwf.ImportFilePath, AppUtils.GetDataSetStorageLocation());
                    // The new name is built from the names of all existing data sets, so an import
                    // never reuses a name already taken by another data set.
                    dataLogFile.Data.Name = _program.NextDefaultItemName(_elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<Model.Data.IDataSet>().Select(x => x.Name), "Imported Data");
                    _dataSystem.LoadDataSet(dataLogFile.Data, dataLogFile.DataStreamToSensorNameMap);
                    _importedDataSet = dataLogFile.Data;
                }
                else if (diwf.SelectedImportFileType == Views.Data.ImportWizard.ImportFileType.TorteDexInternalFile)
                {
                    // The progress bar cannot be cancelled, so each loader below runs to
                    // completion or throws.
                    var fileDataImportProgress = new Views.SeProgressBar
                        {
                            AllowCancel = false,
                            ProgressMessage = "Data Import Progress"
                        };

                    // One file object is created for all three internal formats and passed to the
                    // loader both as the first entry of its parameter array and as the last
                    // argument.
                    var vn200FilterStateFile = new Model.Data.Vn200FilterStateFile();
                
                    var fileType = (TorteDexInternalFileType)diwf.SelectedTorteDexInternalFileType;

                    if (fileType == TorteDexInternalFileType.Vn200FilterState)
                    {
                        // The parameter array order (file object, path, sample rate) must match
                        // the way the loader unpacks it; the sample rate comes from the async
                        // capture frequency field.
                        fileDataImportProgress.StartOperationUpdater(ImportVn200FilterStateFile, new object[]{vn200FilterStateFile, diwf.ImportFilePath, diwf.SelectedAsyncCaptureFrequency}, vn200FilterStateFile);
                    }
                    else if (fileType == TorteDexInternalFileType.MatlabVn200FilterStateWithLla)
                    {
                        fileDataImportProgress.StartOperationUpdater(ImportVn200MatlabXstoFile, new object[] { vn200FilterStateFile, diwf.ImportFilePath, diwf.SelectedAsyncCaptureFrequency }, vn200FilterStateFile);
                    }
                    else if (fileType == TorteDexInternalFileType.MatlabRawSensorData)
                    {
                        fileDataImportProgress.StartOperationUpdater(ImportMatlabRawSensorDataFile, new object[] { vn200FilterStateFile, diwf.ImportFilePath, diwf.SelectedAsyncCaptureFrequency }, vn200FilterStateFile);
                    }
                    // Reads the file object's Data as it stands once StartOperationUpdater
                    // returns; if no branch above matched, this is still the untouched object's
                    // Data.
                    _importedDataSet = vn200FilterStateFile.Data;
                }
                else
                {
                    // File types not handled above report failure to the wizard without raising an
                    // error.
                    return false;
                }
            }
            catch(System.IO.IOException)
            {
                _program.AlertUser(String.Format("Unable to open the file '{0}'. Please make sure it is not already open in another program.", diwf.ImportFilePath), "Error Opening File");
                return false;
            }
            return true;
        }
        #endregion

        #region TorteDex Internal File Special Cases

        /// <summary>
        /// Loader for the text filter-state format, called through the progress bar with a
        /// parameter array. The array must hold the file object, then the path as a string, then a
        /// boxed int rate; a different boxed type makes the (int) unbox throw InvalidCastException.
        /// </summary>
        private void ImportVn200FilterStateFile(object values)
        {
            var parameters = values as object[];
            var vn200FilterStateFile = parameters[0] as Model.Data.Vn200FilterStateFile;
            var filePath = parameters[1] as string;
            var sampleRate = (int) parameters[2];

            // Loading fills the file object's Data, which must exist before the name is set on the
            // next line.
            vn200FilterStateFile.LoadFromTextFile(filePath, AppUtils.GetDataSetStorageLocation(), sampleRate);
            vn200FilterStateFile.Data.Name =
                _program.NextDefaultItemName(
                    _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<Model.Data.IDataSet>().Select(x => x.Name),
                    "Imported Data");
            // Added without a stream-to-sensor map, unlike the data-log path.
            _dataSystem.LoadDataSet(vn200FilterStateFile.Data);
        }

        /// <summary>
        /// Same steps as the text loader, except that it reads the MATLAB filter-state file with
        /// position data through LoadFromMatlabFile.
        /// </summary>
        private void ImportVn200MatlabXstoFile(object values)
        {
            var parameters = values as object[];
            var vn200FilterStateFile = parameters[0] as Model.Data.Vn200FilterStateFile;
            var filePath = parameters[1] as string;
            var sampleRate = (int)parameters[2];

            vn200FilterStateFile.LoadFromMatlabFile(filePath, AppUtils.GetDataSetStorageLocation(), sampleRate);
            vn200FilterStateFile.Data.Name =
                _program.NextDefaultItemName(
                    _elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<Model.Data.IDataSet>().Select(x => x.Name),
                    "Imported Data");
            _dataSystem.LoadDataSet(vn200FilterStateFile.Data);
        }

		/// <summary>
		/// Same steps as the other two internal loaders, except that it reads raw sensor data from
		/// a MATLAB file.
		/// </summary>
		private void ImportMatlabRawSensorDataFile(object values)
		{
			var parameters = values as object[];
			var vn200FilterStateFile = parameters[0] as Model.Data.Vn200FilterStateFile;
			var filePath = parameters[1] as string;
			var sampleRate = (int)parameters[2];

			vn200FilterStateFile.LoadMatlabRawSensorDataFromFile(filePath, AppUtils.GetDataSetStorageLocation(), sampleRate);
			vn200FilterStateFile.Data.Name =
				_program.NextDefaultItemName(
					_elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<Model.Data.IDataSet>().Select(x => x.Name),
					"Imported Data");
			_dataSystem.LoadDataSet(vn200FilterStateFile.Data);
		}
		#endregion


        #region SensorExplorer Log File 0.1 Import
        /// <summary>
        /// Log files were only transitioned away from version 0.1 while the SE was still under alpha development. 
        /// Very few people, if any, were using the SE at this time, therefore this function may be removed at 
        /// a future date and time.
        /// </summary>
        /// <param name="filename"></param>
        private void ImportSensorExplorerDataLog_v0_1(string filename)
        {
            var lines = new System.Collections.Generic.List<string>();
            var sr = new System.IO.StreamReader(filename);
            while (!sr.EndOfStream)
            {
                lines.Add(sr.ReadLine());
            }
            sr.Close();

            // parse the data header
            var colHeaders = lines[0].Split('\t');
            // Matches "Sensor" followed by any one character, ignoring case; each distinct matched
            // text is recorded once as a sensor id.
            var regexIndex = new System.Text.RegularExpressions.Regex(@"Sensor (.)",
                                                                      System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var detectedSensorIds = new System.Collections.Generic.List<string>();
            foreach (var s in colHeaders)
            {
                var matches = regexIndex.Match(s);
                if (matches.Success)
                {
                    // Captures[0] holds the whole matched text, not just the captured group.
                    var foundMatch = matches.Captures[0].Value;
                    if (!detectedSensorIds.Contains(foundMatch))
                    {
                        detectedSensorIds.Add(foundMatch);
                    }
                    continue;
                }
            }

            //find timestamp column for each sensor
            {
                // Every detected sensor starts as lacking a timestamp column, and a matching
                // timestamp header marks it as found.
                var timestampColFound = new System.Collections.Generic.Dictionary<string, bool>();
                foreach (var id in detectedSensorIds)
                {
                    timestampColFound.Add(id, false);
                }

                // Unlike the first regex, this one is case-sensitive.
                var regexTimestamp = new System.Text.RegularExpressions.Regex(@"Sensor (.) Timestamp");
                foreach (var s in colHeaders)
                {
                    var matches = regexTimestamp.Match(s);
                    if (matches.Success)
                    {
                        var foundMatch = matches.Captures[0].Value;
                        timestampColFound[foundMatch] = true;
                    }
                }

                //verify that a timestamp was attached to each device
                foreach (var kvp in timestampColFound)
                {
                    // A single sensor without a timestamp column rejects the whole log with
                    // NotSupportedException.
                    if (!kvp.Value)
                    {
                        throw new System.NotSupportedException(
                            "Sensor Explorer is unable to process this data log as formatted.");
                    }
                }
            }
            {
                {
                    // Each sensor's columns are taken to fill a block of 25, so sensor k's block
                    // starts at column k*25. For sensor 1, the offsets 1, 4, 8, 11 and 14 below
                    // are columns 26, 29, 33, 36 and 39.
                    for (var parseSensor = 0; parseSensor < detectedSensorIds.Count; parseSensor++)
                    {
                        var j = 1;
                        for (; parseSensor < lines.Count; parseSensor++)
                        {
                            var data = lines[j].Split('\t');
                            // A row whose field is empty at any of these offsets moves straight on
                            // to the next iteration.
                            if (string.IsNullOrEmpty(data[parseSensor*25 + 1]))
                            {
                                continue;
                            }
                            if (string.IsNullOrEmpty(data[parseSensor*25 + 4]))
                            {
                                continue;
                            }
                            if (string.IsNullOrEmpty(data[parseSensor*25 + 8]))
                            {
                                continue;
                            }
                            if (string.IsNullOrEmpty(data[parseSensor*25 + 11]))
                            {
                                continue;
                            }
                            if (string.IsNullOrEmpty(data[parseSensor*25 + 14]))
                            {
                                continue;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Unlike version 0.1, Version 0.2 and above can be easily identified in the log file header
        /// </summary>
        /// <param name="filename"></param>
        private bool IsSensorExplorerDataLogFileV0_3(string filename)
        {
            // Reads only the first line and tests it as a prefix against the exact tab-separated
            // header text, so extra columns after it still match.
            var sr = new System.IO.StreamReader(filename);
            var firstLine = sr.ReadLine();
            var ans = firstLine.StartsWith("Sensor A - Timestamp\tSensor A - Yaw (deg)\tSensor A - Pitch (deg)\tSensor A - Roll (deg)\tSensor A - Q1\tSensor A - Q2\tSensor A - Q3\tSensor A - Q4\tSensor A - Mag X\tSensor A - Mag Y\tSensor A - Mag Z\tSensor A - Acceleration X (m/s^2)\tSensor A - Acceleration Y (m/s^2)\tSensor A - Acceleration Z (m/s^2)\tSensor A - Compensated Angular Rate X (deg/sec)\tSensor A - Compensated Angular Rate Y (deg/sec)\tSensor A - Compensated Angular Rate Z (deg/sec)\tSensor A - Uncompensated Angular Rate X (deg/sec)\tSensor A - Uncompensated Angular Rate Y (deg/sec)\tSensor A - Uncompensated Angular Rate Z (deg/sec)\tSensor A - Temperature (°C)\tSensor A - Calculated Yaw (deg)\tSensor A - Calculated Pitch (deg)\tSensor A - Calculated Roll (deg)");
            sr.Close();
            return ans;
        }
        #endregion

        #region Async Data Import
        /// <summary>
        /// Filled by MockSensorAsyncDataReceived while the file bytes are replayed, then read twice
        /// by ImportAsyncData; cleared at the start of each async import.
        /// </summary>
        private readonly System.Collections.Generic.List<CompositeData> _asyncImportDataHolder = new System.Collections.Generic.List<CompositeData>();

        /// <summary>
        /// Application.DoEvents processes pending window messages, so the status bar repaints while
        /// the import runs in a loop on the calling thread.
        /// </summary>
        private void UpdateProgressBar(double currentValue)
        {
            _statusBarNotify.SetProgressBarValue(currentValue);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Rebuilds a data set from a raw async capture. The file's bytes are fed through an
        /// in-memory stream into a Vn100 or Vn200 object, whose parsed records are collected. Those
        /// records are turned into data streams and written to a new file-backed data set, with one
        /// record per sample period. Progress runs from 0 to 50 while reading, from 50 to 60 while
        /// building streams, and from 60 to 100 while writing.
        /// </summary>
        private void ImportAsyncData(string filename, int asyncCaptureFreq, Views.Data.ImportWizard.AsyncInputSensorType selectedAsyncInputSensorType)
        {
            _statusBarNotify.DisplayProgressBar = true;
            _statusBarNotify.UpdateStatusBar("Importing Async Data... ");
            _statusBarNotify.SetProgressBarValue(0.0);
            
            // The sample period in milliseconds; for example, 50 Hz gives 1000.0 / 50 = 20 ms
            // between records.
            var currentSampleTimeMillis = 1000.0 / asyncCaptureFreq;
            var firstSampleTime = DateTimePrecise.Now;
            var startTime = firstSampleTime;
            // This name is passed to every data stream created below.
            var newName = "DataImport-" + firstSampleTime.ToLocalTime();

            // create a software sensor
            var ts = new TwoEndpointMemorySimpleStream();
            Vn100 sensor100 = null;
            Vn200 sensor200 = null;
            if (selectedAsyncInputSensorType == Views.Data.ImportWizard.AsyncInputSensorType.Vn100)
            {
                sensor100 = new Vn100(ts.SimpleStream2);
                sensor100.Connect();
                // The handler is attached after Connect but before any bytes are sent, so every
                // parsed record reaches the holder.
                sensor100.AsyncDataReceived += MockSensorAsyncDataReceived;
            }
            else if (selectedAsyncInputSensorType == Views.Data.ImportWizard.AsyncInputSensorType.Vn200)
            {
                sensor200 = new Vn200(ts.SimpleStream2);
                sensor200.Connect();
                sensor200.AsyncDataReceived += MockSensorAsyncDataReceived;
            }
            else
            {
                // Any sensor type other than the two above is rejected before the file is opened.
                throw new System.NotSupportedException();
            }

            // import data out of the file in chunks
            _asyncImportDataHolder.Clear();
            var totalSent = (long)0;
            // Starts at -1 so the first computed value always passes the "more than one point"
            // test.
            var previousProgressBarValue = (double)-1;
            var sr = new System.IO.StreamReader(System.IO.File.Open(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read));
            const int readPacketInChunkSize = 1000;
            var buffer = new char[readPacketInChunkSize];
            // The loop bound is the stream length in bytes and steps by 1000, while ReadBlock may
            // return fewer characters on the last block; only the characters read are sent.
            for (var i = 0; i < sr.BaseStream.Length; i += readPacketInChunkSize)
            {
                var count = sr.ReadBlock(buffer, 0, readPacketInChunkSize);
                ts.SimpleStream1.Send(System.Text.Encoding.ASCII.GetBytes(buffer, 0, count), DateTime.MinValue);
                totalSent += readPacketInChunkSize;
                // Reading fills the first half of the bar; for example, with a 10000-byte file the
                // first block gives 1000 * 50.0 / 10000 = 5.
                var progressBarValue = totalSent * 50.0 / sr.BaseStream.Length;
                // The bar is updated only when the value grows by more than one point, which
                // limits DoEvents calls on large files.
                if (progressBarValue - previousProgressBarValue > 1)
                {
                    UpdateProgressBar(progressBarValue);
                    previousProgressBarValue = progressBarValue;
                }
            }
            sr.Close();
            // Only the sensor created above is non-null, so exactly one of these disconnects runs.
            if (sensor100 != null)
                sensor100.Disconnect();
            if (sensor200 != null)
                sensor200.Disconnect();

            // build data streams
            var importDataStreams = new System.Collections.Generic.List<Model.DataStream>();
            var processedCount = 0;
            // Scans every record and adds a stream the first time any record has a non-null value
            // for that field, so the stream order follows first appearance and each name appears
            // at most once.
            foreach (var asyncImportData in _asyncImportDataHolder)
            {
                if (importDataStreams.Where(x => x.Name == "Attitude").Any() == false)
                {
                    if (asyncImportData.Attitude != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Attitude", typeof(TorteDex.Maths.Kinematics.Attitude), "degs", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "YawPitchRoll").Any() == false)
                {
                    if (asyncImportData.YawPitchRoll != null)
                    {
                        importDataStreams.Add(new Model.DataStream("YawPitchRoll", typeof(TorteDex.Maths.Kinematics.YawPitchRoll), "degs", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "Quaternion").Any() == false)
                {
                    if (asyncImportData.Quaternion != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Quaternion", typeof(TorteDex.Maths.Kinematics.Quaternion), "n/a", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "DirectionCosineMatrix").Any() == false)
                {
                    if (asyncImportData.Dcm != null)
                    {
                        importDataStreams.Add(new Model.DataStream("DirectionCosineMatrix", typeof(TorteDex.Maths.Kinematics.Dcm), "n/a", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "Acceleration").Any() == false)
                {
                    if (asyncImportData.Acceleration != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Acceleration", typeof(TorteDex.Maths.LinearAlgebra.Vector3), "m/s^2", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "Magnetic").Any() == false)
                {
                    if (asyncImportData.Magnetic != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Magnetic", typeof(TorteDex.Maths.LinearAlgebra.Vector3), "n/a", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "AngularRate").Any() == false)
                {
                    if (asyncImportData.AngularRate != null)
                    {
                        importDataStreams.Add(new Model.DataStream("AngularRate", typeof(TorteDex.Maths.LinearAlgebra.Vector3), "degs/s", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "UncompensatedAngularRate").Any() == false)
                {
                    if (asyncImportData.AngularUncompensated != null)
                    {
                        importDataStreams.Add(new Model.DataStream("UncompensatedAngularRate", typeof(TorteDex.Maths.LinearAlgebra.Vector3), "degs/s", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "Position").Any() == false)
                {
                    if (asyncImportData.Position != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Position", typeof(TorteDex.Maths.Navigation.Location), "n/a", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "Temperature").Any() == false)
                {
                    if (asyncImportData.Temperature != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Temperature", typeof(double), "C", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "Pressure").Any() == false)
                {
                    if (asyncImportData.Pressure != null)
                    {
                        importDataStreams.Add(new Model.DataStream("Pressure", typeof(double), "kPa", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "GpsTow").Any() == false)
                {
                    if (asyncImportData.GpsTow != null)
                    {
                        importDataStreams.Add(new Model.DataStream("GpsTow", typeof(double), "s", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "GpsWeek").Any() == false)
                {
                    if (asyncImportData.GpsWeek != null)
                    {
                        importDataStreams.Add(new Model.DataStream("GpsWeek", typeof(ushort), "week", newName));
                    }
                }
                if (importDataStreams.Where(x => x.Name == "InsStatus").Any() == false)
                {
                    if (asyncImportData.InsStatus != null)
                    {
                        importDataStreams.Add(new Model.DataStream("InsStatus", typeof(InsStatus), "n/a", newName));
                    }
                }
                // These last four fields test for null before testing the name, which gives the
                // same result as the order used above.
                if (asyncImportData.GpsFix != null)
                {
                    if (importDataStreams.All(x => x.Name != "GpsFix"))
                    {
                        importDataStreams.Add(new Model.DataStream("GpsFix", typeof(CompositeData.GpsFixType), "n/a", newName));
                    }
                }
                if (asyncImportData.GpsTimeUncertainty != null)
                {
                    if (importDataStreams.All(x => x.Name != "GpsTimeUncertainty"))
                    {
                        importDataStreams.Add(new Model.DataStream("GpsTimeUncertainty", typeof(double), "s", newName));
                    }
                }
                if (asyncImportData.GpsNumSats != null)
                {
                    if (importDataStreams.All(x => x.Name != "NumberOfSatellites"))
                    {
                        importDataStreams.Add(new Model.DataStream("NumberOfSatellites", typeof(byte), "n/a", newName));
                    }
                }
                if (asyncImportData.OnboardTimer != null)
                {
                    if (importDataStreams.All(x => x.Name != "OnBoardTimer"))
                    {
                        importDataStreams.Add(new Model.DataStream("OnBoardTimer", typeof(int), "n/a", newName));
                    }
                }

                // increment progress bar display
                processedCount++;
                // Building the streams moves the bar from 50 to 60 in proportion to records
                // processed.
                var progressBarValue = 50.0 + processedCount * 10.0 / _asyncImportDataHolder.Count;
                if (progressBarValue - previousProgressBarValue > 1)
                {
                    UpdateProgressBar(progressBarValue);
                    previousProgressBarValue = progressBarValue;
                }
            }

            // create the new data set file
            var dataFilename = System.IO.Path.Combine(AppUtils.GetDataSetStorageLocation(), (Guid.NewGuid() + ".log"));
            // The data set's columns are fixed here from the streams found above, so every record
            // written below must supply one value per stream in the same order.
            var dataSet = Model.Data.FileBackedDataSet_v0_1_3.CreateNew(importDataStreams.ToArray(), dataFilename);

            // save data from captured file
            processedCount = 0;
            foreach (var asyncImportData in _asyncImportDataHolder)
            {
                // pack entire line of data
                var dataLineObjects = new System.Collections.Generic.List<object>();

                // Values are packed in importDataStreams order so they line up with the columns
                // the data set was created with; a field a record lacks is added as null.
                foreach (var ds in importDataStreams)
                {
                    switch (ds.Name)
                    {
                        case "Attitude":
                            dataLineObjects.Add(asyncImportData.Attitude);
                            break;
                        case "YawPitchRoll":
                            dataLineObjects.Add(asyncImportData.YawPitchRoll);
                            break;
                        case "Quaternion":
                            dataLineObjects.Add(asyncImportData.Quaternion);
                            break;
                        case "DirectionCosineMatrix":
                            dataLineObjects.Add(asyncImportData.Dcm);
                            break;
                        case "Acceleration":
                            dataLineObjects.Add(asyncImportData.Acceleration);
                            break;
                        case "Magnetic":
                            dataLineObjects.Add(asyncImportData.Magnetic);
                            break;
                        case "AngularRate":
                            // Angular rate is wrapped in a new Vector3, while the other fields are
                            // added as they are.
                            dataLineObjects.Add(new TorteDex.Maths.LinearAlgebra.Vector3(asyncImportData.AngularRate));
                            break;
                        case "UncompensatedAngularRate":
                            dataLineObjects.Add(asyncImportData.AngularUncompensated);
                            break;
                        case "Position":
                            dataLineObjects.Add(asyncImportData.Position);
                            break;
                        case "Temperature":
                            dataLineObjects.Add(asyncImportData.Temperature);
                            break;
                        case "Pressure":
                            dataLineObjects.Add(asyncImportData.Pressure);
                            break;
                        case "GpsTow":
                            dataLineObjects.Add(asyncImportData.GpsTow);
                            break;
                        case "GpsWeek":
                            dataLineObjects.Add(asyncImportData.GpsWeek);
                            break;
                        case "InsStatus":
                            dataLineObjects.Add(asyncImportData.InsStatus);
                            break;
                        case "GpsFix":
                            dataLineObjects.Add(asyncImportData.GpsFix);
                            break;
                        case "GpsTimeUncertainty":
                            dataLineObjects.Add(asyncImportData.GpsTimeUncertainty);
                            break;
                        case "NumberOfSatellites":
                            dataLineObjects.Add(asyncImportData.GpsNumSats);
                            break;
                        case "OnBoardTimer":
                            dataLineObjects.Add(asyncImportData.OnboardTimer);
                            break;
                        default:
                            // Only reached if a stream name were added above without a case here;
                            // each name added above has a case.
                            throw new System.NotSupportedException();
                    }
                }

                // Each record is stamped with a synthetic time rather than a time from the file,
                // counting forward one sample period from the import start.
                var importDataRow = new Model.Data.DataRecord(firstSampleTime, dataLineObjects.ToArray());
                dataSet.AppendRecord(importDataRow);

                // For example, 100 records at 50 Hz advance the time by 100 * 20 ms = 2000 ms.
                firstSampleTime = firstSampleTime.AddMilliseconds(currentSampleTimeMillis);
                processedCount++;

                // increment progress bar display
                var progressBarValue = 60.00 + processedCount * 40.00 / _asyncImportDataHolder.Count;
                if (progressBarValue - previousProgressBarValue > 1)
                {
                    UpdateProgressBar(progressBarValue);
                    previousProgressBarValue = progressBarValue;
                }
            }
            dataSet.Name = _program.NextDefaultItemName(_elementRepo.RetrieveElementList(Model.Common.DataSetTypeId).Cast<Model.Data.IDataSet>().Select(x => x.Name),
                                              "Imported Data");
            // The duration equals the record count times the sample period, because
            // firstSampleTime has moved one period past the last record.
            dataSet.Duration = firstSampleTime - startTime;
            // Finalized before it is handed to the data logger.
            dataSet.FinalizeRecording();

            // Async imports go to the data logger, while the other paths hand their data sets to
            // the data system.
            _dataLogger.LoadDataSet(dataSet);
            _importedDataSet = dataSet;
            _statusBarNotify.DisplayProgressBar = false;
            _statusBarNotify.UpdateStatusBar(String.Format("Async data successfully imported as '{0}'.", dataSet.Name));
        }

        /// <summary>
        /// Collects each parsed record from the software sensor, in the order the sensor raises the
        /// events.
        /// </summary>
        private void MockSensorAsyncDataReceived(object sender, VnDevice.AsyncDataReceivedEventArgs e)
        {
            _asyncImportDataHolder.Add(e.Data);
        }

        /// <summary>
        /// Links a sensor id and a data stream to a fixed-size array of column indexes; the array
        /// length is set by numOfColumnsRequired and cannot be replaced from outside.
        /// </summary>
        private class ImportHelper
        {
            public string AssociatedSensorId { get; set; }
            public Model.DataStream AssociatedDataStream { get; set; }
            public int[] AssociatedColumnIndexes { get; private set; }

            public ImportHelper(string sensorId, Model.DataStream dataStream, int numOfColumnsRequired)
            {
                AssociatedSensorId = sensorId;
                AssociatedDataStream = dataStream;
                AssociatedColumnIndexes = new int[numOfColumnsRequired];
            }
        }
        #endregion

        #endregion
    }
}
