// Stand-in for the maker's device library (TorteDex.Devices), part of VnDevice: the factory defaults of the registers (the values of Protocol.md), the lists of supported
// values and which registers a model has (Supports*).
using System.Collections.Generic;
using System.Linq;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Devices
{
    public partial class VnDevice
    {
        public static int[] SupportedBaudrates
        {
            get { return new[] { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 }; }
        }

        public static int[] SupportedAsyncOutputDataFrequencies
        {
            get { return new[] { 1, 2, 4, 5, 10, 20, 25, 40, 50, 100, 200 }; }
        }

        public IEnumerable<AsyncOutputType> SupportedAsyncOutputTypes
        {
            get
            {
                var all = (AsyncOutputType[])System.Enum.GetValues(typeof(AsyncOutputType));
                return IsVn100 ? all.Where(t => t < AsyncOutputType.Gps || t > AsyncOutputType.Ins).ToArray() : all;
            }
        }

        /// <summary>
        /// The registers this model has beside the common ones (1-13, 20, 30-36, 80, 90, 91).
        /// </summary>
        protected virtual int[] ModelRegisters
        {
            get { return new int[0]; }
        }

        private bool Has(int register)
        {
            // A device of unknown model is not asked for any of them.
            return GetType() != typeof(VnDevice) && (register <= RegYprMagAccGyr || (register >= RegMagCompensation && register <= RegDeltaConfiguration)
                || register == RegHsiControl || register == RegReferenceVectors || register == RegReferenceVectorConfiguration
                || ModelRegisters.Contains(register));
        }

        public bool SupportsUserTag { get { return Has(RegUserTag); } }
        public bool SupportsSynchronizationControl { get { return Has(RegSyncControl); } }
        public bool SupportsCommunicationProtocolControl { get { return Has(RegCommProtocolControl); } }
        public bool SupportsBinaryConfiguration { get { return Has(RegBinaryOutput1); } }
        public bool SupportsBinaryOutputOnSerial1AndSerial2 { get { return Has(RegBinaryOutput1); } }
        public bool SupportsMagnetometerCompensation { get { return Has(RegMagCompensation); } }
        public bool SupportsAccelerationCompensation { get { return Has(RegAccCompensation); } }
        public bool SupportsGyroCompensation { get { return Has(RegGyroCompensation); } }
        public bool SupportsReferenceFrameRotation { get { return Has(RegReferenceFrameRotation); } }
        public bool SupportsImuFilteringConfiguration { get { return Has(RegImuFiltering); } }
        public bool SupportsImuRateConfiguration { get { return Has(RegImuRate); } }
        public bool SupportsDeltaThetaAndDeltaVelocityConfiguration { get { return Has(RegDeltaConfiguration); } }
        public bool SupportsAccelerationGain { get { return Has(RegAccelerometerGain); } }
        public bool SupportsGpsConfiguration { get { return Has(RegGpsConfiguration); } }
        public bool SupportsOldStyleGpsConfiguration { get { return Has(RegGpsConfigurationOld); } }
        public bool SupportsGpsAntennaOffset { get { return Has(RegGpsAntennaOffset); } }
        public bool SupportsGpsCompassBaselineConfiguration { get { return Has(RegGpsCompassBaseline); } }
        public bool SupportsVpeBasicControl { get { return Has(RegVpeBasicControl); } }
        public bool SupportsVpeMagnetometerBasicTuning { get { return Has(RegVpeMagBasicTuning); } }
        public bool SupportsVpeMagnetometerAdvancedTuning { get { return Has(RegVpeMagAdvancedTuning); } }
        public bool SupportsVpeAccelerometerBasicTuning { get { return Has(RegVpeAccBasicTuning); } }
        public bool SupportsVpeAccelerometerAdvancedTuning { get { return Has(RegVpeAccAdvancedTuning); } }
        public bool SupportsVpeGyroBasicTuning { get { return Has(RegVpeGyroBasicTuning); } }
        public bool SupportsFilterMeasurementsVarianceParameters { get { return Has(RegFilterVariances); } }
        public bool SupportsFilterActiveTuningParameters { get { return Has(RegFilterActiveTuning); } }
        public bool SupportsIndoorHeadingModeControl { get { return Has(RegIndoorHeading); } }
        public bool SupportsFilterBasicControl { get { return Has(RegFilterBasicControl); } }
        public bool SupportsFilterStartupGyroBias { get { return Has(RegFilterStartupGyroBias); } }
        public bool SupportsVelocityCompensationControl { get { return Has(RegVelocityCompensation); } }
        public bool SupportsInsBasicConfiguration { get { return Has(RegInsBasicConfiguration); } }
        public bool SupportsStartupFilterBiasEstimate { get { return Has(RegStartupFilterBias); } }
        public bool SupportsMagnetometerCalibrationControl { get { return Has(RegHsiControl); } }
        public bool SupportsMagneticAndGravityReferenceVectors { get { return Has(RegReferenceVectors); } }
        public bool SupportsReferenceVectorConfiguration { get { return Has(RegReferenceVectorConfiguration); } }
        public bool SupportsAsyncPause { get { return true; } }
        public bool SupportsGaussUnitsForMagneticMeasurements { get { return true; } }

        // Registers 6-13
        public int FactoryDefaultBaudrate { get { return 115200; } }
        public AsyncOutputType FactoryDefaultAsyncOutputType { get { return IsVn100 ? AsyncOutputType.YprMagAccGyr : AsyncOutputType.Ins; } }
        public int FactoryDefaultAsyncOutputDataFrequency { get { return 40; } }
        public static SyncInMode FactoryDefaultSyncInMode { get { return SyncInMode.Count; } }
        public static SyncInEdge FactoryDefaultSyncInEdge { get { return SyncInEdge.Rising; } }
        public static ushort FactoryDefaultSyncInSkipFactor { get { return 0; } }
        public static ushort FactoryDefaultSyncOutSkipFactor { get { return 0; } }
        public static CountMode FactoryDefaultSerialCount { get { return CountMode.None; } }
        public static StatusMode FactoryDefaultSerialStatus { get { return StatusMode.Off; } }
        public static CountMode FactoryDefaultSpiCount { get { return CountMode.None; } }
        public static StatusMode FactoryDefaultSpiStatus { get { return StatusMode.Off; } }
        public static ChecksumMode FactoryDefaultSerialChecksum { get { return ChecksumMode.Checksum8; } }
        public static ChecksumMode FactoryDefaultSpiChecksum { get { return ChecksumMode.Off; } }
        public static ErrorMode FactoryDefaultErrorMode { get { return ErrorMode.SendError; } }

        public static BinaryOutputConfig FactoryDefaultBinaryOutputConfig
        {
            get
            {
                return new BinaryOutputConfig
                {
                    AsyncMode = BinaryOutputConfig.AsyncModeOption.None,
                    RateDivisor = 16,
                    CommonGroup = BinaryOutputConfig.CommonGroupOptions.YawPitchRoll | BinaryOutputConfig.CommonGroupOptions.AngularRate
                        | BinaryOutputConfig.CommonGroupOptions.Accel | BinaryOutputConfig.CommonGroupOptions.MagPres
                };
            }
        }

        // Registers 30-36
        public static Matrix FactoryDefaultAccelerometerCompensationMatrix { get { return Matrix.CreateIdentity(3); } }
        public static Vector3 FactoryDefaultAccelerometerCompensationVector { get { return new Vector3(); } }
        public static Matrix FactoryDefaultGyroCompensationMatrix { get { return Matrix.CreateIdentity(3); } }
        public static Vector3 FactoryDefaultGyroCompensationVector { get { return new Vector3(); } }
        public static Dcm FactoryDefaultReferenceFrameRotation { get { return Dcm.NoRotation; } }
        public static ushort FactoryDefaultMagWindowSize { get { return 0; } }
        public static ushort FactoryDefaultAccelWindowSize { get { return 4; } }
        public static ushort FactoryDefaultGyroWindowSize { get { return 4; } }
        public static ushort FactoryDefaultTempWindowSize { get { return 4; } }
        public static ushort FactoryDefaultPresWindowSize { get { return 0; } }
        public static ImuFilterMode FactoryDefaultMagFilterMode { get { return ImuFilterMode.NoFiltering; } }
        public static ImuFilterMode FactoryDefaultAccelFilterMode { get { return ImuFilterMode.Both; } }
        public static ImuFilterMode FactoryDefaultGyroFilterMode { get { return ImuFilterMode.Both; } }
        public static ImuFilterMode FactoryDefaultTempFilterMode { get { return ImuFilterMode.Both; } }
        public static ImuFilterMode FactoryDefaultPresFilterMode { get { return ImuFilterMode.NoFiltering; } }
        public static ushort FactoryDefaultImuRate { get { return 800; } }
        public static ushort FactoryDefaultNavDivisor { get { return 4; } }
        public static float FactoryDefaultFilterTargetRate { get { return 200; } }
        public static float FactoryDefaultFilterMinRate { get { return 100; } }
        public static DeltaIntegrationFrame FactoryDefaultIntegrationFrame { get { return DeltaIntegrationFrame.Body; } }
        public static DeltaCompensation FactoryDefaultGyroCompensation { get { return DeltaCompensation.None; } }
        public static DeltaCompensation FactoryDefaultAccelCompensation { get { return DeltaCompensation.None; } }

        // Registers 50-60
        public static bool FactoryDefaultVpeEnabled { get { return true; } }
        public HeadingMode FactoryDefaultVpeHeadingMode { get { return HeadingMode.Relative; } }
        public static FilteringMode FactoryDefaultVpeFilteringMode { get { return FilteringMode.Mode1; } }
        public static TuningMode FactoryDefaultVpeTuningMode { get { return TuningMode.Mode1; } }
        public Vector3 FactoryDefaultVpeMagnetometerBaseTuning { get { return new Vector3(4, 4, 4); } }
        public static Vector3 FactoryDefaultMagnetometerAdaptiveTuning { get { return new Vector3(5, 5, 5); } }
        public static Vector3 FactoryDefaultMagnetometerAdaptiveFiltering { get { return new Vector3(3, 3, 3); } }
        public Vector3 FactoryDefaultMagnetometerMinFiltering { get { return new Vector3(0.1, 0.1, 0.1); } }
        public Vector3 FactoryDefaultMagnetometerMaxFiltering { get { return new Vector3(10, 10, 10); } }
        public double FactoryDefaultMagnetometerMaxAdaptRate { get { return 2; } }
        public double FactoryDefaultMagnetometerDisturbanceWindow { get { return 5; } }
        public double FactoryDefaultMagnetometerMaxTuning { get { return 10; } }
        public static Vector3 FactoryDefaultAccelerometerBaseTuning { get { return new Vector3(5, 5, 5); } }
        public static Vector3 FactoryDefaultAccelerometerAdaptiveTuning { get { return new Vector3(3, 3, 3); } }
        public static Vector3 FactoryDefaultAccelerometerAdaptiveFiltering { get { return new Vector3(4, 4, 4); } }
        public Vector3 FactoryDefaultAccelerometerMinFiltering { get { return new Vector3(0.1, 0.1, 0.1); } }
        public Vector3 FactoryDefaultAccelerometerMaxFiltering { get { return new Vector3(10, 10, 10); } }
        public double FactoryDefaultAccelerometerMaxAdaptRate { get { return 2; } }
        public double FactoryDefaultAccelerometerDisturbanceWindow { get { return 5; } }
        public double FactoryDefaultAccelerometerMaxTuning { get { return 10; } }
        public Vector3 FactoryDefaultGyroAngularWalk { get { return new Vector3(0.0001, 0.0001, 0.0001); } }
        public Vector3 FactoryDefaultGyroBaseTuning { get { return new Vector3(4, 4, 4); } }
        public Vector3 FactoryDefaultGyroAdaptiveTuning { get { return new Vector3(); } }
        public float FactoryDefaultVarianceAngularWalk { get { return 0.0002f; } }
        public Vector3 FactoryDefaultAngularRateVariance { get { return new Vector3(0.0001, 0.0001, 0.0001); } }
        public Vector3 FactoryDefaultMagneticVariance { get { return new Vector3(0.01, 0.01, 0.01); } }
        public Vector3 FactoryDefaultAccelerationVariance { get { return new Vector3(0.01, 0.01, 0.01); } }
        public float FactoryDefaultMagGain { get { return 1; } }
        public float FactoryDefaultAccGain { get { return 1; } }
        public float FactoryDefaultMagMemory { get { return 0.99f; } }
        public float FactoryDefaultAccMemory { get { return 0.99f; } }
        public float FactoryDefaultMaxRateError { get { return 5; } }
        public MagneticMode FactoryDefaultMagMode { get { return MagneticMode.MagOnly2D; } }
        public ExternalSensorMode FactoryDefaultExtMagMode { get { return ExternalSensorMode.Internal; } }
        public ExternalSensorMode FactoryDefaultExtAccMode { get { return ExternalSensorMode.Internal; } }
        public ExternalSensorMode FactoryDefaultExtGyroMode { get { return ExternalSensorMode.Internal; } }
        public Vector3 FactoryDefaultGyroLimit { get { return new Vector3(100, 100, 100); } }
        public Vector3 FactoryDefaultGyroBiasEstimate { get { return new Vector3(); } }

        // Registers 80-91
        public HsiMode FactoryDefaultHsiMode { get { return HsiMode.Off; } }
        public HsiOutput FactoryDefaultHsiOutput { get { return HsiOutput.NoOnboard; } }
        public byte FactoryDefaultHsiConvergeRate { get { return 5; } }
        public Vector3 FactoryDefaultMagneticReferenceVector { get { return new Vector3(0.2, 0, 0.45); } }
        public static Vector3 FactoryDefaultGravityReferenceVector { get { return new Vector3(0, 0, -9.80665); } }
        public bool FactoryDefaultUseMagModel { get { return true; } }
        public bool FactoryDefaultUseGravityModel { get { return true; } }
        public uint FactoryDefaultRecalcThreshold { get { return 1000; } }
        public float FactoryDefaultYear { get { return 2015; } }
        public Vector3 FactoryDefaultLatitudeLongitudeAltitude { get { return new Vector3(); } }
    }
}
