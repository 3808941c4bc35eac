using System;

namespace TorteDex.SensorExplorer.Windows
{
	public partial class CalibrationParametersTool
	{
		/// <summary>
		/// Runs on a pool thread: writes the loaded calibration values to the sensor, then releases
		/// the waiting click handler.
		/// </summary>
		private void WriteCalibrationParametersWorker(object state)
		{
			_workerException = null;
			try
			{
				_vn100.SetAllCalibrationParameters(_calParams, true);
			}
			catch (Exception ex)
			{
				_workerException = ex;
			}

			_resetEvent.Set();
		}
	}
}
