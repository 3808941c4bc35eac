// Stand-in for the maker's TorteDex.Maths.MConv: unit and attitude conversions.
// Attitudes follow the aerospace 3-2-1 sequence (yaw about Z, pitch about Y, roll about X) from the
// navigation frame (north, east, down) to the body frame; angles in degrees; the Dcm is row-major
// and maps navigation-frame vectors into the body frame; quaternions are scalar-last (X, Y, Z, W).
using System;
using TorteDex.Maths.Kinematics;

namespace TorteDex.Maths
{
    public static class MConv
    {
        public static double DegsToRads(double degs)
        {
            return degs * Math.PI / 180.0;
        }

        public static double RadsToDegs(double rads)
        {
            return rads * 180.0 / Math.PI;
        }

        public static Dcm YprToDcm(YawPitchRoll ypr)
        {
            double cy = Math.Cos(DegsToRads(ypr.Yaw)), sy = Math.Sin(DegsToRads(ypr.Yaw));
            double cp = Math.Cos(DegsToRads(ypr.Pitch)), sp = Math.Sin(DegsToRads(ypr.Pitch));
            double cr = Math.Cos(DegsToRads(ypr.Roll)), sr = Math.Sin(DegsToRads(ypr.Roll));
            return new Dcm(
                cp * cy, cp * sy, -sp,
                sr * sp * cy - cr * sy, sr * sp * sy + cr * cy, sr * cp,
                cr * sp * cy + sr * sy, cr * sp * sy - sr * cy, cr * cp);
        }

        public static YawPitchRoll DcmToYpr(Dcm dcm)
        {
            double sp = Math.Max(-1.0, Math.Min(1.0, -dcm[0, 2]));
            return new YawPitchRoll(
                RadsToDegs(Math.Atan2(dcm[0, 1], dcm[0, 0])),
                RadsToDegs(Math.Asin(sp)),
                RadsToDegs(Math.Atan2(dcm[1, 2], dcm[2, 2])));
        }

        public static Quaternion YprToQuat(YawPitchRoll ypr)
        {
            double cy = Math.Cos(DegsToRads(ypr.Yaw) / 2), sy = Math.Sin(DegsToRads(ypr.Yaw) / 2);
            double cp = Math.Cos(DegsToRads(ypr.Pitch) / 2), sp = Math.Sin(DegsToRads(ypr.Pitch) / 2);
            double cr = Math.Cos(DegsToRads(ypr.Roll) / 2), sr = Math.Sin(DegsToRads(ypr.Roll) / 2);
            return new Quaternion(
                sr * cp * cy - cr * sp * sy,
                cr * sp * cy + sr * cp * sy,
                cr * cp * sy - sr * sp * cy,
                cr * cp * cy + sr * sp * sy);
        }

        public static Dcm QuatToDcm(Quaternion q)
        {
            double x = q.X, y = q.Y, z = q.Z, w = q.W;
            return new Dcm(
                w * w + x * x - y * y - z * z, 2 * (x * y + w * z), 2 * (x * z - w * y),
                2 * (x * y - w * z), w * w - x * x + y * y - z * z, 2 * (y * z + w * x),
                2 * (x * z + w * y), 2 * (y * z - w * x), w * w - x * x - y * y + z * z);
        }

        public static YawPitchRoll QuatToYpr(Quaternion q)
        {
            return DcmToYpr(QuatToDcm(q));
        }
    }
}
