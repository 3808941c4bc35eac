using System;
using System.IO;
using System.Linq;
using BootloaderProgrammer.Tests;
using TorteDex.SensorExplorer.Model;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class ConnectTests
    {
        /// <summary>The stand-in sensor of the model behind a new pseudo-terminal.</summary>
        internal static Pty SensorOnPty(string model)
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/SensorDevice/bin/Debug/net48/SensorDevice.exe"));
            return new Pty(null, "mono " + exe + " " + model + " " + Path.GetTempFileName());
        }

        [Fact]
        public void TheCommandLineConnectsTheSensorAndDisconnectRemovesIt()
        {
            using (var device = SensorOnPty("VN-200"))
            using (var se = new Explorer(device.ProgramSide, "115200"))
            {
                var repo = se.Get<IElementRepository>("_programElementsRepository");
                Assert.True(Explorer.Pump(() => repo.RetrieveElementList(Model.Common.SensorTypeId).Any()));
                var sensor = (Sensor)repo.RetrieveElementList(Model.Common.SensorTypeId).Single();
                Assert.Contains(sensor.DataStreams, d => d.Name == "YawPitchRoll");

                se.Get<SensorBanking.SensorSystem>("_sensorSystem").DisconnectAllSensors();
                Assert.Empty(repo.RetrieveElementList(Model.Common.SensorTypeId));
                Assert.Empty(repo.RetrieveElementList(Model.Common.DataStreamTypeId));
            }
        }
    }
}
