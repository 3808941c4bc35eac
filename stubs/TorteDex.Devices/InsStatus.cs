// Stand-in for the maker's InsStatus: the INS status word of the VN-200/300 and its parts
// (bits as in Protocol.md).
namespace TorteDex.Devices
{
    public class InsStatus
    {
        public enum InsMode : byte { NotTracking = 0, Aligning = 1, Tracking = 2, LossOfGps = 3 }

        public InsStatus(ushort value)
        {
            Value = value;
        }

        public ushort Value { get; private set; }

        public InsMode Mode
        {
            get { return (InsMode)(Value & 3); }
        }

        public bool GpsFix
        {
            get { return (Value & 4) != 0; }
        }

        public bool GpsHeadingIns
        {
            get { return (Value & 256) != 0; }
        }

        public bool GpsCompass
        {
            get { return (Value & 512) != 0; }
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
