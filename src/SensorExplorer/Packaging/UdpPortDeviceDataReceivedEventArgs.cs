using System.IO.Ports;
using System;

namespace TorteDex.SensorExplorer.Packaging {
	/// <summary> Provides data for data received events on UDP port sensors. </summary>
	class UdpPortDeviceDataReceivedEventArgs : EventArgs {
		/// <summary> The data that was received. </summary>
		public float[] DataReceived { get; set; }

        /// <summary> Constructor. </summary>
        public UdpPortDeviceDataReceivedEventArgs(float[] dataReceived)
        {
            DataReceived = dataReceived;
        }
	}
}
