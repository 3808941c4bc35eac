/*
 * Polls a Vn100's filter status on a System.Threading.Timer and forwards each reading to the data
 * system. StartPolling arms the timer to fire at once and then every 1000/PollingFrequency ms.
 * StopPolling disarms it, and each throws if the agent is already in the requested state. Ticks
 * run QuerySensor on thread-pool threads, while IsPolling and PollingFrequency changes raise
 * PropertyChanged on the thread that made them.
 */
using System;
using System.ComponentModel;
using System.Threading;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.SensorPackages.TorteDexSensors
{
	/// <summary>
	/// Poll's a Vn100's filter status.
	/// </summary>
	internal class FilterStatusPollingAgent : IPollingAgent, INotifyPropertyChanged
	{
		private bool _isPolling;
		/// <summary>
		/// Measured in hertz; the default of 1 gives a 1000 ms period.
		/// </summary>
		private double _pollingFrequency = 1;

		private readonly Vn100 _vn100;

		private readonly DataStream[] _dataStreams;
		private readonly IDataSystem _dataSystem;

		/// <summary>
		/// Built without a due time, so it never fires until StartPolling calls Change.
		/// </summary>
		private readonly Timer _timer;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name
		{
			get
			{
				return "Filter Status";
			}
		}

		public bool IsPolling
		{
			get
			{
				return _isPolling;
			}
			private set
			{
				_isPolling = value;
				OnPropertyChanged( "IsPolling" );
			}
		}

		public double PollingFrequency
		{
			get
			{
				return _pollingFrequency;
			}
			set
			{
				_pollingFrequency = value;
				// While stopped, only the stored value changes, and it takes effect at the next
				// StartPolling.
				if ( IsPolling )
				{
					// Set it on the fly
					_timer.Change( 0, ComputePeriodInMs( _pollingFrequency ) );
				}

				OnPropertyChanged( "PollingFrequency" );
			}
		}

		public FilterStatusPollingAgent( Vn100 vn100, DataStream[] dataStreams, IDataSystem dataSystem )
		{
			_vn100 = vn100;
			_dataStreams = dataStreams;
			_dataSystem = dataSystem;

			_timer = new Timer( QuerySensor );
		}

		private void QuerySensor( object data )
		{
			//
			// Query the filter status
			//

			Vn100.SolutionStatus filterStatus;
			// These outputs and filterStatus's flags go out as 17 entries in a fixed order: nine
			// status flags, the HSI flag, two known-disturbance flags, gyro bias, time since
			// startup and three covariances.
			double attributeGyroBias, timeSinceStartup, orientationCovariancePitch, orientationCovarianceRoll,
				   orientationCovarianceYaw;

			// Serializes this read with any other code locking the same Vn100 object, including a
			// later tick that starts before this one ends.
			lock ( _vn100 )
			{
				_vn100.GetFilterStatus( out filterStatus, out attributeGyroBias, out timeSinceStartup, out orientationCovariancePitch, out orientationCovarianceRoll, out orientationCovarianceYaw );
			}

			//
			// Give the data to the data system.
			//

			_dataSystem.ReceiveDataStreamData( _dataStreams, new object[]
														  {
															  // Status (first 8 bits)
															  filterStatus.AttitudeQuality, 
															  filterStatus.GyroSaturation, 
															  filterStatus.GyroSaturationRecovery,
															  filterStatus.MagDcDisturbance, 
															  filterStatus.MagAcDisturbance,
															  filterStatus.MagSaturation, 
															  filterStatus.AccDcDisturbance, 
															  filterStatus.AccAcDisturbance, 
															  filterStatus.AccSaturation,
															  
															  // Attitude
															  filterStatus.UsingAutoHsiSolution,

															  // Mag & Acc
															  filterStatus.KnownMagDisturbancePresent, filterStatus.KnownAccDisturbancePresent, 
															  
															  // Bias
															  attributeGyroBias,

															  // Unused
															  timeSinceStartup,

															  // Covariance
															  orientationCovariancePitch, orientationCovarianceRoll, orientationCovarianceYaw
														  } );
		}

		public void StartPolling()
		{
			if ( IsPolling )
			{
				throw new InvalidOperationException( "Already polling." );
			}

			// Start the timer - fire immediately
			_timer.Change( 0, ComputePeriodInMs( PollingFrequency ) );

			// The flag turns true only after the timer is armed, so the first tick can run before
			// it changes.
			IsPolling = true;
		}

		public void StopPolling()
		{
			if ( !IsPolling )
			{
				throw new InvalidOperationException( "Already not polling." );
			}

			// Stop the timer - never fire
			_timer.Change( Timeout.Infinite, Timeout.Infinite );

			IsPolling = false;
		}

		private static int ComputePeriodInMs( double pollingFrequency )
		{
			// Rounds to the nearest millisecond: 3 Hz gives 1000/3 = 333.33, so 333 ms; 40 Hz
			// gives 25 ms.
			return (int)Math.Round( 1000.0 / pollingFrequency );
		}

		private void OnPropertyChanged( string propertyName )
		{
			if ( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
	}
}
