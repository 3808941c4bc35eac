// Stand-in for the maker's TorteDex.Maths.Kinematics.YawPitchRoll: 3-2-1 Euler angles in degrees.
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Maths.Kinematics
{
    public class YawPitchRoll
    {
        public YawPitchRoll(double yawInDegs, double pitchInDegs, double rollInDegs)
        {
            Yaw = yawInDegs;
            Pitch = pitchInDegs;
            Roll = rollInDegs;
        }

        /// <summary>Yaw in degrees.</summary>
        public double Yaw { get; set; }
        /// <summary>Pitch in degrees.</summary>
        public double Pitch { get; set; }
        /// <summary>Roll in degrees.</summary>
        public double Roll { get; set; }

        public double YawInDegs
        {
            get { return Yaw; }
        }

        public double PitchInDegs
        {
            get { return Pitch; }
        }

        public double RollInDegs
        {
            get { return Roll; }
        }

        /// <summary>
        /// [yaw, pitch, roll] in degrees.
        /// </summary>
        public double[] ToArray()
        {
            return new[] { Yaw, Pitch, Roll };
        }

        public Vector3 ToVector3InDegs()
        {
            return new Vector3(Yaw, Pitch, Roll);
        }

        public override string ToString()
        {
            return string.Format("({0:G6}, {1:G6}, {2:G6})", Yaw, Pitch, Roll);
        }
    }
}
