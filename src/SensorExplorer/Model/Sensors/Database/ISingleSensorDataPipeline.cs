using System;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer.Model.Sensors.Database
{
    /// <summary>Passes one sensor's async data on to those who listen.</summary>
    public interface ISingleSensorDataPipeline
    {
        event EventHandler<VnDevice.AsyncDataReceivedEventArgs> NewAsyncDataReceived;
        void ProcessNewAsyncData(CompositeData newAsyncData);
        void ClearExistingData();
    }
}
