/*
 * Checks that an extension assembly placed in the Extensions folder beside the program is picked
 * up when the program starts, and that its sensor package is offered as a device connection type.
 * The Extension and SensorPackage classes below are what the program finds in the copied file. The
 * copy is deleted afterward, even when the assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TorteDex.SensorExplorer.DeviceConnect;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Extensions;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void AnExtensionInTheExtensionsFolderIsLoadedByItsFileNameAndItsDeviceTypeOffered()
        {
            // This assembly, dropped in as SensorExplorer.Tests.dll, holds the class SensorExplorer.Tests.Extension.
            var folder = Path.Combine(Path.GetDirectoryName(typeof(SeMain).Assembly.Location), "Extensions");
            var dll = Path.Combine(folder, "SensorExplorer.Tests.dll");
            // CreateDirectory does nothing when the folder already exists, and Copy with true
            // overwrites a file already there.
            Directory.CreateDirectory(folder);
            File.Copy(typeof(ExtensionTests).Assembly.Location, dll, true);
            try
            {
                // The program is started only once the copy is in place, and it is closed before
                // the file is deleted.
                using (var se = new Explorer())
                    Assert.Contains(new DeviceConnectTypeResolver(se.Get<IElementRepository>("_programElementsRepository")).GetAvailableDeviceConnectTypes(),
                        t => t.Name == "Test Extension Sensor");
            }
            finally
            {
                File.Delete(dll);
            }
        }
    }
}

namespace SensorExplorer.Tests
{
    /// <summary>
    /// Answers a request for ISensorPackageV1 with one package, and any other extension type with
    /// null.
    /// </summary>
    public class Extension : IExtension
    {
        public string ExtensionPackageName { get { return "Test Extension"; } }

        public object[] RetrieveExtensions(Type extensionType)
        {
            return extensionType == typeof(ISensorPackageV1) ? new object[] { new SensorPackage() } : null;
        }
    }

    class SensorPackage : ISensorPackageV1
    {
        /// <summary>
        /// This display name is the one the test above looks for among the offered connection
        /// types.
        /// </summary>
        public string DispayName { get { return "Test Extension Sensor"; } }
        public Control ConnectionParameters { get; } = new Label { Text = "Nothing to set" };
        public ISimpleError SimpleErrorReporter { get; set; }
        /// <summary>
        /// The package never connects: ConnectToDevice gives null and CanHandleThisSensor gives
        /// false, since the test only needs the package to be listed.
        /// </summary>
        public Sensor ConnectToDevice(Control connectionParameters) { return null; }
        public void DisconnectFromDevice(Sensor sensor) { }
        public bool CanHandleThisSensor(Sensor sensor) { return false; }
        public void RegisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener) { }
        public void UnregisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener) { }
        public IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor device) { return new Dictionary<string, EventHandler>(); }
    }
}
