/*
 * Routes asynchronous data from registered Vn100 devices by subscribing a handler to each device's
 * AsyncDataReceived event.
 */
using TorteDex.Devices;

namespace TorteDex.SensorExplorer {
    class DataRouter {
        public void RegisterVn100(Vn100 vn100) {
            // Registering the same device twice adds the handler twice, so each event then invokes
            // it twice.
            vn100.AsyncDataReceived += Vn100_AsyncDataReceived;
        }

        private void Vn100_AsyncDataReceived(object sender, VnDevice.AsyncDataReceivedEventArgs e) {
        }
    }
}
