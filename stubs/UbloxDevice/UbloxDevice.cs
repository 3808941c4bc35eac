/*
 * Stand-in for a u-blox GPS receiver, a device that cannot be had here. It answers nothing: what it
 * receives on its standard input is read and ignored. On its standard output it sends a UBX NAV-SOL
 * frame 5 times a second (start.sh joins both to a pseudo-terminal): 0xB5 0x62, class 0x01, id 0x06,
 * payload length 52 (little-endian), the payload and the 8-bit Fletcher checksum over class, id,
 * length and payload. The payload (all fields little-endian) holds the GPS time of week from the
 * system clock (ms, and the remainder in ns), the week, a 3D fix with its flags, the ECEF position
 * and velocity (cm, cm/s) with their accuracies, the position DOP (0.01) and the satellites used.
 * The receiver drives at 10 m/s on a level circle of 100 m radius around 45 deg N, 7 deg E, 300 m.
 */
using System;
using System.IO;
using System.Threading;

namespace UbloxDevice
{
    static class Program
    {
        const double A = 6378137, F = 1 / 298.257223563, Lat0 = 45, Lon0 = 7, Alt0 = 300, Radius = 100, Speed = 10;
        const int LeapSeconds = 18;
        static readonly DateTime GpsEpoch = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);

        static void Main()
        {
            Stream output = Console.OpenStandardOutput();
            new Thread(() => { Stream input = Console.OpenStandardInput(); while (input.ReadByte() >= 0) { } }) { IsBackground = true }.Start();
            Console.Error.WriteLine("u-blox stand-in started");

            double phi = Lat0 * Math.PI / 180, lambda = Lon0 * Math.PI / 180;
            double e2 = F * (2 - F), n = A / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            double[] origin = { (n + Alt0) * Math.Cos(phi) * Math.Cos(lambda), (n + Alt0) * Math.Cos(phi) * Math.Sin(lambda), (n * (1 - e2) + Alt0) * Math.Sin(phi) };
            double[] north = { -Math.Sin(phi) * Math.Cos(lambda), -Math.Sin(phi) * Math.Sin(lambda), Math.Cos(phi) };
            double[] east = { -Math.Sin(lambda), Math.Cos(lambda), 0 };

            DateTime start = DateTime.UtcNow;
            while (true)
            {
                DateTime now = DateTime.UtcNow;
                double angle = (now - start).TotalSeconds * Speed / Radius;
                double dn = Radius * Math.Sin(angle), de = Radius * (1 - Math.Cos(angle));
                double vn = Speed * Math.Cos(angle), ve = Speed * Math.Sin(angle);

                long gpsTicks = (now - GpsEpoch).Ticks + LeapSeconds * TimeSpan.TicksPerSecond;
                long week = gpsTicks / (7 * TimeSpan.TicksPerDay);
                long towNs = (gpsTicks % (7 * TimeSpan.TicksPerDay)) * 100;
                long iTow = (towNs + 500000) / 1000000;

                var payload = new byte[52];
                Put(payload, 0, (uint)iTow);
                Put(payload, 4, (int)(towNs - iTow * 1000000));
                Put(payload, 8, (short)week);
                payload[10] = 3;     // 3D fix
                payload[11] = 0x0D;  // fix OK, week and time of week valid
                for (int i = 0; i < 3; i++)
                {
                    Put(payload, 12 + 4 * i, (int)Math.Round((origin[i] + dn * north[i] + de * east[i]) * 100));
                    Put(payload, 28 + 4 * i, (int)Math.Round((vn * north[i] + ve * east[i]) * 100));
                }
                Put(payload, 24, 250u);          // 3D position accuracy, cm
                Put(payload, 40, 30u);           // speed accuracy, cm/s
                Put(payload, 44, (ushort)140);   // position DOP 1.40
                payload[47] = 9;                 // satellites used

                byte[] frame = Frame(0x01, 0x06, payload);
                output.Write(frame, 0, frame.Length);
                output.Flush();
                Thread.Sleep(200);
            }
        }

        static void Put(byte[] data, int offset, long value, int size)
        {
            for (int i = 0; i < size; i++)
                data[offset + i] = (byte)(value >> (8 * i));
        }

        static void Put(byte[] data, int offset, int value) { Put(data, offset, value, 4); }
        static void Put(byte[] data, int offset, uint value) { Put(data, offset, value, 4); }
        static void Put(byte[] data, int offset, short value) { Put(data, offset, value, 2); }
        static void Put(byte[] data, int offset, ushort value) { Put(data, offset, value, 2); }

        static byte[] Frame(byte messageClass, byte id, byte[] payload)
        {
            var frame = new byte[8 + payload.Length];
            frame[0] = 0xB5;
            frame[1] = 0x62;
            frame[2] = messageClass;
            frame[3] = id;
            frame[4] = (byte)payload.Length;
            frame[5] = (byte)(payload.Length >> 8);
            payload.CopyTo(frame, 6);
            byte checkA = 0, checkB = 0;
            for (int i = 2; i < 6 + payload.Length; i++)
            {
                checkA += frame[i];
                checkB += checkA;
            }
            frame[6 + payload.Length] = checkA;
            frame[7 + payload.Length] = checkB;
            return frame;
        }
    }
}
