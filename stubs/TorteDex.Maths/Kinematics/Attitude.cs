// Stand-in for the maker's TorteDex.Maths.Kinematics.Attitude: an attitude held as a quaternion
// and read in the form a caller wants.
namespace TorteDex.Maths.Kinematics
{
    public class Attitude
    {
        private readonly Quaternion _quat;

        public Attitude(Quaternion quat)
        {
            _quat = new Quaternion(quat.X, quat.Y, quat.Z, quat.W);
        }

        public static Attitude NoRotation
        {
            get { return new Attitude(new Quaternion(0, 0, 0, 1)); }
        }

        public Quaternion AsQuat
        {
            get { return new Quaternion(_quat.X, _quat.Y, _quat.Z, _quat.W); }
        }

        public YawPitchRoll AsYpr
        {
            get { return MConv.QuatToYpr(_quat); }
        }
    }
}
