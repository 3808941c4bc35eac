/*
 * Stand-in for the maker's command-line tool vtil.exe, which SensorExplorer starts from its own
 * folder for Sensor > Save / Load Sensor Configuration:
 *   vtil save-sensor-config <port> <baud> "<file>"
 *   vtil load-sensor-config <port> <baud> "<file>" sp1|sp2
 * It talks to the sensor through the device library (VnSerialPort, VnDevice). Save reads every
 * setting register the sensor's model has (Protocol.md; the sensor answers error 3 for the others)
 * into a plain text file, one "register=values" line each, values as the sensor sends them. Load
 * writes them back, a line per register. A baud rate in the file that differs from the connected
 * one is written to the connected port (sp1 or sp2: the sensor's serial port the computer talks
 * through, the one that register 6 sets) and reported as "Changed connected port baudrate to N.",
 * which SensorExplorer looks for to reconnect. Progress goes to stdout, failures to stderr.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TorteDex.Communication;
using TorteDex.Devices;

namespace Vtil
{
    static class Program
    {
        const int BaudrateRegister = 6;

        // The registers that hold settings; each model has some of them.
        static readonly int[] SettingRegisters = { 1, 6, 7, 8, 9, 10, 11, 12, 13, 30, 31, 32, 33, 34, 35, 36, 37, 40, 41, 42, 43,
            50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 70, 71, 80, 90, 91, 100 };

        static int Main(string[] args)
        {
            bool save = args.Length == 4 && args[0] == "save-sensor-config";
            bool load = args.Length == 5 && args[0] == "load-sensor-config" && (args[4] == "sp1" || args[4] == "sp2");
            if (!save && !load)
            {
                Console.Error.WriteLine("Usage: vtil save-sensor-config <port> <baud> <file>");
                Console.Error.WriteLine("       vtil load-sensor-config <port> <baud> <file> sp1|sp2");
                return 2;
            }
            var sensor = new Sensor(new VnSerialPort { PortName = args[1], PortBaudrate = int.Parse(args[2], CultureInfo.InvariantCulture) });
            try
            {
                sensor.Connect();
                Console.WriteLine("Connected to the {0} (serial number {1}) on {2} at {3} baud.", sensor.GetModelNumber(), sensor.GetSerialNumber(), args[1], args[2]);
                if (save)
                    Save(sensor, args[3]);
                else
                    Load(sensor, args[3], args[4]);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error: " + ex.Message);
                return 1;
            }
            finally
            {
                sensor.Disconnect();
            }
        }

        static void Save(Sensor sensor, string fileName)
        {
            using (var writer = new StreamWriter(fileName))
            {
                writer.WriteLine("# {0} {1}, firmware {2}", sensor.GetModelNumber(), sensor.GetSerialNumber(), sensor.GetFirmwareVersion());
                foreach (int register in SettingRegisters)
                {
                    string values = sensor.Read(register);
                    if (values == null)
                        continue;
                    writer.WriteLine("{0}={1}", register, values);
                    Console.WriteLine("Read register {0}: {1}", register, values);
                }
            }
            Console.WriteLine("Saved the sensor configuration to {0}.", fileName);
        }

        static void Load(Sensor sensor, string fileName, string serialPort)
        {
            var settings = File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(s => int.Parse(s[0], CultureInfo.InvariantCulture), s => s[1]);
            int connected = sensor.SerialPortBaudrate, baudrate = connected;
            string value;
            if (settings.TryGetValue(BaudrateRegister, out value))
                baudrate = int.Parse(value, CultureInfo.InvariantCulture);
            // A higher baud rate goes first, so that the output the other registers ask for fits it; a lower one last.
            var order = settings.Keys.OrderBy(r => r == BaudrateRegister ? (baudrate > connected ? 0 : 2) : 1);
            foreach (int register in order)
            {
                try
                {
                    if (register == BaudrateRegister && baudrate != connected)
                    {
                        sensor.ChangeBaudrate(baudrate, true);
                        Console.WriteLine("Wrote register {0} (serial port {1}): {2}", register, serialPort.Substring(2), baudrate);
                        Console.WriteLine("Changed connected port baudrate to {0}.", baudrate);
                    }
                    else
                        Console.WriteLine("Wrote register {0}: {1}", register, sensor.Write(register, settings[register]));
                }
                catch (VnDeviceException ex)
                {
                    Console.Error.WriteLine("Register {0} not written: {1}", register, ex.Message);
                }
            }
            Console.WriteLine("Loaded the sensor configuration from {0}.", fileName);
        }
    }

    /// <summary>
    /// A sensor of any model, its registers read and written as the text of their fields.
    /// </summary>
    class Sensor : VnDevice
    {
        public Sensor(ISimpleStream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// The register's values as the sensor sends them; null when its model has no such register.
        /// </summary>
        public string Read(int register)
        {
            string prefix = "VNRRG," + register + ",";
            try
            {
                return Transaction("VNRRG," + register, prefix).Substring(prefix.Length);
            }
            catch (VnDeviceException ex) when (ex.ErrorCode == ErrorCode.InvalidRegister)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the register and returns its values as stored.
        /// </summary>
        public string Write(int register, string values)
        {
            string prefix = "VNWRG," + register + ",";
            return Transaction(prefix + values, prefix).Substring(prefix.Length);
        }
    }
}
