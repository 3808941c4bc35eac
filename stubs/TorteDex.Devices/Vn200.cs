// Stand-in for the maker's Vn200: the VN-200 GPS-aided inertial sensor (INS), with its own
// registers (Protocol.md: 21, 40-42, 50, 51, 53, 70, 71).
using TorteDex.Communication;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Devices
{
    public class Vn200 : VnDevice
    {
        public enum GpsMode { Disable = 0, Enabled = 1 }

        public enum GpsPpsSource { SyncInPositivePulse = 0, SyncInNegativePulse = 1, UartPpsTimeSync = 2 }

        public enum GpsMode_PreFirmware1_0 { Off = 0, Enabled = 1 }

        [System.Flags]
        public enum NmeaGpsPackets { None = 0, Gga = 1, Gll = 2, Gsa = 4, Gsv = 8, Rmc = 16, Vtg = 32, Zda = 64 }

        public Vn200(ISimpleStream stream)
            : base(stream)
        {
        }

        public static SyncOutMode FactoryDefaultSyncOutMode { get { return SyncOutMode.None; } }
        public static SyncOutPolarity FactoryDefaultSyncOutPolarity { get { return SyncOutPolarity.Positive; } }
        public static uint FactoryDefaultSyncOutPulseWidth { get { return 100000000; } }
        public static Vector3 FactoryDefaultGpsAntennaOffset { get { return new Vector3(); } }
        public static byte FactoryDefaultScenario { get { return 1; } }
        public static int FactoryDefaultAhrsAiding { get { return 0; } }
        public static Vector3 FactoryDefaultGyroBias { get { return new Vector3(); } }
        public static Vector3 FactoryDefaultAccelBias { get { return new Vector3(); } }
        public static float FactoryDefaultPressureBias { get { return 0; } }
        public static NmeaGpsPackets FactoryDefaultNmeaSerial1 { get { return NmeaGpsPackets.None; } }
        public static NmeaGpsPackets FactoryDefaultNmeaSerial2 { get { return NmeaGpsPackets.None; } }
        public static byte FactoryDefaultNmeaRate { get { return 1; } }

        protected override int[] ModelRegisters
        {
            get
            {
                return new[] { RegGpsSolution, RegGpsConfiguration, RegGpsAntennaOffset, RegVpeBasicControl, RegVpeMagBasicTuning,
                    RegVpeAccBasicTuning, RegInsBasicConfiguration, RegStartupFilterBias };
            }
        }

        /// <summary>
        /// A Vn200 that takes over the stream (and listening) of a device of unknown model.
        /// </summary>
        public static VnDevice Upconvert(VnDevice vnDevice)
        {
            return Upconvert(vnDevice, stream => new Vn200(stream));
        }

        public void GetGpsConfiguration(out GpsMode mode, out GpsPpsSource ppsSource)
        {
            var r = ReadRegister(RegGpsConfiguration);
            mode = (GpsMode)r.I();
            ppsSource = (GpsPpsSource)r.I();
        }

        public void SetGpsConfiguration(GpsMode mode, GpsPpsSource ppsSource, bool waitForResponse)
        {
            WriteRegister(RegGpsConfiguration, waitForResponse, mode, ppsSource);
        }

        /// <summary>
        /// The GPS configuration of firmware before 1.0 (register 41).
        /// </summary>
        public void GetGpsConfiguration_PreFirmware1_0(out GpsMode_PreFirmware1_0 mode, out NmeaGpsPackets nmeaSerial1,
            out NmeaGpsPackets nmeaSerial2, out byte nmeaRate)
        {
            var r = ReadRegister(RegGpsConfigurationOld);
            mode = (GpsMode_PreFirmware1_0)r.I();
            nmeaSerial1 = (NmeaGpsPackets)r.I();
            nmeaSerial2 = (NmeaGpsPackets)r.I();
            nmeaRate = (byte)r.I();
        }

        public void SetGpsConfiguration_PreFirmware1_0(GpsMode_PreFirmware1_0 mode, NmeaGpsPackets nmeaSerial1,
            NmeaGpsPackets nmeaSerial2, byte nmeaRate, bool waitForResponse)
        {
            WriteRegister(RegGpsConfigurationOld, waitForResponse, mode, nmeaSerial1, nmeaSerial2, nmeaRate);
        }
    }
}
