// Stand-in for the maker's Vn300: the VN-300 dual-antenna GPS compass INS, with its own registers
// (Protocol.md: 21, 42, 43, 70, 71).
using TorteDex.Communication;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Devices
{
    public class Vn300 : VnDevice
    {
        public Vn300(ISimpleStream stream)
            : base(stream)
        {
        }

        public static SyncOutMode FactoryDefaultSyncOutMode { get { return SyncOutMode.None; } }
        public static SyncOutPolarity FactoryDefaultSyncOutPolarity { get { return SyncOutPolarity.Positive; } }
        public static uint FactoryDefaultSyncOutPulseWidth { get { return 100000000; } }
        public static byte FactoryDefaultScenario { get { return 1; } }
        public static int FactoryDefaultEstBaseline { get { return 1; } }
        public static Vector3 FactoryDefaultGpsCompassBaselineConfigurationPosition { get { return new Vector3(1, 0, 0); } }
        public static Vector3 FactoryDefaultGpsCompassBaselineConfigurationUncertainty { get { return new Vector3(0.0254, 0.0254, 0.0254); } }

        protected override int[] ModelRegisters
        {
            get { return new[] { RegGpsSolution, RegGpsAntennaOffset, RegGpsCompassBaseline, RegInsBasicConfiguration, RegStartupFilterBias }; }
        }

        /// <summary>
        /// A Vn300 that takes over the stream (and listening) of a device of unknown model.
        /// </summary>
        public static VnDevice Upconvert(VnDevice vnDevice)
        {
            return Upconvert(vnDevice, stream => new Vn300(stream));
        }

        public void GetGpsCompassBaselineConfiguration(out Vector3 position, out Vector3 uncertainty)
        {
            var r = ReadRegister(RegGpsCompassBaseline);
            position = r.V3();
            uncertainty = r.V3();
        }

        public void SetGpsCompassBaselineConfiguration(Vector3 position, Vector3 uncertainty, bool waitForResponse)
        {
            WriteRegister(RegGpsCompassBaseline, waitForResponse, position, uncertainty);
        }
    }
}
