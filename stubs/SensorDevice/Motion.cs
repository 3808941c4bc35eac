/*
 * The motion that the stand-in sensor (for the maker's VN-100, VN-200, VN-300, devices that cannot be
 * had here) measures, and the async output lines made from it. The sensor turns in yaw at 20 deg/s
 * while it rocks in pitch (10 deg, 20 s period) and roll (15 deg, 15 s); a VN-200/300 also drives
 * with its heading at 10 m/s, so on a circle. Magnetic field and specific force are the reference
 * vectors of register 90 (and the circle's acceleration) turned into the body frame, the angular
 * rate is the body rate of that attitude (rad/s); the gyro's raw output has a small bias, the magnetic
 * output is C * (raw - B) with C and B of register 30. Attitudes are yaw-pitch-roll 3-2-1 from
 * north-east-down to the body in degrees, the Dcm maps north-east-down into the body, quaternions
 * are scalar-last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace SensorDevice
{
    class Motion
    {
        const double YawRate = 20, Speed = 10, Lat0 = 45, Lon0 = 7, Alt0 = 300, EarthRadius = 6378137;
        static readonly double[] GyroBias = { 0.02, -0.01, 0.015 };
        static readonly double[] Identity = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        static readonly string[] Headers = { "", "VNYPR", "VNQTN", "VNDCM", "VNMAG", "VNACC", "VNGYR", "VNMAR",
            "VNYMR", "VNCMR", "VNMPR", "VNIMU", "VNGPS", "VNGPP", "VNINS" };

        /// <summary>Register 90: magnetic north, east, down (Gauss), then gravity as measured when level.</summary>
        public double[] Reference;
        /// <summary>Register 30: C (row-major), then B.</summary>
        public double[] MagCompensation;
        /// <summary>Async rate (Hz) and the group words of binary outputs 1 to 3.</summary>
        public int Rate;
        public int[][] Binary;

        readonly int model;
        readonly Stopwatch life = Stopwatch.StartNew(), startup = new Stopwatch();
        double[] tare = Identity;
        double biasSince;

        // the values of the moment, set by Update
        double[] raw, att, ypr, q, gyro, rawGyro, rawMag, mag, acc, lla, velNed, accNed;
        double temp = 25, pres, tow;
        long startupNs, gpsNs, ppsNs, week;
        int status;
        string utc;

        public Motion(int model)
        {
            this.model = model;
            status = model == 100 ? 0 : model == 200 ? 2 | 4 : 2 | 4 | 0x100 | 0x200;
        }

        /// <summary>A reset: the startup time starts again from 0, the tare and gyro bias estimate are dropped.</summary>
        public void Restart()
        {
            startup.Restart();
            tare = Identity;
            biasSince = life.Elapsed.TotalSeconds;
        }

        public void Tare()
        {
            Update();
            tare = raw;
        }

        public void ZeroGyroBias()
        {
            biasSince = life.Elapsed.TotalSeconds;
        }

        /// <summary>Register 22: status word, gyro bias estimate (deg/s), time since startup (s),
        /// attitude covariances; the estimate grows towards the gyro's real bias.</summary>
        public string[] FilterStatus()
        {
            Update();
            double estimate = Math.Sqrt(GyroBias.Sum(b => b * b)) * (1 - Math.Exp((biasSince - life.Elapsed.TotalSeconds) / 10));
            return F(0L, estimate, startupNs / 1e9, 0.01, 0.01, 0.01);
        }

        /// <summary>The async line (body) of an async output type, 1 to 17.</summary>
        public string Line(int type)
        {
            return type >= 15 ? "VNBIN," + string.Join(",", BinaryFields(Binary[type - 15]))
                : Headers[type] + "," + string.Join(",", Fields(type));
        }

        /// <summary>The fields of the async output types 1 to 14.</summary>
        public string[] Fields(int type)
        {
            Update();
            object[] gps = { Precise(tow), week, 3L, 8L, Precise(lla), velNed, 2.5, 2.5, 5.0, 0.1, 2e-8 };
            switch (type)
            {
                case 1: return F(ypr);
                case 2: return F(q);
                case 3: return F(att);
                case 4: return F(mag);
                case 5: return F(acc);
                case 6: return F(gyro);
                case 7: return F(mag, acc, gyro);
                case 8: return F(ypr, mag, acc, gyro);
                case 9: return F(mag, acc, rawGyro);
                case 10: return F(mag, temp, pres);
                case 11: return F(rawMag, acc, rawGyro, temp, pres);
                case 12: return F(gps);
                case 13: return F(gps).Concat(F(pres)).ToArray();
                default: return F(Precise(tow), week, (long)status, ypr, Precise(lla), velNed, 0.5, 2.5, 0.1);
            }
        }

        /// <summary>"c,t,i,g,a,n" (the group words) and then the values of the selected fields,
        /// group by group, lowest bit first.</summary>
        string[] BinaryFields(int[] words)
        {
            Update();
            double dt = 1.0 / Rate;
            double[] dTheta = gyro.Select(v => Deg(v) * dt).ToArray(), dVel = acc.Select(v => v * dt).ToArray();
            double[] magNed = Times(att, mag, true), accelNed = Times(att, acc, true);
            double[] linNed = accelNed.Select((v, i) => v - Reference[3 + i]).ToArray();
            string[] lla12 = Precise(lla), ecef = Precise(Ecef());
            double[] velEcef = ToEcef(velNed), posU = { 2.5, 2.5, 5.0 };
            object[][] groups =
            {
                new object[] { startupNs, gpsNs, 0L, ypr, q, gyro, lla12, velNed, acc, F(acc, rawGyro), F(mag, temp, pres),
                    F(dt, dTheta, dVel), (long)status, 0L, ppsNs },
                new object[] { startupNs, gpsNs, (long)(tow * 1e9), week, 0L, ppsNs, utc, 0L },
                new object[] { 0L, rawMag, acc, rawGyro, temp, pres, F(dt, dTheta), dVel, mag, acc, gyro, 0L },
                new object[] { utc, Precise(tow), week, 8L, 3L, lla12, ecef, velNed, velEcef, posU, 0.1, 2e-8 },
                new object[] { 0L, ypr, q, att, magNed, accelNed, Times(att, linNed, false), linNed,
                    new[] { 0.5, 0.5, 1.0 } },
                new object[] { (long)status, lla12, ecef, Times(att, velNed, false), velNed, velEcef, ToEcef(magNed),
                    ToEcef(accelNed), ToEcef(linNed), 2.5, 0.1 },
            };
            List<object> values = words.Select(w => (object)(long)w).ToList();
            for (int g = 0; g < groups.Length; g++)
                for (int bit = 0; bit < groups[g].Length; bit++)
                    if ((words[g] >> bit & 1) != 0)
                        values.Add(groups[g][bit]);
            return F(values.ToArray());
        }

        void Update()
        {
            double t = life.Elapsed.TotalSeconds, w = 2 * Math.PI;
            double yaw = YawRate * t, pitch = 10 * Math.Sin(w * t / 20), roll = 15 * Math.Sin(w * t / 15);
            double pitchRate = 10 * w / 20 * Math.Cos(w * t / 20), rollRate = 15 * w / 15 * Math.Cos(w * t / 15);
            double sp = Math.Sin(Rad(pitch)), cp = Math.Cos(Rad(pitch)), sr = Math.Sin(Rad(roll)), cr = Math.Cos(Rad(roll));
            double[] c = raw = Dcm(yaw, pitch, roll);
            gyro = new[] { rollRate - YawRate * sp, pitchRate * cr + YawRate * sr * cp, YawRate * cr * cp - pitchRate * sr }.Select(Rad).ToArray();
            rawGyro = gyro.Select((v, i) => v + Rad(GyroBias[i])).ToArray();

            double speed = model == 100 ? 0 : Speed, turn = Rad(YawRate), heading = Rad(yaw);
            velNed = new[] { speed * Math.Cos(heading), speed * Math.Sin(heading), 0 };
            accNed = new[] { -speed * turn * Math.Sin(heading), speed * turn * Math.Cos(heading), 0 };
            double north = speed / turn * Math.Sin(heading), east = speed / turn * (1 - Math.Cos(heading));
            lla = new[] { Lat0 + Deg(north / EarthRadius), Lon0 + Deg(east / (EarthRadius * Math.Cos(Rad(Lat0)))), Alt0 };
            rawMag = Times(c, Reference.Take(3).ToArray(), false);
            mag = Times(MagCompensation, rawMag.Select((v, i) => v - MagCompensation[9 + i]).ToArray(), false);
            acc = Times(c, accNed.Select((v, i) => v + Reference[3 + i]).ToArray(), false);
            pres = 101.325 * Math.Pow(1 - 2.25577e-5 * Alt0, 5.25588);

            // the attitude output is taken from the tared attitude: c times the transpose of the tare
            att = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int k = 0; k < 3; k++)
                        att[3 * i + j] += c[3 * i + k] * tare[3 * j + k];
            ypr = new[] { Deg(Math.Atan2(att[1], att[0])), Deg(Math.Asin(Math.Max(-1, Math.Min(1, -att[2])))), Deg(Math.Atan2(att[5], att[8])) };
            double cy = Math.Cos(Rad(ypr[0]) / 2), sy = Math.Sin(Rad(ypr[0]) / 2), cp2 = Math.Cos(Rad(ypr[1]) / 2),
                sp2 = Math.Sin(Rad(ypr[1]) / 2), cr2 = Math.Cos(Rad(ypr[2]) / 2), sr2 = Math.Sin(Rad(ypr[2]) / 2);
            q = new[] { sr2 * cp2 * cy - cr2 * sp2 * sy, cr2 * sp2 * cy + sr2 * cp2 * sy,
                cr2 * cp2 * sy - sr2 * sp2 * cy, cr2 * cp2 * cy + sr2 * sp2 * sy };

            DateTime now = DateTime.UtcNow;
            double gpsSeconds = (now - new DateTime(1980, 1, 6)).TotalSeconds + 18;
            week = (long)(gpsSeconds / 604800);
            tow = gpsSeconds - week * 604800;
            gpsNs = (long)(gpsSeconds * 1e9);
            ppsNs = gpsNs % 1000000000;
            startupNs = startup.Elapsed.Ticks * 100;
            utc = now.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        static double Rad(double degs) { return degs * Math.PI / 180; }

        static double Deg(double rads) { return rads * 180 / Math.PI; }

        static double[] Dcm(double yaw, double pitch, double roll)
        {
            double cy = Math.Cos(Rad(yaw)), sy = Math.Sin(Rad(yaw)), cp = Math.Cos(Rad(pitch)), sp = Math.Sin(Rad(pitch));
            double cr = Math.Cos(Rad(roll)), sr = Math.Sin(Rad(roll));
            return new[] { cp * cy, cp * sy, -sp, sr * sp * cy - cr * sy, sr * sp * sy + cr * cy, sr * cp,
                cr * sp * cy + sr * sy, cr * sp * sy - sr * cy, cr * cp };
        }

        /// <summary>m (3x3, row-major) or its transpose times the vector v.</summary>
        static double[] Times(double[] m, double[] v, bool transpose)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
                for (int k = 0; k < 3; k++)
                    r[i] += (transpose ? m[3 * k + i] : m[3 * i + k]) * v[k];
            return r;
        }

        double[] Ecef()
        {
            double a = 6378137, e2 = 6.69437999014e-3, lat = Rad(lla[0]), lon = Rad(lla[1]);
            double n = a / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
            return new[] { (n + lla[2]) * Math.Cos(lat) * Math.Cos(lon), (n + lla[2]) * Math.Cos(lat) * Math.Sin(lon),
                (n * (1 - e2) + lla[2]) * Math.Sin(lat) };
        }

        /// <summary>A north-east-down vector here in earth-centred earth-fixed axes.</summary>
        double[] ToEcef(double[] ned)
        {
            double sl = Math.Sin(Rad(lla[0])), cl = Math.Cos(Rad(lla[0])), so = Math.Sin(Rad(lla[1])), co = Math.Cos(Rad(lla[1]));
            return Times(new[] { -sl * co, -so, -cl * co, -sl * so, co, -cl * so, cl, 0, -sl }, ned, false);
        }

        /// <summary>Formats position and time numbers with more digits than the 7 that F gives.</summary>
        static string[] Precise(params double[] values)
        {
            return values.Select(v => v.ToString("G12", CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>Formats numbers (7 digits), arrays of them and texts as fields; integers (long) in full.</summary>
        static string[] F(params object[] parts)
        {
            List<string> fields = new List<string>();
            foreach (object p in parts)
                if (p is double)
                    fields.Add(((double)p).ToString("G7", CultureInfo.InvariantCulture));
                else if (p is double[])
                    fields.AddRange(((double[])p).Select(v => v.ToString("G7", CultureInfo.InvariantCulture)));
                else if (p is string[])
                    fields.AddRange((string[])p);
                else
                    fields.Add(Convert.ToString(p, CultureInfo.InvariantCulture));
            return fields.ToArray();
        }
    }
}
