// Stand-in for the maker's device library (TorteDex.Devices), part of VnDevice: the sensor's registers (numbers and fields as in Protocol.md) read and written by the Get/Set
// methods. A setter's last argument says whether to wait for the sensor's reply.
using System;
using System.Linq;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Devices
{
    public partial class VnDevice
    {
        protected const int RegUserTag = 1, RegModelNumber = 2, RegHardwareRevision = 3, RegSerialNumber = 4,
            RegFirmwareVersion = 5, RegBaudrate = 6, RegAsyncType = 7, RegAsyncFrequency = 8, RegSyncControl = 9,
            RegCommProtocolControl = 10, RegBinaryOutput1 = 11, RegYprMagAccGyr = 20, RegGpsSolution = 21,
            RegFilterStatus = 22, RegMagCompensation = 30, RegAccCompensation = 31, RegGyroCompensation = 32,
            RegReferenceFrameRotation = 33, RegImuFiltering = 34, RegImuRate = 35, RegDeltaConfiguration = 36,
            RegAccelerometerGain = 37, RegGpsConfiguration = 40, RegGpsConfigurationOld = 41, RegGpsAntennaOffset = 42,
            RegGpsCompassBaseline = 43, RegVpeBasicControl = 50, RegVpeMagBasicTuning = 51, RegVpeMagAdvancedTuning = 52,
            RegVpeAccBasicTuning = 53, RegVpeAccAdvancedTuning = 54, RegVpeGyroBasicTuning = 55,
            RegFilterVariances = 56, RegFilterActiveTuning = 57, RegIndoorHeading = 58, RegFilterBasicControl = 59,
            RegFilterStartupGyroBias = 60, RegVelocityCompensation = 61, RegInsBasicConfiguration = 70,
            RegStartupFilterBias = 71, RegHsiControl = 80, RegReferenceVectors = 90, RegReferenceVectorConfiguration = 91,
            RegCalibrationParameters = 100;

        internal FieldReader ReadRegister(int register)
        {
            return new FieldReader(Transaction("VNRRG," + register, "VNRRG," + register + ",").Split(','), 2);
        }

        internal void WriteRegister(int register, bool waitForResponse, params object[] values)
        {
            string prefix = "VNWRG," + register + ",";
            Transaction(prefix + string.Join(",", values.Select(FieldReader.Format)), prefix, waitForResponse);
        }

        public string GetUserTag()
        {
            return ReadRegister(RegUserTag).Text();
        }

        public void SetUserTag(string tag, bool waitForResponse)
        {
            WriteRegister(RegUserTag, waitForResponse, tag);
        }

        public string GetModelNumber()
        {
            return ReadRegister(RegModelNumber).Text();
        }

        public int GetHardwareRevision()
        {
            return ReadRegister(RegHardwareRevision).I();
        }

        public string GetSerialNumber()
        {
            return ReadRegister(RegSerialNumber).Text();
        }

        public Version GetFirmwareVersion()
        {
            return new Version(ReadRegister(RegFirmwareVersion).Text());
        }

        /// <summary>
        /// The baud rate the sensor is set to (SerialPortBaudrate is this side's).
        /// </summary>
        public int GetSerialBaudrate()
        {
            return ReadRegister(RegBaudrate).I();
        }

        public AsyncOutputType GetAsyncDataOutputType()
        {
            return (AsyncOutputType)ReadRegister(RegAsyncType).I();
        }

        public void SetAsyncDataOutputType(AsyncOutputType type, bool waitForResponse = true)
        {
            WriteRegister(RegAsyncType, waitForResponse, type);
        }

        public int GetAsyncDataOutputFrequency()
        {
            return ReadRegister(RegAsyncFrequency).I();
        }

        public void SetAsyncDataOutputFrequency(int frequency, bool waitForResponse = true)
        {
            WriteRegister(RegAsyncFrequency, waitForResponse, frequency);
        }

        public void GetSynchronizationControl(out SyncInMode syncInMode, out SyncInEdge syncInEdge, out ushort syncInSkipFactor,
            out SyncOutMode syncOutMode, out SyncOutPolarity syncOutPolarity, out ushort syncOutSkipFactor, out uint syncOutPulseWidth)
        {
            var r = ReadRegister(RegSyncControl);
            syncInMode = (SyncInMode)r.I();
            syncInEdge = (SyncInEdge)r.I();
            syncInSkipFactor = (ushort)r.I();
            syncOutMode = (SyncOutMode)r.I();
            syncOutPolarity = (SyncOutPolarity)r.I();
            syncOutSkipFactor = (ushort)r.I();
            syncOutPulseWidth = (uint)r.U();
        }

        public void SetSynchronizationControl(SyncInMode syncInMode, SyncInEdge syncInEdge, ushort syncInSkipFactor,
            SyncOutMode syncOutMode, SyncOutPolarity syncOutPolarity, ushort syncOutSkipFactor, uint syncOutPulseWidth, bool waitForResponse)
        {
            WriteRegister(RegSyncControl, waitForResponse, syncInMode, syncInEdge, syncInSkipFactor, syncOutMode, syncOutPolarity, syncOutSkipFactor, syncOutPulseWidth);
        }

        public void GetCommunicationProtocolControl(out CountMode serialCount, out StatusMode serialStatus, out CountMode spiCount,
            out StatusMode spiStatus, out ChecksumMode serialChecksum, out ChecksumMode spiChecksum, out ErrorMode errorMode)
        {
            var r = ReadRegister(RegCommProtocolControl);
            serialCount = (CountMode)r.I();
            serialStatus = (StatusMode)r.I();
            spiCount = (CountMode)r.I();
            spiStatus = (StatusMode)r.I();
            serialChecksum = (ChecksumMode)r.I();
            spiChecksum = (ChecksumMode)r.I();
            errorMode = (ErrorMode)r.I();
        }

        public void SetCommunicationProtocolControl(CountMode serialCount, StatusMode serialStatus, CountMode spiCount,
            StatusMode spiStatus, ChecksumMode serialChecksum, ChecksumMode spiChecksum, ErrorMode errorMode, bool waitForResponse)
        {
            WriteRegister(RegCommProtocolControl, waitForResponse, serialCount, serialStatus, spiCount, spiStatus, serialChecksum, spiChecksum, errorMode);
        }

        /// <param name="id">1, 2 or 3.</param>
        public BinaryOutputConfig GetBinaryOutputConfiguration(int id)
        {
            var r = ReadRegister(RegBinaryOutput1 + id - 1);
            return new BinaryOutputConfig
            {
                AsyncMode = (BinaryOutputConfig.AsyncModeOption)r.I(),
                RateDivisor = (ushort)r.I(),
                CommonGroup = (BinaryOutputConfig.CommonGroupOptions)r.I(),
                TimeGroup = (BinaryOutputConfig.TimeGroupOptions)r.I(),
                ImuGroup = (BinaryOutputConfig.ImuGroupOptions)r.I(),
                GpsGroup = (BinaryOutputConfig.GpsGroupOptions)r.I(),
                AttitudeGroup = (BinaryOutputConfig.AttitudeGroupOptions)r.I(),
                InsGroup = (BinaryOutputConfig.InsGroupOptions)r.I()
            };
        }

        public void SetBinaryOutputConfiguration(int id, BinaryOutputConfig config, bool waitForResponse)
        {
            WriteRegister(RegBinaryOutput1 + id - 1, waitForResponse, config.AsyncMode, config.RateDivisor, config.CommonGroup,
                config.TimeGroup, config.ImuGroup, config.GpsGroup, config.AttitudeGroup, config.InsGroup);
        }

        /// <summary>
        /// The current attitude, magnetic, acceleration and angular rate, read when asked.
        /// </summary>
        public CompositeData GetYawPitchRollMagneticAccelerationAndAngularRates()
        {
            var r = ReadRegister(RegYprMagAccGyr);
            var d = new CompositeData { YawPitchRoll = r.Ypr(), Magnetic = r.V3(), Acceleration = r.V3(), AngularRate = r.V3() };
            SetAttitude(d);
            return d;
        }

        public CompositeData GetGpsSolutionLla()
        {
            var d = new CompositeData();
            ReadGpsSolution(d, ReadRegister(RegGpsSolution));
            return d;
        }

        /// <summary>
        /// The sensor reports C * (raw - B).
        /// </summary>
        public void GetMagnetometerCompensation(out Matrix c, out Vector b)
        {
            var r = ReadRegister(RegMagCompensation);
            c = r.M3();
            b = r.V3();
        }

        public void SetMagnetometerCompensation(Matrix c, Vector b, bool waitForResponse = true)
        {
            WriteRegister(RegMagCompensation, waitForResponse, c, b);
            var handler = MagHsiSet;
            if (handler != null)
                handler(this, new MagHsiSetEventArgs(c, b.ToArray()));
        }

        public void GetAccelerationCompensation(out Matrix c, out Vector3 b)
        {
            var r = ReadRegister(RegAccCompensation);
            c = r.M3();
            b = r.V3();
        }

        public void SetAccelerationCompensation(Matrix c, Vector3 b, bool waitForResponse)
        {
            WriteRegister(RegAccCompensation, waitForResponse, c, b);
        }

        public void GetGyroCompensation(out Matrix c, out Vector3 b)
        {
            var r = ReadRegister(RegGyroCompensation);
            c = r.M3();
            b = r.V3();
        }

        public void SetGyroCompensation(Matrix c, Vector3 b, bool waitForResponse)
        {
            WriteRegister(RegGyroCompensation, waitForResponse, c, b);
        }

        public Dcm GetReferenceFrameRotation()
        {
            return new Dcm(ReadRegister(RegReferenceFrameRotation).M3());
        }

        public void SetReferenceFrameRotation(Dcm rotation, bool waitForResponse)
        {
            WriteRegister(RegReferenceFrameRotation, waitForResponse, rotation);
        }

        public void GetImuFilteringConfiguration(out ushort magWindowSize, out ushort accelWindowSize, out ushort gyroWindowSize,
            out ushort tempWindowSize, out ushort presWindowSize, out ImuFilterMode magFilterMode, out ImuFilterMode accelFilterMode,
            out ImuFilterMode gyroFilterMode, out ImuFilterMode tempFilterMode, out ImuFilterMode presFilterMode)
        {
            var r = ReadRegister(RegImuFiltering);
            magWindowSize = (ushort)r.I();
            accelWindowSize = (ushort)r.I();
            gyroWindowSize = (ushort)r.I();
            tempWindowSize = (ushort)r.I();
            presWindowSize = (ushort)r.I();
            magFilterMode = (ImuFilterMode)r.I();
            accelFilterMode = (ImuFilterMode)r.I();
            gyroFilterMode = (ImuFilterMode)r.I();
            tempFilterMode = (ImuFilterMode)r.I();
            presFilterMode = (ImuFilterMode)r.I();
        }

        public void SetImuFilteringConfiguration(ushort magWindowSize, ushort accelWindowSize, ushort gyroWindowSize,
            ushort tempWindowSize, ushort presWindowSize, ImuFilterMode magFilterMode, ImuFilterMode accelFilterMode,
            ImuFilterMode gyroFilterMode, ImuFilterMode tempFilterMode, ImuFilterMode presFilterMode, bool waitForResponse)
        {
            WriteRegister(RegImuFiltering, waitForResponse, magWindowSize, accelWindowSize, gyroWindowSize, tempWindowSize, presWindowSize,
                magFilterMode, accelFilterMode, gyroFilterMode, tempFilterMode, presFilterMode);
        }

        public void GetImuRateConfiguration(out ushort imuRate, out ushort navDivisor, out float filterTargetRate, out float filterMinRate)
        {
            var r = ReadRegister(RegImuRate);
            imuRate = (ushort)r.I();
            navDivisor = (ushort)r.I();
            filterTargetRate = r.F();
            filterMinRate = r.F();
        }

        public void SetImuRateConfiguration(ushort imuRate, ushort navDivisor, float filterTargetRate, float filterMinRate, bool waitForResponse)
        {
            WriteRegister(RegImuRate, waitForResponse, imuRate, navDivisor, filterTargetRate, filterMinRate);
        }

        public void GetDeltaThetaAndDeltaVelocityConfiguration(out DeltaIntegrationFrame integrationFrame,
            out DeltaCompensation gyroCompensation, out DeltaCompensation accelCompensation)
        {
            var r = ReadRegister(RegDeltaConfiguration);
            integrationFrame = (DeltaIntegrationFrame)r.I();
            gyroCompensation = (DeltaCompensation)r.I();
            accelCompensation = (DeltaCompensation)r.I();
        }

        public void SetDeltaThetaAndDeltaVelocityConfiguration(DeltaIntegrationFrame integrationFrame,
            DeltaCompensation gyroCompensation, DeltaCompensation accelCompensation, bool waitForResponse)
        {
            WriteRegister(RegDeltaConfiguration, waitForResponse, integrationFrame, gyroCompensation, accelCompensation);
        }

        public Vector3 GetGpsAntennaOffset()
        {
            return ReadRegister(RegGpsAntennaOffset).V3();
        }

        public void SetGpsAntennaOffset(Vector3 offset, bool waitForResponse)
        {
            WriteRegister(RegGpsAntennaOffset, waitForResponse, offset);
        }

        public void GetVpeBasicControl(out bool enabled, out HeadingMode headingMode, out FilteringMode filteringMode, out TuningMode tuningMode)
        {
            var r = ReadRegister(RegVpeBasicControl);
            enabled = r.I() != 0;
            headingMode = (HeadingMode)r.I();
            filteringMode = (FilteringMode)r.I();
            tuningMode = (TuningMode)r.I();
        }

        public void SetVpeBasicControl(bool enabled, HeadingMode headingMode, FilteringMode filteringMode, TuningMode tuningMode, bool waitForResponse)
        {
            WriteRegister(RegVpeBasicControl, waitForResponse, enabled, headingMode, filteringMode, tuningMode);
        }

        public void GetVpeMagnetometerBasicTuning(out Vector3 baseTuning, out Vector3 adaptiveTuning, out Vector3 adaptiveFiltering)
        {
            ReadThreeVectors(RegVpeMagBasicTuning, out baseTuning, out adaptiveTuning, out adaptiveFiltering);
        }

        public void SetVpeMagnetometerBasicTuning(Vector3 baseTuning, Vector3 adaptiveTuning, Vector3 adaptiveFiltering, bool waitForResponse)
        {
            WriteRegister(RegVpeMagBasicTuning, waitForResponse, baseTuning, adaptiveTuning, adaptiveFiltering);
        }

        public void GetVpeMagnetometerAdvancedTuning(out Vector3 minFiltering, out Vector3 maxFiltering, out double maxAdaptRate,
            out double disturbanceWindow, out double maxTuning)
        {
            ReadAdvancedTuning(RegVpeMagAdvancedTuning, out minFiltering, out maxFiltering, out maxAdaptRate, out disturbanceWindow, out maxTuning);
        }

        public void SetVpeMagnetometerAdvancedTuning(Vector3 minFiltering, Vector3 maxFiltering, double maxAdaptRate,
            double disturbanceWindow, double maxTuning, bool waitForResponse)
        {
            WriteRegister(RegVpeMagAdvancedTuning, waitForResponse, minFiltering, maxFiltering, maxAdaptRate, disturbanceWindow, maxTuning);
        }

        public void GetVpeAccelerometerBasicTuning(out Vector3 baseTuning, out Vector3 adaptiveTuning, out Vector3 adaptiveFiltering)
        {
            ReadThreeVectors(RegVpeAccBasicTuning, out baseTuning, out adaptiveTuning, out adaptiveFiltering);
        }

        public void SetVpeAccelerometerBasicTuning(Vector3 baseTuning, Vector3 adaptiveTuning, Vector3 adaptiveFiltering, bool waitForResponse)
        {
            WriteRegister(RegVpeAccBasicTuning, waitForResponse, baseTuning, adaptiveTuning, adaptiveFiltering);
        }

        public void GetVpeAccelerometerAdvancedTuning(out Vector3 minFiltering, out Vector3 maxFiltering, out double maxAdaptRate,
            out double disturbanceWindow, out double maxTuning)
        {
            ReadAdvancedTuning(RegVpeAccAdvancedTuning, out minFiltering, out maxFiltering, out maxAdaptRate, out disturbanceWindow, out maxTuning);
        }

        public void SetVpeAccelerometerAdvancedTuning(Vector3 minFiltering, Vector3 maxFiltering, double maxAdaptRate,
            double disturbanceWindow, double maxTuning, bool waitForResponse)
        {
            WriteRegister(RegVpeAccAdvancedTuning, waitForResponse, minFiltering, maxFiltering, maxAdaptRate, disturbanceWindow, maxTuning);
        }

        public void GetVpeGyroBasicTuning(out Vector3 angularWalkVariance, out Vector3 baseTuning, out Vector3 adaptiveTuning)
        {
            ReadThreeVectors(RegVpeGyroBasicTuning, out angularWalkVariance, out baseTuning, out adaptiveTuning);
        }

        public void SetVpeGyroBasicTuning(Vector3 angularWalkVariance, Vector3 baseTuning, Vector3 adaptiveTuning, bool waitForResponse)
        {
            WriteRegister(RegVpeGyroBasicTuning, waitForResponse, angularWalkVariance, baseTuning, adaptiveTuning);
        }

        public void GetFilterMeasurementsVarianceParameters(out float angularWalkVariance, out Vector3 angularRateVariance,
            out Vector3 magneticVariance, out Vector3 accelerationVariance)
        {
            var r = ReadRegister(RegFilterVariances);
            angularWalkVariance = r.F();
            angularRateVariance = r.V3();
            magneticVariance = r.V3();
            accelerationVariance = r.V3();
        }

        public void SetFilterMeasurementsVarianceParameters(float angularWalkVariance, Vector3 angularRateVariance,
            Vector3 magneticVariance, Vector3 accelerationVariance, bool waitForResponse)
        {
            WriteRegister(RegFilterVariances, waitForResponse, angularWalkVariance, angularRateVariance, magneticVariance, accelerationVariance);
        }

        public void GetFilterActiveTuningParameters(out float magneticGain, out float accelerationGain, out float magneticMemory, out float accelerationMemory)
        {
            var r = ReadRegister(RegFilterActiveTuning);
            magneticGain = r.F();
            accelerationGain = r.F();
            magneticMemory = r.F();
            accelerationMemory = r.F();
        }

        public void SetFilterActiveTuningParameters(float magneticGain, float accelerationGain, float magneticMemory, float accelerationMemory, bool waitForResponse)
        {
            WriteRegister(RegFilterActiveTuning, waitForResponse, magneticGain, accelerationGain, magneticMemory, accelerationMemory);
        }

        public float GetIndoorHeadingModeControl()
        {
            return ReadRegister(RegIndoorHeading).F();
        }

        public void SetIndoorHeadingModeControl(float maxRateError, bool waitForResponse)
        {
            WriteRegister(RegIndoorHeading, waitForResponse, maxRateError);
        }

        public void GetFilterBasicControl(out MagneticMode magneticMode, out ExternalSensorMode externalMagnetometerMode,
            out ExternalSensorMode externalAccelerometerMode, out ExternalSensorMode externalGyroscopeMode, out Vector3 gyroscopeLimit)
        {
            var r = ReadRegister(RegFilterBasicControl);
            magneticMode = (MagneticMode)r.I();
            externalMagnetometerMode = (ExternalSensorMode)r.I();
            externalAccelerometerMode = (ExternalSensorMode)r.I();
            externalGyroscopeMode = (ExternalSensorMode)r.I();
            gyroscopeLimit = r.V3();
        }

        /// <param name="suppressAutoWrite">False also writes the settings to the sensor's memory.</param>
        public void SetFilterBasicControl(MagneticMode magneticMode, ExternalSensorMode externalMagnetometerMode,
            ExternalSensorMode externalAccelerometerMode, ExternalSensorMode externalGyroscopeMode, Vector3 gyroscopeLimit, bool suppressAutoWrite)
        {
            WriteRegister(RegFilterBasicControl, true, magneticMode, externalMagnetometerMode, externalAccelerometerMode, externalGyroscopeMode, gyroscopeLimit);
            if (!suppressAutoWrite)
                WriteSettings();
        }

        public Vector3 GetFilterStartupGyroBias()
        {
            return ReadRegister(RegFilterStartupGyroBias).V3();
        }

        public void SetFilterStartupGyroBias(Vector3 gyroBias, bool waitForResponse)
        {
            WriteRegister(RegFilterStartupGyroBias, waitForResponse, gyroBias);
        }

        public void GetInsBasicConfiguration(out byte scenario, out byte ahrsAiding, out byte estBaseline)
        {
            var r = ReadRegister(RegInsBasicConfiguration);
            scenario = (byte)r.I();
            ahrsAiding = (byte)r.I();
            estBaseline = (byte)r.I();
        }

        public void SetInsBasicConfiguration(byte scenario, byte ahrsAiding, byte estBaseline, bool waitForResponse = true)
        {
            WriteRegister(RegInsBasicConfiguration, waitForResponse, scenario, ahrsAiding, estBaseline);
        }

        public void GetStartupFilterBiasEstimate(out Vector3 gyroBias, out Vector3 accelBias, out float pressureBias)
        {
            var r = ReadRegister(RegStartupFilterBias);
            gyroBias = r.V3();
            accelBias = r.V3();
            pressureBias = r.F();
        }

        public void SetStartupFilterBiasEstimate(Vector3 gyroBias, Vector3 accelBias, float pressureBias, bool waitForResponse)
        {
            WriteRegister(RegStartupFilterBias, waitForResponse, gyroBias, accelBias, pressureBias);
        }

        public void GetMagnetometerBasicCalibrationControl(out HsiMode hsiMode, out HsiOutput hsiOutput, out byte convergeRate)
        {
            var r = ReadRegister(RegHsiControl);
            hsiMode = (HsiMode)r.I();
            hsiOutput = (HsiOutput)r.I();
            convergeRate = (byte)r.I();
        }

        public void SetMagnetometerBasicCalibrationControl(HsiMode hsiMode, HsiOutput hsiOutput, byte convergeRate, bool waitForResponse = true)
        {
            WriteRegister(RegHsiControl, waitForResponse, hsiMode, hsiOutput, convergeRate);
        }

        public void GetMagneticAndGravityReferenceVectors(out Vector3 magneticReference, out Vector3 gravityReference)
        {
            var r = ReadRegister(RegReferenceVectors);
            magneticReference = r.V3();
            gravityReference = r.V3();
        }

        public void SetMagneticAndGravityReferenceVectors(Vector3 magneticReference, Vector3 gravityReference, bool waitForResponse)
        {
            WriteRegister(RegReferenceVectors, waitForResponse, magneticReference, gravityReference);
        }

        public void GetReferenceVectorConfiguration(out byte useMagModel, out byte useGravityModel, out uint recalcThreshold,
            out float year, out Vector3 latitudeLongitudeAltitude)
        {
            var r = ReadRegister(RegReferenceVectorConfiguration);
            useMagModel = (byte)r.I();
            useGravityModel = (byte)r.I();
            recalcThreshold = (uint)r.U();
            year = r.F();
            latitudeLongitudeAltitude = r.V3();
        }

        public void SetReferenceVectorConfiguration(byte useMagModel, byte useGravityModel, uint recalcThreshold, float year,
            Vector3 latitudeLongitudeAltitude, bool waitForResponse)
        {
            WriteRegister(RegReferenceVectorConfiguration, waitForResponse, useMagModel, useGravityModel, recalcThreshold, year, latitudeLongitudeAltitude);
        }

        private void ReadThreeVectors(int register, out Vector3 first, out Vector3 second, out Vector3 third)
        {
            var r = ReadRegister(register);
            first = r.V3();
            second = r.V3();
            third = r.V3();
        }

        private void ReadAdvancedTuning(int register, out Vector3 minFiltering, out Vector3 maxFiltering, out double maxAdaptRate,
            out double disturbanceWindow, out double maxTuning)
        {
            var r = ReadRegister(register);
            minFiltering = r.V3();
            maxFiltering = r.V3();
            maxAdaptRate = r.D();
            disturbanceWindow = r.D();
            maxTuning = r.D();
        }
    }
}
