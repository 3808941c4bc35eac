// Stand-in for the maker's Vn100: the VN-100 attitude sensor (AHRS), with its own registers
// (Protocol.md: 22, 37, 50-61, 100) and commands (tare, set gyro bias).
using System.Linq;
using TorteDex.Communication;

namespace TorteDex.Devices
{
    public class Vn100 : VnDevice
    {
        public enum AccelGain { TwoG = 0, SixG = 1 }

        public enum VelocityCompenstationMode { Disabled = 0, BodyMeasurement = 1 }

        /// <summary>
        /// The filter status word (Protocol.md, register 22) and its parts.
        /// </summary>
        public class SolutionStatus
        {
            public SolutionStatus(int value)
            {
                Value = value;
            }

            public int Value { get; private set; }

            /// <summary>
            /// 0 best to 3 no attitude.
            /// </summary>
            public int AttitudeQuality { get { return Value & 3; } }
            public bool GyroSaturation { get { return Bit(2); } }
            public bool GyroSaturationRecovery { get { return Bit(3); } }
            public bool MagDcDisturbance { get { return Bit(4); } }
            public bool MagAcDisturbance { get { return Bit(5); } }
            public bool MagSaturation { get { return Bit(6); } }
            public bool AccDcDisturbance { get { return Bit(7); } }
            public bool AccAcDisturbance { get { return Bit(8); } }
            public bool AccSaturation { get { return Bit(9); } }
            public bool UsingAutoHsiSolution { get { return Bit(10); } }
            public bool KnownMagDisturbancePresent { get { return Bit(11); } }
            public bool KnownAccDisturbancePresent { get { return Bit(12); } }

            private bool Bit(int bit)
            {
                return (Value & (1 << bit)) != 0;
            }
        }

        public Vn100(ISimpleStream stream)
            : base(stream)
        {
        }

        public static SyncOutMode FactoryDefaultSyncOutMode { get { return SyncOutMode.None; } }
        public static SyncOutPolarity FactoryDefaultSyncOutPolarity { get { return SyncOutPolarity.Positive; } }
        public static uint FactoryDefaultSyncOutPulseWidth { get { return 100000000; } }
        public static AccelGain FactoryDefaultAccelerometerGain { get { return AccelGain.TwoG; } }
        public static VelocityCompenstationMode FactoryDefaultVelocityCompensationControlMode { get { return VelocityCompenstationMode.Disabled; } }
        public static float FactoryDefaultVelocityTuning { get { return 0.1f; } }
        public static float FactoryDefaultRateTuning { get { return 0.1f; } }

        /// <summary>
        /// The sensor answers the set-gyro-bias command.
        /// </summary>
        public bool SupportsResponseToSetGryoBiasCommand { get { return true; } }

        protected override int[] ModelRegisters
        {
            get
            {
                return new[] { RegFilterStatus, RegAccelerometerGain, RegVpeBasicControl, RegVpeMagBasicTuning, RegVpeMagAdvancedTuning,
                    RegVpeAccBasicTuning, RegVpeAccAdvancedTuning, RegVpeGyroBasicTuning, RegFilterVariances, RegFilterActiveTuning,
                    RegIndoorHeading, RegFilterBasicControl, RegFilterStartupGyroBias, RegVelocityCompensation, RegCalibrationParameters };
            }
        }

        /// <summary>
        /// A Vn100 that takes over the stream (and listening) of a device of unknown model.
        /// </summary>
        public static VnDevice Upconvert(VnDevice vnDevice)
        {
            return Upconvert(vnDevice, stream => new Vn100(stream));
        }

        /// <summary>
        /// The current attitude becomes the zero attitude.
        /// </summary>
        public void Tare(bool waitForResponse)
        {
            Transaction("VNTAR", "VNTAR", waitForResponse);
        }

        public void SetGryoBias(bool waitForResponse)
        {
            Transaction("VNSGB", "VNSGB", waitForResponse);
        }

        public AccelGain GetAccelerometerGain()
        {
            return (AccelGain)ReadRegister(RegAccelerometerGain).I();
        }

        public void SetAccelerometerGain(AccelGain gain, bool waitForResponse)
        {
            WriteRegister(RegAccelerometerGain, waitForResponse, gain);
        }

        public double[] GetAllCalibrationParameters()
        {
            var fields = Transaction("VNRRG," + RegCalibrationParameters, "VNRRG," + RegCalibrationParameters + ",").Split(',');
            var r = new FieldReader(fields, 2);
            var values = new double[fields.Length - 2];
            for (int i = 0; i < values.Length; i++)
                values[i] = r.D();
            return values;
        }

        public void SetAllCalibrationParameters(double[] calibrationParameters, bool waitForResponse)
        {
            WriteRegister(RegCalibrationParameters, waitForResponse, calibrationParameters.Cast<object>().ToArray());
        }

        public void GetFilterStatus(out SolutionStatus filterStatus, out double gyroBias, out double timeSinceStartup,
            out double covariancePitch, out double covarianceRoll, out double covarianceYaw)
        {
            var r = ReadRegister(RegFilterStatus);
            filterStatus = new SolutionStatus(r.I());
            gyroBias = r.D();
            timeSinceStartup = r.D();
            covariancePitch = r.D();
            covarianceRoll = r.D();
            covarianceYaw = r.D();
        }

        public void GetVelocityCompenstationControl(out VelocityCompenstationMode mode, out float velocityTuning, out float rateTuning)
        {
            var r = ReadRegister(RegVelocityCompensation);
            mode = (VelocityCompenstationMode)r.I();
            velocityTuning = r.F();
            rateTuning = r.F();
        }

        public void SetVelocityCompenstationControl(VelocityCompenstationMode mode, float velocityTuning, float rateTuning, bool waitForResponse)
        {
            WriteRegister(RegVelocityCompensation, waitForResponse, mode, velocityTuning, rateTuning);
        }
    }
}
