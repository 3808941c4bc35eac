/*
 * Each public method passes its argument unchanged to the matching base-class method. This lets
 * package code add data streams, a VnDevice and UI properties to a sensor after it is built from
 * an id and model.
 */
using System.Collections.Generic;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.SensorPackages.TorteDexSensors
{
	internal class VnSensor : Sensor
	{
		public VnSensor( string sensorId, string model )
			: base( sensorId, model )
		{
		}

		public void AddNewDataStreams( IEnumerable<DataStream> newDataStreams )
		{
			AddDataStreamsToProperty( newDataStreams );
		}

		public void SetLowLevelAccess( VnDevice vnDevice )
		{
			SetLowLevelAccessProperty( vnDevice );
		}

		public void SetUiProperties( object uiProperties )
		{
			SetUiPropertiesProperty( uiProperties );
		}
	}
}
