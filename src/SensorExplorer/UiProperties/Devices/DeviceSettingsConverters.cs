/*
 * The grid converters of the device settings objects that have no converter beside them (each
 * shows its object as one expandable row, see PartsConverter), and the editor that resets a
 * VN-100's synchronization counters.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    /// <summary>
    /// Each converter here only fixes PartsConverter's type argument; a value of any other type
    /// falls back to ExpandableObjectConverter's text. Supporting another settings type takes one
    /// more empty subclass like these.
    /// </summary>
    class Vn100SyncStatusConverter : PartsConverter<Vn100SyncStatus>
    {
    }

    class VnMagnetometerCalibrationControlConverter : PartsConverter<VnMagnetometerCalibrationControl>
    {
    }

    class Vn100BinaryOutputControlConverter : PartsConverter<Vn100BinaryOutputControl>
    {
    }

    class Vn200BinaryOutputControlConverter : PartsConverter<Vn200BinaryOutputControl>
    {
    }

    class Vn200GpsConfigurationConverter : PartsConverter<Vn200GpsConfiguration>
    {
    }

    class Vn300GpsCompassBaselineConfigurationConverter : PartsConverter<Vn300GpsCompassBaselineConfiguration>
    {
    }

    class Vn300InsBasicConfigurationConverter : PartsConverter<Vn300InsBasicConfiguration>
    {
    }

    /// <summary>
    /// The type argument is VnAccelerationCompensation, so only values of that type get the joined
    /// " | " text.
    /// </summary>
    class VnAccelerometerCompensationConverter : PartsConverter<VnAccelerationCompensation>
    {
    }

    class VnDeltaThetaAndDeltaVelocityConfigurationConverter : PartsConverter<VnDeltaThetaAndDeltaVelocityConfiguration>
    {
    }

    class VnFilterActiveTuningParametersConverter : PartsConverter<VnFilterActiveTuningParameters>
    {
    }

    class VnFilterMeasurementsVarianceParametersConverter : PartsConverter<VnFilterMeasurementsVarianceParameters>
    {
    }

    class VnGyroCompensationConverter : PartsConverter<VnGyroCompensation>
    {
    }

    class VnImuRateConfigurationControlConverter : PartsConverter<VnImuRateConfigurationControl>
    {
    }

    class VnInsBasicConfigurationConverter : PartsConverter<VnInsBasicConfiguration>
    {
    }

    /// <summary>
    /// Handles VnMagnetometerCompensation values, whatever the class is called.
    /// </summary>
    class VnMagHsiCompensationParametersConverter : PartsConverter<VnMagnetometerCompensation>
    {
    }

    class VnMagneticAndGravityReferenceVectorsConverter : PartsConverter<VnMagneticAndGravityReferenceVectors>
    {
    }

    class VnReferenceVectorConfigurationConverter : PartsConverter<VnReferenceVectorConfiguration>
    {
    }

    class VnStartupFilterBiasEstimateConverter : PartsConverter<VnStartupFilterBiasEstimate>
    {
    }

    class VnVelocityCompensationControlConverter : PartsConverter<VnVelocityCompensationControl>
    {
    }

    class VnVpeAdvancedTuningConverter : PartsConverter<VnVpeAdvancedTuning>
    {
    }

    class VnVpeBasicControlConverter : PartsConverter<VnVpeBasicControl>
    {
    }

    class VnVpeBasicTuningConverter : PartsConverter<VnVpeBasicTuning>
    {
    }

    class VnVpeGyroscopeBasicTuningConverter : PartsConverter<VnVpeGyroscopeBasicTuning>
    {
    }

    /// <summary>
    /// Offers to reset the sensor's synchronization counters (its synchronization status register).
    /// </summary>
    class SynchronizationStatusEditor : UITypeEditor
    {
        /// <summary>
        /// Modal makes the grid show a button on the row, and clicking it calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // context.Instance is the object whose property is being edited. Unless it is a
            // Vn100SyncStatus, the value comes back unchanged and nothing is written.
            var status = context == null ? null : context.Instance as Vn100SyncStatus;
            if (status == null)
            {
                return value;
            }

            // Asks first because the reset changes the sensor's counters; any answer other than
            // Yes keeps the current value.
            var answer = MessageBox.Show("Reset the sensor's synchronization counters to zero?", "Synchronization Status",
                                         MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer != DialogResult.Yes)
            {
                return value;
            }

            // Passes zero for each of the register's three arguments.
            status.SetSyncStatusRegister(0, 0, 0);
            // The grid stores this return value in the edited property, so the row shows zero at
            // once; that property must accept a uint.
            return 0u;
        }
    }
}
