/*
 * Keeps a cache of a sensor device's configuration registers, shows them in a property grid, and
 * writes the user's edits back to the device. SyncAll reads each register the device supports into
 * an InSync field, and any read error is stored as null. PopulatePropertyGrid then builds
 * categories and properties from those fields and records each property's numeric ID. The change
 * handler uses those IDs to send an edit to the matching AttemptUpdating method. That method
 * writes to the device, updates the cache and pushes the value back to the grid, or restores the
 * cached value on a timeout. IsRevertingPropertyValue is raised around every programmatic grid
 * write so the change handler ignores those echoes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteDex.Devices;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Graphics;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;
using DefaultValueAttribute = System.ComponentModel.DefaultValueAttribute;
using EditorAttribute = System.ComponentModel.EditorAttribute;
using Matrix3x3 = TorteDex.SensorExplorer.UiProperties.Maths.Matrix3x3;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
using ReadOnlyAttribute = System.ComponentModel.ReadOnlyAttribute;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	/// <summary>
	/// Serves one VnDevice through the IUiProperties contract in property-grid mode. The InSync
	/// fields are the single source the grid is built from and reverted to, so they must be kept in
	/// step with the device after every successful write. Model-specific behaviour is chosen at run
	/// time from the device's IsVn100, IsVn200, IsVn300 and Supports flags rather than by
	/// subclassing. Subclasses can extend the grid through the virtual hooks for extra syncing,
	/// unmatched property changes and extra list choices.
	/// </summary>
	class VnDeviceCachedSensorProperties : IUiProperties
	{
        #region UiProperties Compliance
        /// <summary>
        /// No custom control is supplied, so CustomView returns null to match the PropertyGrid mode
        /// reported here.
        /// </summary>
        public UiPropertyMode Mode => UiPropertyMode.PropertyGrid;
        public Control CustomView { get { return null; } }
        /// <summary>
        /// Builds the grid from the cached InSync fields, so SyncAll (directly or through
        /// ResyncProperties) should have run first; otherwise every property starts from null or a
        /// default. IDs come from one counter that is incremented once per appended property. Each
        /// feature's ID field is set to the counter just before its property is appended, so the
        /// field keeps -1 when the feature is skipped.
        /// </summary>
        public void PopulatePropertyGrid(PropertyGrid propertyGrid)
        {
            // Note: all properties added to the PropertyGrid must have a unique ID.
            _propertyGrid = propertyGrid;
            // List choices for baudrate, async output, express card location and several nested
            // fields are supplied later by this handler, which matches them against the IDs
            // recorded below.
            _propertyGrid.DisplayedValuesNeeded += PropertyGridDisplayedValuesNeeded;

            // Property IDs run upward from 0 in append order. Example: on a device with a user
            // tag, Model Number gets 0, Firmware Version 1, Hardware Revision 2, Serial Number 3,
            // User Tag 4, COM Port 5 and COM Baudrate 6. Without a user tag, every later ID is one
            // lower.
            int categoryId = 0;
            int propertyId = 0;

            PropertyEnumerator systemModuleCategory = _propertyGrid.AppendRootCategory(categoryId++, "System Module");
            // The identity rows are read-only, and each one's default attribute is given the same
            // cached value it displays. A failed read therefore shows null both as the value and
            // as the default.
            _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Model Number", typeof(string), InSyncModelNumber, "The device's model number.", new ReadOnlyAttribute(true), new DefaultValueAttribute(InSyncModelNumber));
            _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Firmware Version", typeof(Version), InSyncFirmwareVersion, "The device's firmware version.", new ReadOnlyAttribute(true), new DefaultValueAttribute(InSyncFirmwareVersion));
            _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Hardware Revision", typeof(int?), InSyncHardwareRevision, "The devices's hardware revision level.", new ReadOnlyAttribute(true), new DefaultValueAttribute(InSyncHardwareRevision));
            _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Serial Number", typeof(string), InSyncSerialNumber, "The device's serial number.", new ReadOnlyAttribute(true), new DefaultValueAttribute(InSyncSerialNumber));
            // The user tag row is editable, and its default is an empty string. Its edits are
            // handled directly inside PropertyGridPropertyChanged rather than by a separate
            // AttemptUpdating method.
            if (VnCommonDevice.SupportsUserTag)
            {
                // The ID is captured before the post-increment inside the append call, so
                // _userTagPropId equals the ID this property receives. Every routed property below
                // uses the same capture pattern.
                _userTagPropId = propertyId;
                _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "User Tag", typeof(string), InSyncUserTag, "User assigned tag stored on-board the sensor.", new DefaultValueAttribute(""));
            }
            // The port name is read live from the device object, not from the cache, so it
            // reflects the port in use when the grid is built. It is read-only and is not routed
            // to any writer.
            _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "COM Port", typeof(string), VnCommonDevice.SerialPortName, "The COM port attached to the device.", new ReadOnlyAttribute(true), new DefaultValueAttribute(VnCommonDevice.SerialPortName));
            _comBaudratePropertyId = propertyId;
            // Unlike the identity rows, the default here is the factory baudrate rather than the
            // current one. The current port rate is the value the baudrate writer falls back to
            // when a change fails.
            Property comBaudratePropEnum = _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "COM Baudrate", typeof(int), VnCommonDevice.SerialPortBaudrate, "The baudrate the TorteDex device is configured to communicate at. Changing this will change the device's baudrate and also the baudrate of the computer's COM port.", new DefaultValueAttribute(VnCommonDevice.FactoryDefaultBaudrate)).Property;
            // The "list" feel makes the row pick from a set. For this ID,
            // PropertyGridDisplayedValuesNeeded supplies VnDevice.SupportedBaudrates as plain
            // values.
            comBaudratePropEnum.Feel = _propertyGrid.GetRegisteredFeel("list");
            _asyncOutputTypePropertyId = propertyId;
            // The enum cache is passed as int? because the choices supplied for this ID are
            // integer/label pairs. AttemptUpdatingAsyncOutputType casts the chosen integer back to
            // the enum.
            Property asyncOutputTypePropEnum = _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Async Data Output Type", typeof(int?), (int?)InSyncAsyncOutputType, "The type of asynchronous data the sensor should output.", new DefaultValueAttribute((int?)VnCommonDevice.FactoryDefaultAsyncOutputType)).Property;
            asyncOutputTypePropEnum.Feel = _propertyGrid.GetRegisteredFeel("list");
            _asyncOutputDataFrequencyPropertyId = propertyId;
            // Frequencies are plain integers in Hz. The choices come from
            // VnDevice.SupportedAsyncOutputDataFrequencies, and a failed read shows null.
            Property asyncOutputDataFreqPropEnum = _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Async Data Output Frequency", typeof(int?), InSyncAsyncOutputDataFreq, "The frequency of the sensor's asynchronous data output, in Hz.", new DefaultValueAttribute(VnCommonDevice.FactoryDefaultAsyncOutputDataFrequency)).Property;
            asyncOutputDataFreqPropEnum.Feel = _propertyGrid.GetRegisteredFeel("list");
            // The sync-control default is assembled field by field. The sync-in settings and
            // sync-out skip factor come from the common VnDevice factory values, and the sync-out
            // mode, polarity and pulse width come from the model's own class.
            if (VnCommonDevice.SupportsSynchronizationControl)
            {
                VnDeviceSyncControl syncControlCachedByUi = new VnDeviceSyncControl();
				syncControlCachedByUi.SyncInMode = (int)VnDevice.FactoryDefaultSyncInMode;
				syncControlCachedByUi.SyncInEdge = VnDevice.FactoryDefaultSyncInEdge;
				syncControlCachedByUi.SyncInSkipFactor = VnDevice.FactoryDefaultSyncInSkipFactor;
                syncControlCachedByUi.SyncOutSkipFactor = VnDevice.FactoryDefaultSyncOutSkipFactor;
                // Any model other than Vn100, Vn200 or Vn300 reaches the NotSupportedException
                // below, which aborts population after the rows already appended.
                if (VnCommonDevice.IsVn100)
                {
                    syncControlCachedByUi.SyncOutMode = (int)Vn100.FactoryDefaultSyncOutMode;
                    syncControlCachedByUi.SyncOutPolarity = Vn100.FactoryDefaultSyncOutPolarity;
                    syncControlCachedByUi.SyncOutPulseWidth = Vn100.FactoryDefaultSyncOutPulseWidth;
                }
                else if (VnCommonDevice.IsVn200)
                {
                    syncControlCachedByUi.SyncOutMode = (int)Vn200.FactoryDefaultSyncOutMode;
                    syncControlCachedByUi.SyncOutPolarity = Vn200.FactoryDefaultSyncOutPolarity;
                    syncControlCachedByUi.SyncOutPulseWidth = Vn200.FactoryDefaultSyncOutPulseWidth;
                }
                else if (VnCommonDevice.IsVn300)
                {
                    syncControlCachedByUi.SyncOutMode = (int)Vn300.FactoryDefaultSyncOutMode;
                    syncControlCachedByUi.SyncOutPolarity = Vn300.FactoryDefaultSyncOutPolarity;
                    syncControlCachedByUi.SyncOutPulseWidth = Vn300.FactoryDefaultSyncOutPulseWidth;
                }
                else
                    throw new NotSupportedException();

                // Nested fields of this row are also routed by parent ID, and the SyncInMode and
                // SyncOutMode choices are looked up by parent ID plus field name.
                _syncControlPropertyId = propertyId;
                _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Synchronization Control", typeof(VnDeviceSyncControl), InSyncSyncControl, "Parameters which allow the timing of the TorteDex device to be synchronized with external devices.", new DefaultValueAttribute(syncControlCachedByUi));
            }
            if (VnCommonDevice.SupportsCommunicationProtocolControl)
            {
                _commProtocolControlPropertyId = propertyId;
                // The factory count and status modes are cast to int because
                // VnDeviceCommProtocolControl stores them as integers, the same way
                // SyncCommunicationProtocolControl builds the cached value.
                _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Communication Protocol Control", typeof(VnDeviceCommProtocolControl), InSyncCommProtocolControl, "Contains parameters that control settings relating to the communication protocol used to communicate with the device.", new DefaultValueAttribute(new VnDeviceCommProtocolControl((int)VnDevice.FactoryDefaultSerialCount, (int)VnDevice.FactoryDefaultSerialStatus, (int)VnDevice.FactoryDefaultSpiCount, (int)VnDevice.FactoryDefaultSpiStatus, VnDevice.FactoryDefaultSerialChecksum, VnDevice.FactoryDefaultSpiChecksum, VnDevice.FactoryDefaultErrorMode)));
            }

            // Binary output rows get no ID field. The change handler recognises them by the type
            // of their value, and the slot index travels in Property.Tag.
            if (VnCommonDevice.SupportsBinaryConfiguration)
            {
                // One row is added per slot of InSyncBinaryOutputConfig (three, as initialised).
                // Example: slot 0 is labelled "Binary Output 1" and is written to register 1. A
                // slot whose read failed is null and is shown empty.
                for (int id = 0; id < InSyncBinaryOutputConfig.Length; id++)
                {
                    if (VnCommonDevice.IsVn100)
                    {
                        // The Vn100 control type is built from the cached config only when the
                        // slot was read. Null is passed through so the row stays empty instead of
                        // inventing a configuration.
                        var binOutControl = InSyncBinaryOutputConfig[id] == null ? null : new Vn100BinaryOutputControl(InSyncBinaryOutputConfig[id]);
                        var binOutProp = _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, string.Format("Binary Output {0}", id + 1), typeof(Vn100BinaryOutputControl), binOutControl, "Allows definition of custom binary output messages.", new DefaultValueAttribute(new Vn100BinaryOutputControl(TorteDex.Devices.VnDevice.FactoryDefaultBinaryOutputConfig)));
                        // Tag carries the zero-based slot so AttemptUpdatingBinaryOutputControl
                        // knows which cache entry and register (slot + 1) to use.
                        binOutProp.Property.Tag = id;
                    }
                    else if (VnCommonDevice.IsVn200 || VnCommonDevice.IsVn300)
                    {
                        // Vn300 shares the Vn200 control type, which carries the extra time, GPS
                        // and INS groups that the Vn100 type lacks.
                        var binOutControl = InSyncBinaryOutputConfig[id] == null ? null : new Vn200BinaryOutputControl(InSyncBinaryOutputConfig[id]);
                        var binOutProp = _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, string.Format("Binary Output {0}", id + 1), typeof(Vn200BinaryOutputControl), binOutControl, "Allows definition of custom binary output messages.", new DefaultValueAttribute(new Vn200BinaryOutputControl(TorteDex.Devices.VnDevice.FactoryDefaultBinaryOutputConfig)));
                        binOutProp.Property.Tag = id;
                    }
                    else {
                        // An unrecognised model aborts population, leaving the grid with only the
                        // rows appended so far.
                        throw new NotSupportedException("Unknown device type.");
                    }
                }
            }

            // The express card rows exist only for that hardware form. Their edits change graphics
            // views and, for the location, the device's reference frame and magnetic mode.
            if (VnCommonDevice.IsExpressCard)
            {
                _invertOrientationPropertyId = propertyId;
                // The default is false, matching the initial InSyncInverse3dView. The value comes
                // from the first graphics view found by SyncInverse3dView.
                _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "Invert 3D View", typeof(bool), InSyncInverse3dView, "Configures whether the 3D view displays the object itself rotation (normal mode) or whether the view should be inverted to rotate the camera around the 3D object.", new DefaultValueAttribute(false));
                _expressCardLocationPropertyId = propertyId;
                // The default -1 is the "Not Configured" entry in the list supplied for this ID.
                // The other entries are the ExpressCardLocation values Left and Right.
                Property expressCardLocationPropEnum = _propertyGrid.AppendManagedProperty(systemModuleCategory, propertyId++, "ExpressCard34 Position", typeof(int), InSyncExpressCard34Location, "The location on the laptop where the express card is located.", new DefaultValueAttribute(-1)).Property;
                expressCardLocationPropEnum.Feel = _propertyGrid.GetRegisteredFeel("list");
            }

            var imuCategory = _propertyGrid.AppendRootCategory(categoryId++, "IMU Subsystem");
            // All IMU compensation and filtering rows go into the IMU Subsystem category, which is
            // always created even if none of its features are supported.
            if (VnCommonDevice.SupportsMagnetometerCompensation)
            {
                _magnetometerCompensationPropertyId = propertyId;
                // The row object is kept in _magnetometerCompensationProperty so
                // VnSensorMagnetometerCompensationSet can refresh it when the device reports a new
                // value. Its default is an identity C matrix and a zero B vector.
                _magnetometerCompensationProperty = propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "Magnetometer Compensation", typeof(VnMagnetometerCompensation), InSyncMagnetometerCompensation, "Allows the magnetometer to be compensated for hard/soft iron effects.", new DefaultValueAttribute(new VnMagnetometerCompensation(new Matrix3x3(new Matrix(new TorteDex.Maths.LinearAlgebra.Matrix3x3(1.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 1.0)), new Matrix(new TorteDex.Maths.LinearAlgebra.Matrix3x3(1.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 1.0))), new VectorXyz(0.0, 0.0, 0.0)))).Property;
            }
            if (VnCommonDevice.SupportsAccelerationCompensation)
            {
                _accelerationCompensationPropertyId = propertyId;
                // The default compensation matrix and vector are the device's factory values,
                // wrapped in the grid-side Matrix3x3 and VectorXyz types.
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "Acceleration Compensation", typeof(VnAccelerationCompensation), InSyncAccelerationCompensation, "Allows the accelerometer to be further compensated for scale factor, misalignment, and bias errors.", new DefaultValueAttribute(new VnAccelerationCompensation(new Matrix3x3(VnDevice.FactoryDefaultAccelerometerCompensationMatrix), new VectorXyz(VnDevice.FactoryDefaultAccelerometerCompensationVector))));
            }
            if (VnCommonDevice.SupportsGyroCompensation)
            {
                _gyroCompensationPropertyId = propertyId;
                // Built the same way as the acceleration row but from the gyro factory matrix and
                // vector. Nested matrix or vector edits reach it through the parent and
                // grandparent checks in the change handler.
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "Gyro Compensation", typeof(VnGyroCompensation), InSyncGyroCompensation, "Allows the gyro to be further compensated for scale factor, misalignment, and bias errors.", new DefaultValueAttribute(new VnGyroCompensation(new Matrix3x3(VnDevice.FactoryDefaultGyroCompensationMatrix), new VectorXyz(VnDevice.FactoryDefaultGyroCompensationVector))));
            }
            if (VnCommonDevice.SupportsReferenceFrameRotation)
            {
                _referenceFrameRotationPropertyId = propertyId;
                // The EditorAttribute attaches Matrix3x3Editor as this row's UITypeEditor. The
                // default is built from the factory reference-frame rotation converted to a 3x3
                // matrix.
                _propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "Reference Frame Rotation", typeof(Matrix3x3), InSyncReferenceFrameRotation, "Allows the measurements of the sensor to be reported in a different reference frame.", new DefaultValueAttribute(new Matrix3x3(VnDevice.FactoryDefaultReferenceFrameRotation.ToMatrix3x3(), VnDevice.FactoryDefaultReferenceFrameRotation.ToMatrix3x3())), new EditorAttribute(typeof(Matrix3x3Editor), typeof(global::System.Drawing.Design.UITypeEditor)));
            }
            // The default carries the factory window sizes and filter modes for the magnetometer,
            // accelerometer, gyro, temperature and pressure channels, in that order.
            if (VnCommonDevice.SupportsImuFilteringConfiguration)
            {
                _imuFilteringConfigurationPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "IMU Filtering Configuration", typeof(VnImuFilteringConfiguration), InSyncImuFilteringConfiguration, "Controls the level of filtering performed on the raw IMU measurements.", new DefaultValueAttribute(new VnImuFilteringConfiguration(VnDevice.FactoryDefaultMagWindowSize, VnDevice.FactoryDefaultAccelWindowSize, VnDevice.FactoryDefaultGyroWindowSize, VnDevice.FactoryDefaultTempWindowSize, VnDevice.FactoryDefaultPresWindowSize, VnDevice.FactoryDefaultMagFilterMode, VnDevice.FactoryDefaultAccelFilterMode, VnDevice.FactoryDefaultGyroFilterMode, VnDevice.FactoryDefaultTempFilterMode, VnDevice.FactoryDefaultPresFilterMode)));
            }
            // Shown only when the device supports it and extra features are enabled. SyncAll reads
            // it whenever the device supports it, so the cache is filled even while the row is
            // hidden.
            if (VnCommonDevice.SupportsImuRateConfiguration && Program.IsExtraFeaturesEnabled)
            {
                _imuRateConfigurationPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "IMU Rate Configuration", typeof(VnImuRateConfigurationControl), InSyncImuRateConfiguration, "Controls the update rate for the IMU subsystem, the NavState subsystem, and the AHRS & INS Kalman filters.", new DefaultValueAttribute(new VnImuRateConfigurationControl(VnDevice.FactoryDefaultImuRate, VnDevice.FactoryDefaultNavDivisor, VnDevice.FactoryDefaultFilterTargetRate, VnDevice.FactoryDefaultFilterMinRate)));
            }
            // The default bundles the factory integration frame and the gyro and accelerometer
            // compensation settings for the delta calculations.
            if (VnCommonDevice.SupportsDeltaThetaAndDeltaVelocityConfiguration)
            {
                _deltaThetaAndDeltaVelocityConfigurationPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "Delta Theta and Delta Velocity Configuration", typeof(VnDeltaThetaAndDeltaVelocityConfiguration), InSyncDeltaThetaAndDeltaVelocityConfiguration, "Configuration options for the onboard coning/sculling calculations.", new DefaultValueAttribute(new VnDeltaThetaAndDeltaVelocityConfiguration(VnDevice.FactoryDefaultIntegrationFrame, VnDevice.FactoryDefaultGyroCompensation, VnDevice.FactoryDefaultAccelCompensation)));
            }

            // GPS Settings
            if (VnCommonDevice.IsVn200 || VnCommonDevice.IsVn300)
                imuCategory = _propertyGrid.AppendRootCategory(categoryId++, "GPS Subsystem");
            // On Vn200 and Vn300, imuCategory now refers to the GPS category, so the GPS rows
            // below land there. On other models they fall into the IMU category.
            if (VnCommonDevice.SupportsOldStyleGpsConfiguration)
            {
                _oldStyleGpsConfigurationPropertyId = propertyId;
                // The old-style default pairs GpsMode_PreFirmware1_0.Enabled with the factory NMEA
                // serial and rate settings. A device can carry this row, the newer one below, or
                // both, and each has its own ID.
                var preFirmware10Config = new Vn200GpsConfigurationPreFirmware1_0(Vn200.GpsMode_PreFirmware1_0.Enabled, Vn200.FactoryDefaultNmeaSerial1, Vn200.FactoryDefaultNmeaSerial2, Vn200.FactoryDefaultNmeaRate);
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "GPS Configuration", typeof(Vn200GpsConfigurationPreFirmware1_0), InSyncGpsConfigurationPreFirmware10, "GPS configuration settings.", new DefaultValueAttribute(preFirmware10Config));
            }
            if (VnCommonDevice.SupportsGpsConfiguration)
            {
                _gpsConfigurationPropertyId = propertyId;
                // The newer GPS configuration default is Enabled mode with UartPpsTimeSync as the
                // PPS source.
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "GPS Configuration", typeof(Vn200GpsConfiguration), InSyncGpsConfiguration, "GPS configuration settings.", new DefaultValueAttribute(new Vn200GpsConfiguration(Vn200.GpsMode.Enabled, Vn200.GpsPpsSource.UartPpsTimeSync)));
            }
            if (VnCommonDevice.SupportsGpsAntennaOffset)
            {
                // The label is "GPS Antenna Offset" on a Vn200 and "GPS Antenna A Offset" on any
                // other model that supports the offset.
                string uiName = VnCommonDevice.IsVn200 ? "GPS Antenna Offset" : "GPS Antenna A Offset";
                _gpsAntennaOffsetPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, uiName, typeof(VectorXyz), InSyncGpsAntennaOffset, "Configures the position offset of the GPS antenna from the TorteDex device in the vehicle reference frame.", new DefaultValueAttribute(new VectorXyz(Vn200.FactoryDefaultGpsAntennaOffset)));
            }
            if (VnCommonDevice.SupportsGpsCompassBaselineConfiguration)
            {
                _gpsCompassBaselineConfigurationPropertyId = propertyId;
                // The baseline default passes the device itself, as the synced and edited values
                // do, alongside factory position and uncertainty vectors.
                propertyGrid.AppendManagedProperty(imuCategory, propertyId++, "GPS Compass Baseline", typeof(Vn300GpsCompassBaselineConfiguration), InSyncGpsCompassBaselineConfiguration, "Configures the position offset and measurement uncertainty of the second GPS antenna relative to the first GPS antenna in the vehicle reference frame.", new DefaultValueAttribute(new Vn300GpsCompassBaselineConfiguration(new VectorXyz(TorteDex.Devices.Vn300.FactoryDefaultGpsCompassBaselineConfigurationPosition), new VectorXyz(TorteDex.Devices.Vn300.FactoryDefaultGpsCompassBaselineConfigurationUncertainty), VnCommonDevice)));
            }

            // attitudeCategory starts as whatever imuCategory holds. On Vn300 no Attitude
            // Subsystem category is added, so the VPE and filter rows join the GPS category; every
            // other model gets its own Attitude Subsystem category.
            var attitudeCategory = imuCategory;
            if (!VnCommonDevice.IsVn300)
                attitudeCategory = _propertyGrid.AppendRootCategory(categoryId++, "Attitude Subsystem");
            if (VnCommonDevice.SupportsVpeBasicControl)
            {
                _vpeBasicControlPropertyId = propertyId;
                // The heading-mode default is read from the device instance rather than a VnDevice
                // static, so it can differ per model, while the enable, filtering and tuning
                // defaults are common.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "VPE Basic Control", typeof(VnVpeBasicControl), InSyncVpeBasicControl, "Register providing control over various features relating to the onboard attitude filtering algorithm.", new DefaultValueAttribute(new VnVpeBasicControl(VnDevice.FactoryDefaultVpeEnabled, VnCommonDevice.FactoryDefaultVpeHeadingMode, VnDevice.FactoryDefaultVpeFilteringMode, VnDevice.FactoryDefaultVpeTuningMode, VnCommonDevice)));
            }

            if (VnCommonDevice.SupportsVpeMagnetometerBasicTuning)
            {
                _vpeMagBasicTuningPropertyId = propertyId;
                // The row object is kept in _vpeMagnetometerBasicTuningProperty so
                // ResyncVpeMagnetometerTuning can push fresh values into it without looking it up
                // by ID.
                _vpeMagnetometerBasicTuningProperty = propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "VPE Magnetometer Basic Tuning", typeof(VnVpeBasicTuning), InSyncVpeMagBasicTuning, "Basic control of the adaptive filtering and tuning for the magnetometer.", new DefaultValueAttribute(new VnVpeBasicTuning(new VectorXyz(VnCommonDevice.FactoryDefaultVpeMagnetometerBaseTuning), new VectorXyz(VnDevice.FactoryDefaultMagnetometerAdaptiveTuning), new VectorXyz(VnDevice.FactoryDefaultMagnetometerAdaptiveFiltering)))).Property;
            }
            // Advanced magnetometer tuning is gated on extra features in the grid only. SyncAll
            // still reads it whenever the device supports it.
            if (VnCommonDevice.SupportsVpeMagnetometerAdvancedTuning && Program.IsExtraFeaturesEnabled)
            {
                _vpeMagnetometerAdvancedTuningPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "VPE Magnetometer Advanced Tuning", typeof(VnVpeAdvancedTuning), InSyncVpeMagnetometerAdvancedTuning, "Advanced control of the adaptive filtering and tuning for the magnetometer.", new DefaultValueAttribute(new VnVpeAdvancedTuning(new VectorXyz(VnCommonDevice.FactoryDefaultMagnetometerMinFiltering), new VectorXyz(VnCommonDevice.FactoryDefaultMagnetometerMaxFiltering), VnCommonDevice.FactoryDefaultMagnetometerMaxAdaptRate, VnCommonDevice.FactoryDefaultMagnetometerDisturbanceWindow, VnCommonDevice.FactoryDefaultMagnetometerMaxTuning)));
            }
            if (VnCommonDevice.SupportsVpeAccelerometerBasicTuning)
            {
                _vpeAccelBasicTuningPropertyId = propertyId;
                // Unlike the gyro and advanced tuning rows, accelerometer basic tuning is shown
                // whenever supported, without the extra-features gate.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "VPE Accelerometer Basic Tuning", typeof(VnVpeBasicTuning), InSyncVpeAccelBasicTuning, "Basic control of the adaptive filtering and tuning for the accelerometers.", new DefaultValueAttribute(new VnVpeBasicTuning(new VectorXyz(VnDevice.FactoryDefaultAccelerometerBaseTuning), new VectorXyz(VnDevice.FactoryDefaultAccelerometerAdaptiveTuning), new VectorXyz(VnDevice.FactoryDefaultAccelerometerAdaptiveFiltering))));
            }
            if (VnCommonDevice.SupportsVpeAccelerometerAdvancedTuning && Program.IsExtraFeaturesEnabled)
            {
                _vpeAccelerometerAdvancedTuningPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "VPE Accelerometer Advanced Tuning", typeof(VnVpeAdvancedTuning), InSyncVpeAccelAdvancedTuning, "Advanced control of the adaptive filtering and tuning for the accelerometer.", new DefaultValueAttribute(new VnVpeAdvancedTuning(new VectorXyz(VnCommonDevice.FactoryDefaultAccelerometerMinFiltering), new VectorXyz(VnCommonDevice.FactoryDefaultAccelerometerMaxFiltering), VnCommonDevice.FactoryDefaultAccelerometerMaxAdaptRate, VnCommonDevice.FactoryDefaultAccelerometerDisturbanceWindow, VnCommonDevice.FactoryDefaultAccelerometerMaxTuning)));
            }
            // The gyro basic tuning default takes the angular walk, base tuning and adaptive
            // tuning factory vectors in that order.
            if (VnCommonDevice.SupportsVpeGyroBasicTuning && Program.IsExtraFeaturesEnabled)
            {
                _vpeGyroBasicTuningPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "VPE Gyro Basic Tuning", typeof(VnVpeGyroscopeBasicTuning), InSyncVpeGyroBasicTuning, "Basic control of the adaptive filtering and tuning for the gyro.", new DefaultValueAttribute(new VnVpeGyroscopeBasicTuning(new VectorXyz(VnCommonDevice.FactoryDefaultGyroAngularWalk), new VectorXyz(VnCommonDevice.FactoryDefaultGyroBaseTuning), new VectorXyz(VnCommonDevice.FactoryDefaultGyroAdaptiveTuning))));
            }

            // The variance and active tuning rows have a second gate inside the Supports check, so
            // on some devices they stay hidden even when supported.
            if (VnCommonDevice.SupportsFilterMeasurementsVarianceParameters)
            {
                if (Program.IsExtraFeaturesEnabled || (VnCommonDevice.IsVn100 && InSyncFirmwareVersion != null && InSyncFirmwareVersion <= new Version("1.0.0.1")))
                {
                    _filterMeasVarParamsPropertyId = propertyId;
                    propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Filter Measurements Variance Parameters", typeof(VnFilterMeasurementsVarianceParameters), InSyncFilterMeasVarParams, "Register values for the attitude Kalman filter measurement uncertainty variances.", new DefaultValueAttribute(new VnFilterMeasurementsVarianceParameters(VnCommonDevice.FactoryDefaultVarianceAngularWalk, new VectorXyz(VnCommonDevice.FactoryDefaultAngularRateVariance), new VectorXyz(VnCommonDevice.FactoryDefaultMagneticVariance), new VectorXyz(VnCommonDevice.FactoryDefaultAccelerationVariance), VnCommonDevice)));
                }
            }
            if (VnCommonDevice.SupportsFilterActiveTuningParameters)
            {
                // Same firmware gate as the variance parameters, compared with Version's <=
                // operator, which orders by major, minor, build and revision.
                if (Program.IsExtraFeaturesEnabled || (VnCommonDevice.IsVn100 && InSyncFirmwareVersion != null && InSyncFirmwareVersion <= new Version("1.0.0.1")))
                {
                    _filterActiveTuningParamsPropertyId = propertyId;
                    propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Filter Active Tuning Parameters", typeof(VnFilterActiveTuningParameters), InSyncFilterActiveTuningParams, "Legacy active tuning parameters. Supported for reverse compatibility. For new designs it is recommended to use the adaptive tuning feature in VPE Magnetometer Basic Tuning Register and the VPE Accelerometer Basic Tuning Register.", new DefaultValueAttribute(new VnFilterActiveTuningParameters(VnCommonDevice.FactoryDefaultMagGain, VnCommonDevice.FactoryDefaultAccGain, VnCommonDevice.FactoryDefaultMagMemory, VnCommonDevice.FactoryDefaultAccMemory, VnCommonDevice)));
                }
            }
            // The accelerometer gain row exists only with extra features, and its value is the
            // Vn100 gain enum.
            if (VnCommonDevice.SupportsAccelerationGain && Program.IsExtraFeaturesEnabled)
            {
                _accelerometerGainPropertyId = propertyId;
                // The row type is the nullable gain enum, and the list choices supplied for this
                // ID are enum/label pairs rather than integers.
                Property accelerometerGainPropEnum = propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Accelerometer Gain", typeof(Vn100.AccelGain?), InSyncAccelerometerGain, "Controls the accelerometer gain.", new DefaultValueAttribute(Vn100.FactoryDefaultAccelerometerGain)).Property;
                accelerometerGainPropEnum.Feel = propertyGrid.GetRegisteredFeel("list");
            }
            if (VnCommonDevice.SupportsIndoorHeadingModeControl && Program.IsExtraFeaturesEnabled)
            {
                _indoorHeadingModeControlPropertyId = propertyId;
                // The indoor heading row is a single nullable float. A failed read shows null, and
                // AttemptUpdatingIndoorHeadingModeControl writes it back as a plain float.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Indoor Heading Mode Max Rate Error", typeof(float?), InSyncIndoorHeadingModeControlMaxRateError, "The maximum allowable error in the estimated heading rate.", new DefaultValueAttribute(VnCommonDevice.FactoryDefaultMaxRateError));
            }
            if (VnCommonDevice.SupportsFilterBasicControl && Program.IsExtraFeaturesEnabled)
            {
                _filterBasicControlPropertyId = propertyId;
                // The gyro limit default is a VectorXyz built from the factory limit with
                // MaxDifferenceForGyroLimits as its comparison tolerance, matching
                // SyncFilterBasicControl.
                VnFilterBasicControl defaults = new VnFilterBasicControl(VnCommonDevice.FactoryDefaultMagMode, VnCommonDevice.FactoryDefaultExtMagMode, VnCommonDevice.FactoryDefaultExtAccMode, VnCommonDevice.FactoryDefaultExtGyroMode, new VectorXyz(VnCommonDevice.FactoryDefaultGyroLimit, VnCommonDevice.FactoryDefaultGyroLimit, VnFilterBasicControl.MaxDifferenceForGyroLimits), VnCommonDevice);
                // FactoryDefaultGyroscopeLimit is set after construction on the default object
                // too, so the default and synced objects carry the same extra field.
                defaults.FactoryDefaultGyroscopeLimit = VnCommonDevice.FactoryDefaultGyroLimit;
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Filter Basic Control", typeof(VnFilterBasicControl), InSyncFilterBasicControl, "Register values providing control over various features relating to the onboard attitude filtering algorithm.", new DefaultValueAttribute(defaults));
            }
            if (VnCommonDevice.SupportsFilterStartupGyroBias && Program.IsExtraFeaturesEnabled)
            {
                _filterStartupGyroBiasPropertyId = propertyId;
                // The same factory bias vector is passed both as the value and as the default.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Filter Startup Gyro Bias", typeof(VectorXyz), InSyncFilterGyroStartupBias, "The filter gyro bias estimate used at startup.", new DefaultValueAttribute(new VectorXyz(VnCommonDevice.FactoryDefaultGyroBiasEstimate, VnCommonDevice.FactoryDefaultGyroBiasEstimate)));
            }

            if (VnCommonDevice.IsVn200 || VnCommonDevice.IsVn300)
                attitudeCategory = _propertyGrid.AppendRootCategory(categoryId++, "INS Subsystem");
            // The INS rows use the INS Subsystem category on Vn200 and Vn300. On other models,
            // attitudeCategory still holds the category used by the attitude rows.
            if (VnCommonDevice.SupportsInsBasicConfiguration)
            {
                _insBasicConfigurationPropertyId = propertyId;
                // Both branches record the same ID field. On a Vn200 the row holds a
                // VnInsBasicConfiguration with an AHRS aiding flag; otherwise it holds a
                // Vn300InsBasicConfiguration with a baseline estimation flag.
                if (VnCommonDevice.IsVn200)
                {
                    propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "INS Basic Configuration", typeof(VnInsBasicConfiguration), InSyncInsBasicConfiguration, "Basic control of the onboard INS filter.", new DefaultValueAttribute(new VnInsBasicConfiguration((VnInsBasicConfiguration.ScenarioModes)Vn200.FactoryDefaultScenario, Vn200.FactoryDefaultAhrsAiding == 1)));
                }
                else
                {
                    // The factory byte is turned into a flag by comparing with 1, so only the
                    // value 1 means enabled.
                    propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "INS Basic Configuration", typeof(Vn300InsBasicConfiguration), InSync300InsBasicConfiguration, "Basic control of the onboard INS filter.", new DefaultValueAttribute(new Vn300InsBasicConfiguration((Vn300InsBasicConfiguration.ScenarioModes)Vn300.FactoryDefaultScenario, Vn300.FactoryDefaultEstBaseline == 1)));
                }
            }
            if (VnCommonDevice.SupportsStartupFilterBiasEstimate)
            {
                _startupFilterBiasEstimatePropertyId = propertyId;
                // The startup bias default takes its gyro and accelerometer vectors and pressure
                // value from the Vn200 factory values.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Startup Filter Bias Estimate", typeof(VnStartupFilterBiasEstimate), InSyncStartupFilterBiasEstimate, "Sets the initial estimate of the filter bias states.", new DefaultValueAttribute(new VnStartupFilterBiasEstimate(new VectorXyz(Vn200.FactoryDefaultGyroBias), new VectorXyz(Vn200.FactoryDefaultAccelBias), Vn200.FactoryDefaultPressureBias)));
            }

            // The category and its row are guarded by the same flag, so the category is created
            // only when it will have content. Velocity aiding and the magnetic/gravity module
            // follow the same pairing.
            if (VnCommonDevice.SupportsMagnetometerCalibrationControl)
                attitudeCategory = _propertyGrid.AppendRootCategory(categoryId++, "Hard/Soft Iron Estimator Subsystem");
            if (VnCommonDevice.SupportsMagnetometerCalibrationControl)
            {
                _magnetometerCalibrationControlPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Magnetometer Calibration Control", typeof(VnMagnetometerCalibrationControl), InSyncMagnetometerCalibrationControl, "Controls the magnetometer real-time calibration algorithm.", new DefaultValueAttribute(new VnMagnetometerCalibrationControl(VnCommonDevice.FactoryDefaultHsiMode, (int)VnCommonDevice.FactoryDefaultHsiOutput, VnCommonDevice.FactoryDefaultHsiConvergeRate, VnCommonDevice)));
            }

            if (VnCommonDevice.SupportsVelocityCompensationControl)
                attitudeCategory = _propertyGrid.AppendRootCategory(categoryId++, "Velocity Aiding");
            if (VnCommonDevice.SupportsVelocityCompensationControl)
            {
                _velocityCompensationControlPropertyId = propertyId;
                // The velocity compensation defaults come from Vn100 factory values, and the
                // matching sync and write methods cast the device to Vn100.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Velocity Compensation Control", typeof(VnVelocityCompensationControl), InSyncVelocityCompensationControl, "Provides control over the velocity compensation feature for the attitude filter.", new DefaultValueAttribute(new VnVelocityCompensationControl(Vn100.FactoryDefaultVelocityCompensationControlMode, Vn100.FactoryDefaultVelocityTuning, Vn100.FactoryDefaultRateTuning)));
            }

            if (VnCommonDevice.SupportsMagneticAndGravityReferenceVectors)
                attitudeCategory = _propertyGrid.AppendRootCategory(categoryId++, "World Magnetic & Gravity Module");
            if (VnCommonDevice.SupportsMagneticAndGravityReferenceVectors)
            {
                _magneticAndGravityReferenceVectorsPropertyId = propertyId;
                // The magnetic reference default is read from the device instance, while the
                // gravity default is a VnDevice static.
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Magnetic and Gravity Reference Vectors", typeof(VnMagneticAndGravityReferenceVectors), InSyncMagneticAndGravityReferenceVectors, "Magnetic and gravity reference vectors.", new DefaultValueAttribute(new VnMagneticAndGravityReferenceVectors(new VectorXyz(VnCommonDevice.FactoryDefaultMagneticReferenceVector), new VectorXyz(VnDevice.FactoryDefaultGravityReferenceVector), VnCommonDevice)));
            }
            // If the device supports this but not the reference vectors, attitudeCategory still
            // points at the last category created above, so the row joins that category.
            if (VnCommonDevice.SupportsReferenceVectorConfiguration)
            {
                _referenceVectorConfigurationPropertyId = propertyId;
                propertyGrid.AppendManagedProperty(attitudeCategory, propertyId++, "Reference Vector Configuration", typeof(VnReferenceVectorConfiguration), InSyncReferenceVectorConfiguration, "Control for both of the onboard world magnetic and gravity model corrections.", new DefaultValueAttribute(new VnReferenceVectorConfiguration(VnCommonDevice.FactoryDefaultUseMagModel, VnCommonDevice.FactoryDefaultUseGravityModel, VnCommonDevice.FactoryDefaultRecalcThreshold, VnCommonDevice.FactoryDefaultYear, new VectorXyz(VnCommonDevice.FactoryDefaultLatitudeLongitudeAltitude), VnCommonDevice)));
            } 
            
            // Subscribed once every row is in place. UnloadPropertyGrid removes both of the
            // handlers added here.
            _propertyGrid.PropertyChanged += PropertyGridPropertyChanged;
        }
        /// <summary>
        /// Re-reads the magnetometer basic tuning from the device, refreshes its row in the grid
        /// and asks the host to repopulate. It relies on PopulatePropertyGrid having stored
        /// _vpeMagnetometerBasicTuningProperty.
        /// </summary>
        public void ResyncVpeMagnetometerTuning()
        {
            // The sync sets the cache to null on a read failure, and the null check below then
            // skips the default assignment.
            SyncVpeMagnetometerBasicTuning();
            if (InSyncVpeMagBasicTuning != null)
            {
                // The factory defaults are reassigned on the three vectors, the same way
                // AttemptUpdatingVpeMagnetometerBasicTuning finishes, so a resynced value and an
                // edited value look alike.
                InSyncVpeMagBasicTuning.BaseTuning.DefaultValues = VnCommonDevice.FactoryDefaultVpeMagnetometerBaseTuning;
                InSyncVpeMagBasicTuning.AdaptiveTuning.DefaultValues = VnDevice.FactoryDefaultMagnetometerAdaptiveTuning;
                InSyncVpeMagBasicTuning.AdaptiveFiltering.DefaultValues = VnDevice.FactoryDefaultMagnetometerAdaptiveFiltering;
            }
            // The guard keeps this programmatic SetValue from being treated as a user edit that
            // would be written back to the device.
            IsRevertingPropertyValue = true;
            _vpeMagnetometerBasicTuningProperty.Value.SetValue(InSyncVpeMagBasicTuning);
            IsRevertingPropertyValue = false;
            // Asks the host to rebuild the grid so the other rows pick up any change as well.
            OnRepopulatePropertyGridRequired();
        }
        protected virtual bool ShouldAddFilterCategory() { return false; }
        /// <summary>
        /// Removes the two grid handlers added by PopulatePropertyGrid. The subscriptions made in
        /// the constructor are not touched here.
        /// </summary>
        public void UnloadPropertyGrid(PropertyGrid propertyGrid)
        {
            // Crucial step: unhook, otherwise this UI element will cause a memory leak.
            propertyGrid.PropertyChanged -= PropertyGridPropertyChanged;
            propertyGrid.DisplayedValuesNeeded -= PropertyGridDisplayedValuesNeeded;
        }

        /// <summary>
        /// Refreshes the whole cache, then raises RepopulatePropertyGridRequired so the host can
        /// rebuild the grid from the new values.
        /// </summary>
        public void ResyncProperties()
        {
            SyncAll();
            OnRepopulatePropertyGridRequired();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Optional. ReportError and ReportUnableToCommunicateWithSensorError drop the message when
        /// it is unset.
        /// </summary>
        public ISimpleError SimpleErrorReporter { get; set; }
        #endregion

        #region Private Constants
        // Used for determining if the firmware supports L-BIT or not.
        private readonly Version CustomFirmwareVersionForLbit = new Version(0, 1, 8, 101);
        /// <summary>
        /// This tolerance is applied to both the magnetic and the gravity reference vectors, when
        /// syncing and after a write.
        /// </summary>
        private const double MaxDifferenceForEqualForGravityReferenceVector = 0.0001;
        #endregion

        #region Private Members
        /// <summary>
        /// Indexed by zero-based slot, so register n lives at index n - 1. An entry is null when
        /// its read failed.
        /// </summary>
        protected BinaryOutputConfig[] InSyncBinaryOutputConfig = new BinaryOutputConfig[3];
        /// <summary>
        /// The backing delegate for RepopulatePropertyGridRequired, changed only through the
        /// Interlocked loops in the event accessors.
        /// </summary>
        private EventHandler _repopulatePropertyGridRequired;
        /// <summary>
        /// The device every sync and write goes through. It is protected so subclasses can reach
        /// model-specific registers.
        /// </summary>
        protected VnDevice VnCommonDevice;
        // PropertyGrid IDs
        private int _comBaudratePropertyId = -1;
        private int _userTagPropId = -1;
        private int _asyncOutputTypePropertyId = -1;
        private int _asyncOutputDataFrequencyPropertyId = -1;
        private int _referenceFrameRotationPropertyId = -1;
        private int _imuRateConfigurationPropertyId = -1;
        private int _commProtocolControlPropertyId = -1;
        private int _syncControlPropertyId = -1;
        private int _invertOrientationPropertyId = -1;
        private int _expressCardLocationPropertyId = -1;
        private int _magnetometerCompensationPropertyId = -1;
        private int _accelerationCompensationPropertyId = -1;
        private int _gyroCompensationPropertyId = -1;
        private int _imuFilteringConfigurationPropertyId = -1;
        private int _deltaThetaAndDeltaVelocityConfigurationPropertyId = -1;
        private int _oldStyleGpsConfigurationPropertyId = -1;
        private int _gpsConfigurationPropertyId = -1;
        private int _gpsAntennaOffsetPropertyId = -1;
        private int _gpsCompassBaselineConfigurationPropertyId = -1;
        private int _vpeBasicControlPropertyId = -1;
        private int _vpeMagBasicTuningPropertyId = -1;
        private int _vpeAccelBasicTuningPropertyId = -1;
        private int _insBasicConfigurationPropertyId = -1;
        private int _startupFilterBiasEstimatePropertyId = -1;
        private int _magnetometerCalibrationControlPropertyId = -1;
        private int _velocityCompensationControlPropertyId = -1;
        private int _magneticAndGravityReferenceVectorsPropertyId = -1;
        private int _referenceVectorConfigurationPropertyId = -1;
        private int _vpeMagnetometerAdvancedTuningPropertyId = -1;
        private int _vpeAccelerometerAdvancedTuningPropertyId = -1;
        private int _vpeGyroBasicTuningPropertyId = -1;
        private int _filterMeasVarParamsPropertyId = -1;
        private int _filterActiveTuningParamsPropertyId = -1;
        private int _accelerometerGainPropertyId = -1;
        private int _indoorHeadingModeControlPropertyId = -1;
        private int _filterBasicControlPropertyId = -1;
        private int _filterStartupGyroBiasPropertyId = -1;

        /// <summary>
        /// Used only to find the graphics views tied to this device, for the 3D-inversion and
        /// express-card features.
        /// </summary>
        private readonly IHacks _hacks;
        protected readonly IStatusBarNotify _statusBarNotify;
        protected readonly Sensor _sensor;
        /// <summary>
        /// Supplies IsExtraFeaturesEnabled, which hides rows and list entries, and raises
        /// PropertyChanged when that flag toggles.
        /// </summary>
        protected readonly IProgram Program;
        /// <summary>
        /// Set by PopulatePropertyGrid. Sync methods that write into the grid first check the row's
        /// ID field, so they do not look up rows before population.
        /// </summary>
        protected PropertyGrid _propertyGrid;
        #endregion

        #region Protected Members
        // The rest of cached properties
        protected string InSyncModelNumber;
        /// <summary>
        /// Drives firmware-dependent choices and visibility. It is null when the read failed, and
        /// every comparison below checks for null first or treats null as its own case.
        /// </summary>
        protected Version InSyncFirmwareVersion;
        protected int? InSyncHardwareRevision;
        protected string InSyncSerialNumber;
        protected string InSyncUserTag;
        /// <summary>
        /// Nullable so a failed read shows as empty. The grid side works with the int? form of this
        /// value.
        /// </summary>
        protected VnDevice.AsyncOutputType? InSyncAsyncOutputType;
        protected int? InSyncAsyncOutputDataFreq;
        protected Matrix3x3 InSyncReferenceFrameRotation;
        protected VnDeviceCommProtocolControl InSyncCommProtocolControl;
        protected VnDeviceSyncControl InSyncSyncControl;
        protected VnImuRateConfigurationControl InSyncImuRateConfiguration;
        /// <summary>
        /// Mirrors the first graphics view's InvertOrientation after SyncInverse3dView. It starts
        /// false, which is also the row's default.
        /// </summary>
        protected bool InSyncInverse3dView = false;
        /// <summary>
        /// -1 means not configured, which covers both no express-card reference frame and a failed
        /// read.
        /// </summary>
        protected int InSyncExpressCard34Location;
        /// <summary>
        /// Raised around every programmatic SetValue on a grid row. PropertyGridPropertyChanged
        /// returns at once while it is true, so reverts and refreshes are not written back to the
        /// device.
        /// </summary>
        protected bool IsRevertingPropertyValue = false;
        /// <summary>
        /// Stays null on devices without magnetometer compensation, and the MagHsiSet handler
        /// checks it before use.
        /// </summary>
        private Property _magnetometerCompensationProperty = null;
        /// <summary>
        /// Stays null on devices without VPE magnetometer basic tuning.
        /// </summary>
        private Property _vpeMagnetometerBasicTuningProperty;
        private VnMagnetometerCompensation InSyncMagnetometerCompensation;
        private VnAccelerationCompensation InSyncAccelerationCompensation;
        private VnGyroCompensation InSyncGyroCompensation;
        private VnImuFilteringConfiguration InSyncImuFilteringConfiguration;
        private VnDeltaThetaAndDeltaVelocityConfiguration InSyncDeltaThetaAndDeltaVelocityConfiguration;
        private Vn200GpsConfigurationPreFirmware1_0 InSyncGpsConfigurationPreFirmware10;
        private Vn200GpsConfiguration InSyncGpsConfiguration;
        private Vn300GpsCompassBaselineConfiguration InSyncGpsCompassBaselineConfiguration;
        private VectorXyz InSyncGpsAntennaOffset;
        private VnVpeBasicControl InSyncVpeBasicControl;
        protected VnVpeBasicTuning InSyncVpeMagBasicTuning;
        protected VnVpeBasicTuning InSyncVpeAccelBasicTuning;
        private VnInsBasicConfiguration InSyncInsBasicConfiguration;
        private Vn300InsBasicConfiguration InSync300InsBasicConfiguration;
        private VnStartupFilterBiasEstimate InSyncStartupFilterBiasEstimate;
        protected VnMagnetometerCalibrationControl InSyncMagnetometerCalibrationControl;
        private VnVelocityCompensationControl InSyncVelocityCompensationControl;
        private VnMagneticAndGravityReferenceVectors InSyncMagneticAndGravityReferenceVectors;
        private VnReferenceVectorConfiguration InSyncReferenceVectorConfiguration;
        private VnVpeAdvancedTuning InSyncVpeMagnetometerAdvancedTuning;
        private VnVpeAdvancedTuning InSyncVpeAccelAdvancedTuning;
        private VnVpeGyroscopeBasicTuning InSyncVpeGyroBasicTuning;
        private VnFilterMeasurementsVarianceParameters InSyncFilterMeasVarParams;
        private VnFilterActiveTuningParameters InSyncFilterActiveTuningParams;
        private TorteDex.Devices.Vn100.AccelGain? InSyncAccelerometerGain;
        private float? InSyncIndoorHeadingModeControlMaxRateError;
        private VnFilterBasicControl InSyncFilterBasicControl;
        private VectorXyz InSyncFilterGyroStartupBias;
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the collaborators and subscribes to two sources of change that do not come from
        /// the grid: the extra-features flag and device-side magnetometer compensation updates.
        /// </summary>
        public VnDeviceCachedSensorProperties(VnDevice vnCommonDevice, IHacks hacks, IStatusBarNotify statusBarNotify, Sensor sensor, IProgram program)
		{
			VnCommonDevice = vnCommonDevice;
            _hacks = hacks;
            _statusBarNotify = statusBarNotify;
            _sensor = sensor;
            Program = program;
            // The extra-features flag changes which rows are shown, so a toggle is passed to the
            // overridable ExtraFeaturesEnabledToggled.
            Program.PropertyChanged += ProgramPropertyChanged;
			// Lets a compensation change reported by the device refresh the cache and the grid
			// even when this class did not make the write.
			VnCommonDevice.MagHsiSet += VnSensorMagnetometerCompensationSet;
		}

        /// <summary>
        /// Only the IsExtraFeaturesEnabled property name is acted on; notifications for other
        /// property names are ignored.
        /// </summary>
        private void ProgramPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof yields the string "IsExtraFeaturesEnabled", so the check compares names
            // without a hard-coded literal.
            if (e.PropertyName == nameof(Program.IsExtraFeaturesEnabled))
            {
                ExtraFeaturesEnabledToggled();
            }
        }
        #endregion

        #region UI Change/Event Handlers
        /// <summary>
        /// The base does nothing. A subclass overrides it to react to the flag, for example by
        /// requesting a repopulate.
        /// </summary>
        protected virtual void ExtraFeaturesEnabledToggled() { }
        #endregion

        #region Synchronization
        /// <summary>
        /// Reads every register the device supports into the cache. Each read stores null on
        /// failure and never throws, so one failing register does not stop the rest.
        /// </summary>
        public void SyncAll()
        {
            // The six identity and async-output reads run on every model with no capability check.
            // A model lacking one simply caches null.
            SyncModelNumber();
            SyncFirmwareVersion();
            SyncHardwareRevision();
            SyncSerialNumber();
            SyncAsyncOutputDataType();
            SyncAsyncOutputDataFrequency();
            // Unlike most syncs, SyncReferenceFrameRotation also pushes the value into the grid
            // when its row exists, so calling SyncAll after population updates that row directly.
            if (VnCommonDevice.SupportsReferenceFrameRotation)
                SyncReferenceFrameRotation();
            if (VnCommonDevice.SupportsCommunicationProtocolControl)
                SyncCommunicationProtocolControl();
            if (VnCommonDevice.SupportsBinaryConfiguration)
                SyncBinaryOutputControls();
            if (VnCommonDevice.SupportsSynchronizationControl)
                SyncSynchronizationControl();
            if (VnCommonDevice.SupportsImuRateConfiguration)
                SyncImuRateConfiguration();
            if (VnCommonDevice.SupportsMagnetometerCompensation)
                SyncMagnetometerCompensation();
            if (VnCommonDevice.SupportsAccelerationCompensation)
                SyncAccelerationCompensation();
            if (VnCommonDevice.SupportsGyroCompensation)
                SyncGyroCompensation();
            if (VnCommonDevice.SupportsImuFilteringConfiguration)
                SyncImuFilteringConfiguration();
            if (VnCommonDevice.SupportsDeltaThetaAndDeltaVelocityConfiguration)
                SyncDeltaThetaAndDeltaVelocityConfiguration();
            if (VnCommonDevice.SupportsOldStyleGpsConfiguration)
                SyncOldStyleGpsConfiguration();
            if (VnCommonDevice.SupportsGpsConfiguration)
                SyncGpsConfiguration();
            if (VnCommonDevice.SupportsGpsAntennaOffset)
                SyncGpsAntennaOffset();
            if (VnCommonDevice.SupportsVpeBasicControl)
                SyncVpeBasicControl();
            if (VnCommonDevice.SupportsVpeMagnetometerBasicTuning)
                SyncVpeMagnetometerBasicTuning();
            if (VnCommonDevice.SupportsVpeAccelerometerBasicTuning)
                SyncVpeAccelerometerBasicTuning();
            if (VnCommonDevice.SupportsInsBasicConfiguration)
                SyncInsBasicConfiguration();
            if (VnCommonDevice.SupportsStartupFilterBiasEstimate)
                SyncStartupFilterBiasEstimate();
            if (VnCommonDevice.SupportsMagnetometerCalibrationControl)
                SyncMagnetometerCalibrationControl();
            if (VnCommonDevice.SupportsVelocityCompensationControl)
                SyncVelocityCompensationControl();
            if (VnCommonDevice.SupportsMagneticAndGravityReferenceVectors)
                SyncMagneticAndGravityReferenceVectors();
            if (VnCommonDevice.SupportsReferenceVectorConfiguration)
                SyncReferenceVectorConfiguration();
            if (VnCommonDevice.SupportsVpeMagnetometerAdvancedTuning)
                SyncVpeMagnetometerAdvancedTuning();
            if (VnCommonDevice.SupportsVpeAccelerometerAdvancedTuning)
                SyncVpeAccelerometerAdvancedTuning();
            if (VnCommonDevice.SupportsVpeGyroBasicTuning)
                SyncVpeGyroBasicTuning();
            if (VnCommonDevice.SupportsFilterMeasurementsVarianceParameters)
                SyncFilterMeasurementsVarianceParameters();
            if (VnCommonDevice.SupportsFilterActiveTuningParameters)
                SyncFilterActiveTuningParameters();
            if (VnCommonDevice.SupportsIndoorHeadingModeControl)
                SyncIndoorHeadingModeControl();
            if (VnCommonDevice.SupportsFilterBasicControl)
                SyncFilterBasicControl();
            if (VnCommonDevice.SupportsUserTag)
                SyncUserTag();
            if (VnCommonDevice.SupportsAccelerationGain)
                SyncAccelerometerGain();
            if (VnCommonDevice.SupportsFilterStartupGyroBias)
                SyncFilterGyroStartupBias();
            if (VnCommonDevice.SupportsGpsCompassBaselineConfiguration)
                SyncGpsCompassBaselineConfiguration();
            // Both express card reads run only on that hardware. SyncInverse3dView also refreshes
            // its grid row when the row exists.
            if (VnCommonDevice.IsExpressCard)
            {
                SyncExpressCard34Location();
                SyncInverse3dView();
            }
            // Runs last, so a subclass's own reads can rely on the common cache already being
            // filled.
            SyncAllDeviceSpecificFeatures();
        }
		/// <summary>
		/// The base does nothing. Subclasses add reads for registers this class does not know.
		/// </summary>
		protected virtual void SyncAllDeviceSpecificFeatures() {}
        /// <summary>
        /// Receives rows that matched none of the routing checks in the private handler of the same
        /// name. The base ignores them.
        /// </summary>
        protected virtual void PropertyGridPropertyChanged(PropertyEnumerator changedProperty) {}
        /// <summary>
        /// Every Sync method below has this shape: a read error of any kind leaves null (or -1) in
        /// the cache instead of propagating, and the grid then shows an empty value for that row.
        /// </summary>
        private void SyncModelNumber()
		{
			try
			{
				this.InSyncModelNumber = VnCommonDevice.GetModelNumber();
			}
			catch (System.Exception)
			{
				// A null model number also becomes the row's default, since PopulatePropertyGrid
				// passes the cached value for both.
				this.InSyncModelNumber = null;
			}
		}
        private void SyncFirmwareVersion()
		{
			try
			{
				this.InSyncFirmwareVersion = VnCommonDevice.GetFirmwareVersion();
			}
			catch (System.Exception)
			{
				this.InSyncFirmwareVersion = null;
			}
		}
        private void SyncHardwareRevision()
		{
			try
			{
				this.InSyncHardwareRevision = VnCommonDevice.GetHardwareRevision();
			}
			catch (System.Exception)
			{
				this.InSyncHardwareRevision = null;
			}
		}
        private void SyncSerialNumber()
		{
			try
			{
				this.InSyncSerialNumber = VnCommonDevice.GetSerialNumber();
			}
			catch (System.Exception)
			{
				this.InSyncSerialNumber = null;
			}
		}
        /// <summary>
        /// Read only when SupportsUserTag is true. Null here is what the user tag edit reverts to
        /// after a timeout.
        /// </summary>
        protected void SyncUserTag()
        {
            try
            {
                this.InSyncUserTag = VnCommonDevice.GetUserTag();
            }
            catch (System.Exception)
            {
                this.InSyncUserTag = null;
            }
        }
        /// <summary>
        /// The cache is a nullable enum, so a failed read is distinguishable from any real output
        /// type.
        /// </summary>
        protected void SyncAsyncOutputDataType()
		{
			try
			{
				this.InSyncAsyncOutputType = VnCommonDevice.GetAsyncDataOutputType();
			}
			catch (System.Exception)
			{
				this.InSyncAsyncOutputType = null;
			}
		}
        /// <summary>
        /// Null on failure. AttemptUpdatingAsyncOutputDataFrequency reverts the row to this cached
        /// value.
        /// </summary>
        protected void SyncAsyncOutputDataFrequency()
		{
			try
			{
				this.InSyncAsyncOutputDataFreq = VnCommonDevice.GetAsyncDataOutputFrequency();
			}
			catch (System.Exception)
			{
				this.InSyncAsyncOutputDataFreq = null;
			}
		}
        /// <summary>
        /// The four out values come back in gain, gain, memory, memory order and are passed on in
        /// the same order, together with the device.
        /// </summary>
        private void SyncFilterActiveTuningParameters()
        {
            try
            {
                float mdGain, adGain, mdMemory, adMemory;
                VnCommonDevice.GetFilterActiveTuningParameters(out mdGain, out adGain, out mdMemory, out adMemory);
                // The device is handed to the parameters object, as for other device-aware
                // configuration types in this class.
                this.InSyncFilterActiveTuningParams = new VnFilterActiveTuningParameters(mdGain, adGain, mdMemory, adMemory, VnCommonDevice);
            }
            catch (System.Exception)
            {
                this.InSyncFilterActiveTuningParams = null;
            }
        }
        /// <summary>
        /// Each VectorXyz pairs the read value with its factory default, and the same factory
        /// vectors are passed again as separate defaults for the whole object.
        /// </summary>
        private void SyncVpeGyroBasicTuning()
        {
            try
            {
                Vector3 awv, bt, at;
                VnCommonDevice.GetVpeGyroBasicTuning(out awv, out bt, out at);
                // The factory values are read from the device instance, so they can differ by
                // model.
                this.InSyncVpeGyroBasicTuning = new VnVpeGyroscopeBasicTuning(new VectorXyz(awv, VnCommonDevice.FactoryDefaultGyroAngularWalk), new VectorXyz(bt, VnCommonDevice.FactoryDefaultGyroBaseTuning), new VectorXyz(at, VnCommonDevice.FactoryDefaultGyroAdaptiveTuning), new VectorXyz(VnCommonDevice.FactoryDefaultGyroAngularWalk), new VectorXyz(VnCommonDevice.FactoryDefaultGyroBaseTuning), new VectorXyz(VnCommonDevice.FactoryDefaultGyroAdaptiveTuning));
            }
            catch (System.Exception)
            {
                this.InSyncVpeGyroBasicTuning = null;
            }
        }
        /// <summary>
        /// Wraps both reference vectors with their factory defaults and the shared similarity
        /// tolerance of 0.0001.
        /// </summary>
        protected void SyncMagneticAndGravityReferenceVectors()
        {
            try
            {
                Vector3 mr, ar;
                VnCommonDevice.GetMagneticAndGravityReferenceVectors(out mr, out ar);
                VectorXyz magRef = new VectorXyz(mr, VnCommonDevice.FactoryDefaultMagneticReferenceVector);
                // The tolerance is assigned after construction because VectorXyz takes only the
                // value and the default in this constructor.
                magRef.MaxAbsoluteDifferenceForSimilarity = MaxDifferenceForEqualForGravityReferenceVector;
                VectorXyz accRef = new VectorXyz(ar, VnDevice.FactoryDefaultGravityReferenceVector);
                accRef.MaxAbsoluteDifferenceForSimilarity = MaxDifferenceForEqualForGravityReferenceVector;
                this.InSyncMagneticAndGravityReferenceVectors = new VnMagneticAndGravityReferenceVectors(magRef, accRef, VnCommonDevice);
            }
            catch (System.Exception)
            {
                this.InSyncMagneticAndGravityReferenceVectors = null;
            }
        }
        /// <summary>
        /// The reference model flags arrive as bytes and the location as a
        /// latitude/longitude/altitude vector. The vector's tolerance is tightened to 1e-6.
        /// </summary>
        protected void SyncReferenceVectorConfiguration()
        {
            try
            {
                byte useMag, useGrav;
                uint recalcThresh;
                float year;
                Vector3 latLonAlt;
                VnCommonDevice.GetReferenceVectorConfiguration(out useMag, out useGrav, out recalcThresh, out year, out latLonAlt);
                VectorXyz latLonAltVec = new VectorXyz(latLonAlt, VnCommonDevice.FactoryDefaultLatitudeLongitudeAltitude);
                latLonAltVec.MaxAbsoluteDifferenceForSimilarity = 0.000001;
                // The flags are compared with 1, so only a stored 1 means enabled. Example: useMag
                // = 1 and useGrav = 0 give true and false.
                this.InSyncReferenceVectorConfiguration = new VnReferenceVectorConfiguration(useMag == 1, useGrav == 1, recalcThresh, year, latLonAltVec, VnCommonDevice);
            }
            catch (System.Exception)
            {
                this.InSyncReferenceVectorConfiguration = null;
            }
        }
        /// <summary>
        /// The rotation is read as a direction cosine matrix, converted to a 3x3 matrix and wrapped
        /// in the grid-side Matrix3x3.
        /// </summary>
        protected void SyncReferenceFrameRotation()
		{
			try
			{
                this.InSyncReferenceFrameRotation = new Matrix3x3(VnCommonDevice.GetReferenceFrameRotation().ToMatrix3x3());
			}
			catch (System.Exception)
			{
                this.InSyncReferenceFrameRotation = null;
            }
		    // The row is refreshed only if it exists, because this sync is also called from
		    // SyncAll before population and from the express card writer.
		    if (_referenceFrameRotationPropertyId != -1)
            {
                PropertyEnumerator referenceFrameRotationProperty = this._propertyGrid.FindProperty(_referenceFrameRotationPropertyId);
                // The guard stops the refresh from being taken for a user edit and written
                // straight back to the device.
                IsRevertingPropertyValue = true;
                referenceFrameRotationProperty.Property.Value.SetValue(InSyncReferenceFrameRotation);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Reads the enable flag and the heading, filtering and tuning modes in one call and keeps
        /// them in one object.
        /// </summary>
        protected void SyncVpeBasicControl()
        {
            try
            {
                bool enableVpe;
                VnDevice.HeadingMode headingMode;
                VnDevice.FilteringMode filterMode;
                VnDevice.TuningMode tuningMode;
                VnCommonDevice.GetVpeBasicControl(out enableVpe, out headingMode, out filterMode, out tuningMode);
                // The device is passed so the control object can use model-specific settings.
                this.InSyncVpeBasicControl = new VnVpeBasicControl(enableVpe, headingMode, filterMode, tuningMode, VnCommonDevice);
            }
            catch (System.Exception)
            {
                this.InSyncVpeBasicControl = null;
            }
        }
        /// <summary>
        /// The register exists only on the Vn100 class. If the device is another type, the as-cast
        /// yields null, the call throws, and the catch leaves the cache null.
        /// </summary>
        private void SyncVelocityCompensationControl()
        {
            Vn100.VelocityCompenstationMode mode;
            float velTuning, rateTuning;
            try
            {
                (VnCommonDevice as Vn100).GetVelocityCompenstationControl(out mode, out velTuning, out rateTuning);
                this.InSyncVelocityCompensationControl = new VnVelocityCompensationControl(mode, velTuning, rateTuning);
            }
            catch (System.Exception)
            {
                this.InSyncVelocityCompensationControl = null;
            }
        }
        /// <summary>
        /// Same shape as SyncVpeMagnetometerBasicTuning, with accelerometer factory values taken
        /// from VnDevice statics.
        /// </summary>
        protected void SyncVpeAccelerometerBasicTuning()
        {
            try
            {
                Vector3 bt, at, af;
                VnCommonDevice.GetVpeAccelerometerBasicTuning(out bt, out at, out af);
                // The first three vectors carry the read values, and the last three carry only the
                // factory defaults for the whole object.
                this.InSyncVpeAccelBasicTuning = new VnVpeBasicTuning( 
                    new VectorXyz(bt, VnDevice.FactoryDefaultAccelerometerBaseTuning), new VectorXyz(at, VnDevice.FactoryDefaultAccelerometerAdaptiveTuning), new VectorXyz(af, VnDevice.FactoryDefaultAccelerometerAdaptiveFiltering),
                    new VectorXyz(VnDevice.FactoryDefaultAccelerometerBaseTuning), new VectorXyz(VnDevice.FactoryDefaultAccelerometerAdaptiveTuning), new VectorXyz(VnDevice.FactoryDefaultAccelerometerAdaptiveFiltering));
            }
            catch (System.Exception)
            {
                this.InSyncVpeAccelBasicTuning = null;
            }
        }
        /// <summary>
        /// Reads the serial and SPI count, status and checksum modes plus the error mode in one
        /// call.
        /// </summary>
        protected void SyncCommunicationProtocolControl()
        {
            try
            {
                VnDevice.CountMode serCount, spiCount;
                VnDevice.StatusMode serStatus, spiStatus;
                VnDevice.ChecksumMode serChecksum, spiChecksum;
                VnDevice.ErrorMode error;
                VnCommonDevice.GetCommunicationProtocolControl(out serCount, out serStatus, out spiCount, out spiStatus, out serChecksum, out spiChecksum, out error);
                // Count and status modes are stored as integers because the grid lists them as
                // integer/label pairs. The checksum and error modes stay enums.
                this.InSyncCommProtocolControl = new VnDeviceCommProtocolControl((int)serCount, (int)serStatus, (int)spiCount, (int)spiStatus, serChecksum, spiChecksum, error);
            }
            catch (System.Exception)
            {
                this.InSyncCommProtocolControl = null;
            }
        }
        /// <summary>
        /// Uses the Vn200 register. A device of another type makes the as-cast null, and the catch
        /// leaves the cache null.
        /// </summary>
        private void SyncGpsConfiguration()
        {
            try
            {
                Vn200.GpsMode mode;
                Vn200.GpsPpsSource ppsSource;
                (VnCommonDevice as Vn200).GetGpsConfiguration(out mode, out ppsSource);
                this.InSyncGpsConfiguration = new Vn200GpsConfiguration(mode, ppsSource);
            }
            catch (System.Exception)
            {
                this.InSyncGpsConfiguration = null;
            }
        }
        /// <summary>
        /// One device register serves both INS models, but each model keeps only the flag it uses:
        /// AHRS aiding on a Vn200, baseline estimation otherwise.
        /// </summary>
        private void SyncInsBasicConfiguration()
        {
            // The model check decides which cache field is filled. The other field is left as it
            // was.
            if (VnCommonDevice.IsVn200)
            {
                try
                {
                    byte scenario, ahrsAiding, estBaseline;
                    VnCommonDevice.GetInsBasicConfiguration(out scenario, out ahrsAiding, out estBaseline);
                    // The scenario byte is cast straight to the enum, and only an aiding byte of
                    // exactly 1 counts as enabled.
                    this.InSyncInsBasicConfiguration = new VnInsBasicConfiguration((VnInsBasicConfiguration.ScenarioModes)scenario, ahrsAiding == 1);
                }
                catch (System.Exception)
                {
                    this.InSyncInsBasicConfiguration = null;
                }
            }
            else
            {
                try
                {
                    byte scenario, ahrsAiding, estBaseline;
                    VnCommonDevice.GetInsBasicConfiguration(out scenario, out ahrsAiding, out estBaseline);
                    // Example: bytes (scenario 1, ahrsAiding 1, estBaseline 0) give scenario 1
                    // with baseline estimation off, and the aiding byte is ignored for this model.
                    this.InSync300InsBasicConfiguration = new Vn300InsBasicConfiguration((Vn300InsBasicConfiguration.ScenarioModes)scenario, estBaseline == 1);
                }
                catch (System.Exception)
                {
                    this.InSync300InsBasicConfiguration = null;
                }
            }
        }
        /// <summary>
        /// Reads the gyro and accelerometer bias vectors and the pressure bias for the filter's
        /// start-up state.
        /// </summary>
        private void SyncStartupFilterBiasEstimate()
        {
            try
            {
                Vector3 gyroBias, accelBias;
                float pressureBias;
                VnCommonDevice.GetStartupFilterBiasEstimate(out gyroBias, out accelBias, out pressureBias);
                // The defaults come from Vn200 factory values whatever the model, matching the
                // default used in PopulatePropertyGrid.
                this.InSyncStartupFilterBiasEstimate = new VnStartupFilterBiasEstimate(new VectorXyz(gyroBias, Vn200.FactoryDefaultGyroBias), new VectorXyz(accelBias, Vn200.FactoryDefaultAccelBias), pressureBias);
            }
            catch (System.Exception)
            {
                this.InSyncStartupFilterBiasEstimate = null;
            }
        }
        /// <summary>
        /// Reads the older GPS register layout, with its mode, two NMEA serial settings and an NMEA
        /// rate.
        /// </summary>
        private void SyncOldStyleGpsConfiguration()
        {
            try
            {
                Vn200.GpsMode_PreFirmware1_0 mode;
                Vn200.NmeaGpsPackets nmeaSerial1, nmeaSerial2;
                byte nmeaRate;
                (VnCommonDevice as Vn200).GetGpsConfiguration_PreFirmware1_0(out mode, out nmeaSerial1, out nmeaSerial2, out nmeaRate);
                this.InSyncGpsConfigurationPreFirmware10 = new Vn200GpsConfigurationPreFirmware1_0(mode, nmeaSerial1, nmeaSerial2, nmeaRate);
            }
            catch (System.Exception)
            {
                this.InSyncGpsConfigurationPreFirmware10 = null;
            }
        }
        /// <summary>
        /// Wraps the start-up gyro bias with the device's factory estimate as its default.
        /// </summary>
        protected void SyncFilterGyroStartupBias()
        {
            try
            {
                // A read failure stores null, which the grid shows as an empty row.
                InSyncFilterGyroStartupBias = new VectorXyz(VnCommonDevice.GetFilterStartupGyroBias(), VnCommonDevice.FactoryDefaultGyroBiasEstimate);
            }
            catch (System.Exception)
            {
                InSyncFilterGyroStartupBias = null;
            }
        }
        /// <summary>
        /// Refreshes every slot. Each slot fails on its own, so one unreadable register leaves only
        /// its own entry null.
        /// </summary>
        protected void SyncBinaryOutputControls()
        {
            for (int id = 0; id < InSyncBinaryOutputConfig.Length; id++)
            {
                SyncBinaryOutputControl(id);
            }
        }
        /// <summary>
        /// Takes a zero-based slot and reads register slot + 1; example: slot 2 reads register 3.
        /// </summary>
        protected void SyncBinaryOutputControl(int id)
        {
            try
            {
                // The returned config object is stored as is. The grid wraps it in a
                // model-specific control only when populating.
                this.InSyncBinaryOutputConfig[id] = VnCommonDevice.GetBinaryOutputConfiguration(id + 1);
            }
            catch (System.Exception)
            {
                this.InSyncBinaryOutputConfig[id] = null;
            }
        }
        /// <summary>
        /// The register holds one float, the maximum heading rate error, and a failed read leaves
        /// null.
        /// </summary>
        private void SyncIndoorHeadingModeControl()
        {
            try
            {
                this.InSyncIndoorHeadingModeControlMaxRateError = VnCommonDevice.GetIndoorHeadingModeControl();
            }
            catch (System.Exception)
            {
                this.InSyncIndoorHeadingModeControlMaxRateError = null;
            }
        }
        /// <summary>
        /// The gain register is Vn100-only. A device of another type turns the as-cast into null,
        /// and the catch stores null.
        /// </summary>
        private void SyncAccelerometerGain()
        {
            try
            {
                // The result is stored as a nullable enum so a failed read stays distinguishable
                // from TwoG or SixG.
                this.InSyncAccelerometerGain = (VnCommonDevice as Vn100).GetAccelerometerGain();
            }
            catch (System.Exception)
            {
                this.InSyncAccelerometerGain = null;
            }
        }
		/// <summary>
		/// The angular walk variance is a single float, while the angular rate, magnetic and
		/// acceleration variances are vectors with their own factory defaults.
		/// </summary>
		protected void SyncFilterMeasurementsVarianceParameters()
		{
			try
			{
                float awv;
                Vector3 av, mv, acv;
				VnCommonDevice.GetFilterMeasurementsVarianceParameters(out awv, out av, out mv, out acv);
				// The device is passed along, as in the default object built for this row.
				this.InSyncFilterMeasVarParams = new VnFilterMeasurementsVarianceParameters(awv, 
                    new VectorXyz(av, VnCommonDevice.FactoryDefaultAngularRateVariance), 
                    new VectorXyz(mv, VnCommonDevice.FactoryDefaultMagneticVariance),
                    new VectorXyz(acv, VnCommonDevice.FactoryDefaultAccelerationVariance), VnCommonDevice);
			}
			catch (System.Exception)
			{
				this.InSyncFilterMeasVarParams = null;
			}
		}
        /// <summary>
        /// Magnetometer compensation has no factory vector in this class. A zero vector serves as
        /// the default for B here and in the write and MagHsiSet paths.
        /// </summary>
        protected void SyncMagnetometerCompensation()
        {
            try
            {
                Matrix C;
                Vector B;
                VnCommonDevice.GetMagnetometerCompensation(out C, out B);
                // The device returns a general Vector for B, so it is converted to Vector3 before
                // wrapping.
                this.InSyncMagnetometerCompensation = new VnMagnetometerCompensation(new Matrix3x3(C), new VectorXyz(new Vector3(B), new Vector3(0.0, 0.0, 0.0)));
            }
            catch (System.Exception)
            {
                this.InSyncMagnetometerCompensation = null;
            }
        }
        /// <summary>
        /// Reads the accelerometer compensation matrix C and bias vector B. The bias is paired with
        /// the common factory vector as its default.
        /// </summary>
        protected void SyncAccelerationCompensation()
        {
            try
            {
                Matrix C;
                Vector3 B;
                VnCommonDevice.GetAccelerationCompensation(out C, out B);
                // The matrix is wrapped without a default, while the vector carries
                // VnDevice.FactoryDefaultAccelerometerCompensationVector.
                this.InSyncAccelerationCompensation = new VnAccelerationCompensation(new Matrix3x3(C), new VectorXyz(B, VnDevice.FactoryDefaultAccelerometerCompensationVector));
            }
            catch (System.Exception)
            {
                this.InSyncAccelerationCompensation = null;
            }
        }
        /// <summary>
        /// Same shape as SyncAccelerationCompensation, using the gyro register and factory vector.
        /// </summary>
        protected void SyncGyroCompensation()
        {
            try
            {
                Matrix C;
                Vector3 B;
                VnCommonDevice.GetGyroCompensation(out C, out B);
                this.InSyncGyroCompensation = new VnGyroCompensation(new Matrix3x3(C), new VectorXyz(B, VnDevice.FactoryDefaultGyroCompensationVector));
            }
            catch (System.Exception)
            {
                this.InSyncGyroCompensation = null;
            }
        }
        /// <summary>
        /// The advanced tuning object carries the read values followed by a full set of factory
        /// defaults: min and max filtering vectors, then the three scalars.
        /// </summary>
        protected void SyncVpeAccelerometerAdvancedTuning()
        {
            try
            {
                Vector3 accMin, accMax;
                double adaptSpeed, dist, distTuningMax;
                VnCommonDevice.GetVpeAccelerometerAdvancedTuning(out accMin, out accMax, out adaptSpeed, out dist, out distTuningMax);
                // The scalars stay doubles. Only the min and max filtering vectors are wrapped as
                // VectorXyz.
                this.InSyncVpeAccelAdvancedTuning = new VnVpeAdvancedTuning(new VectorXyz(accMin, VnCommonDevice.FactoryDefaultAccelerometerMinFiltering), new VectorXyz(accMax, VnCommonDevice.FactoryDefaultAccelerometerMaxFiltering), adaptSpeed, dist, distTuningMax,
                    new VectorXyz(VnCommonDevice.FactoryDefaultAccelerometerMinFiltering), new VectorXyz(VnCommonDevice.FactoryDefaultAccelerometerMaxFiltering), VnCommonDevice.FactoryDefaultAccelerometerMaxAdaptRate, VnCommonDevice.FactoryDefaultAccelerometerDisturbanceWindow, VnCommonDevice.FactoryDefaultAccelerometerMaxTuning);
            }
            catch (System.Exception)
            {
                this.InSyncVpeAccelAdvancedTuning = null;
            }
        }
        /// <summary>
        /// The offset default is the Vn200 factory value, even when the label reads "GPS Antenna A
        /// Offset" on other models.
        /// </summary>
        private void SyncGpsAntennaOffset()
        {
            try
            {
                InSyncGpsAntennaOffset = new VectorXyz(VnCommonDevice.GetGpsAntennaOffset(), Vn200.FactoryDefaultGpsAntennaOffset);
            }
            catch (System.Exception)
            {
                this.InSyncGpsAntennaOffset = null;
            }
        }
        /// <summary>
        /// The baseline register is Vn300-only. Position and uncertainty vectors are each paired
        /// with their factory defaults.
        /// </summary>
        private void SyncGpsCompassBaselineConfiguration()
        {
            try
            {
                Vector3 position, uncertainty;
                (VnCommonDevice as Vn300).GetGpsCompassBaselineConfiguration(out position, out uncertainty);
                this.InSyncGpsCompassBaselineConfiguration = new Vn300GpsCompassBaselineConfiguration(new VectorXyz(position, TorteDex.Devices.Vn300.FactoryDefaultGpsCompassBaselineConfigurationPosition), new VectorXyz(uncertainty, TorteDex.Devices.Vn300.FactoryDefaultGpsCompassBaselineConfigurationUncertainty), VnCommonDevice);
            }
            catch (System.Exception)
            {
                this.InSyncGpsCompassBaselineConfiguration = null;
            }
        }
        /// <summary>
        /// Reads the magnetic mode, the three external sensor modes and the per-axis gyro limit.
        /// </summary>
        protected void SyncFilterBasicControl()
        {
            try
            {
                VnDevice.MagneticMode magMode;
                VnDevice.ExternalSensorMode extMagMode, extAccelMode, extGyroMode;
                Vector3 gyroLimit;
                VnCommonDevice.GetFilterBasicControl(out magMode, out extMagMode, out extAccelMode, out extGyroMode, out gyroLimit);
                // The gyro limit vector is given MaxDifferenceForGyroLimits as its tolerance, the
                // same as in the grid default and after a write.
                InSyncFilterBasicControl = new VnFilterBasicControl(magMode, extMagMode, extAccelMode, extGyroMode, new VectorXyz(gyroLimit, VnCommonDevice.FactoryDefaultGyroLimit, VnFilterBasicControl.MaxDifferenceForGyroLimits), VnCommonDevice);
                // The scalar factory limit is stored on the object as well, so the synced object
                // matches the default object built in PopulatePropertyGrid.
                InSyncFilterBasicControl.FactoryDefaultGyroscopeLimit = VnCommonDevice.FactoryDefaultGyroLimit;
            }
            catch (System.Exception)
            {
                this.InSyncFilterBasicControl = null;
            }
        }
        /// <summary>
        /// Reads the hard/soft iron estimator mode, output mode and converge rate.
        /// </summary>
        private void SyncMagnetometerCalibrationControl()
        {
            try
            {
                VnDevice.HsiMode mode;
                VnDevice.HsiOutput hsiOutMode;
                byte convergeRate;
                VnCommonDevice.GetMagnetometerBasicCalibrationControl(out mode, out hsiOutMode, out convergeRate);
                // The output mode is stored as an integer because the grid lists it as
                // integer/label pairs (No Onboard, Use Onboard).
                this.InSyncMagnetometerCalibrationControl = new VnMagnetometerCalibrationControl(mode, (int)hsiOutMode, convergeRate, VnCommonDevice);
            }
            catch (System.Exception)
            {
                this.InSyncMagnetometerCalibrationControl = null;
            }
        }
        /// <summary>
        /// Also called by ResyncVpeMagnetometerTuning. The base tuning default is read from the
        /// device instance, and the adaptive defaults are VnDevice statics.
        /// </summary>
        protected void SyncVpeMagnetometerBasicTuning()
        {
            try
            {
                Vector3 bt, at, af;
                VnCommonDevice.GetVpeMagnetometerBasicTuning(out bt, out at, out af);
                // The three read vectors come first, then the same three factory vectors as
                // whole-object defaults.
                this.InSyncVpeMagBasicTuning = new VnVpeBasicTuning(
                    new VectorXyz(bt, VnCommonDevice.FactoryDefaultVpeMagnetometerBaseTuning), new VectorXyz(at, VnDevice.FactoryDefaultMagnetometerAdaptiveTuning), new VectorXyz(af, VnDevice.FactoryDefaultMagnetometerAdaptiveFiltering),
                    new VectorXyz(VnCommonDevice.FactoryDefaultVpeMagnetometerBaseTuning), new VectorXyz(VnDevice.FactoryDefaultMagnetometerAdaptiveTuning), new VectorXyz(VnDevice.FactoryDefaultMagnetometerAdaptiveFiltering));
            }
            catch (System.Exception)
            {
                this.InSyncVpeMagBasicTuning = null;
            }
        }
        /// <summary>
        /// Mirrors SyncVpeAccelerometerAdvancedTuning with the magnetometer register and the
        /// device's magnetometer factory values.
        /// </summary>
        private void SyncVpeMagnetometerAdvancedTuning()
        {
            try
            {
                Vector3 magMin, magMax;
                double adaptSpeed, dist, distTuningMax;
                VnCommonDevice.GetVpeMagnetometerAdvancedTuning(out magMin, out magMax, out adaptSpeed, out dist, out distTuningMax);
                this.InSyncVpeMagnetometerAdvancedTuning = new VnVpeAdvancedTuning(new VectorXyz(magMin, VnCommonDevice.FactoryDefaultMagnetometerMinFiltering), new VectorXyz(magMax, VnCommonDevice.FactoryDefaultMagnetometerMaxFiltering), adaptSpeed, dist, distTuningMax,
                    new VectorXyz(VnCommonDevice.FactoryDefaultMagnetometerMinFiltering), new VectorXyz(VnCommonDevice.FactoryDefaultMagnetometerMaxFiltering), VnCommonDevice.FactoryDefaultMagnetometerMaxAdaptRate, VnCommonDevice.FactoryDefaultMagnetometerDisturbanceWindow, VnCommonDevice.FactoryDefaultMagnetometerMaxTuning);
            }
            catch (System.Exception)
            {
                this.InSyncVpeMagnetometerAdvancedTuning = null;
            }
        }
        /// <summary>
        /// Reads five window sizes and five filter modes. They are passed on in the same
        /// magnetometer, accelerometer, gyro, temperature and pressure order.
        /// </summary>
        protected void SyncImuFilteringConfiguration()
        {
            try
            {
                ushort magWindSize, accelWindSize, gyroWindSize, tempWindSize, presWindSize;
                VnDevice.ImuFilterMode magFilterMode, accelFilterMode, gyroFilterMode, tempFilterMode, presFilterMode;
                VnCommonDevice.GetImuFilteringConfiguration(out magWindSize, out accelWindSize, out gyroWindSize, out tempWindSize, out presWindSize, out magFilterMode, out accelFilterMode, out gyroFilterMode, out tempFilterMode, out presFilterMode);
                this.InSyncImuFilteringConfiguration = new VnImuFilteringConfiguration(magWindSize, accelWindSize, gyroWindSize, tempWindSize, presWindSize, magFilterMode, accelFilterMode, gyroFilterMode, tempFilterMode, presFilterMode);
            }
            catch (System.Exception)
            {
                this.InSyncImuFilteringConfiguration = null;
            }
        }
        /// <summary>
        /// Reads the integration frame and the gyro and accelerometer compensation options used by
        /// the delta calculations.
        /// </summary>
        protected void SyncDeltaThetaAndDeltaVelocityConfiguration()
		{
			try
			{
                VnDevice.DeltaIntegrationFrame deltaIntegrationFrame;
                VnDevice.DeltaCompensation gyroComp, accelComp;
                VnCommonDevice.GetDeltaThetaAndDeltaVelocityConfiguration(out deltaIntegrationFrame, out gyroComp, out accelComp);
                this.InSyncDeltaThetaAndDeltaVelocityConfiguration = new VnDeltaThetaAndDeltaVelocityConfiguration(deltaIntegrationFrame, gyroComp, accelComp);
			}
			catch (System.Exception)
			{
                this.InSyncDeltaThetaAndDeltaVelocityConfiguration = null;
			}
		}
        /// <summary>
        /// Reads the IMU rate, the navigation divisor, and the filter target and minimum rates.
        /// </summary>
        protected void SyncImuRateConfiguration()
        {
            try
            {
                ushort imuRate, navDivisor;
                float fTargetRate, fMinRate;
                VnCommonDevice.GetImuRateConfiguration(out imuRate, out navDivisor, out fTargetRate, out fMinRate);
                this.InSyncImuRateConfiguration = new VnImuRateConfigurationControl(imuRate, navDivisor, fTargetRate, fMinRate);
            }
            catch (System.Exception)
            {
                this.InSyncImuRateConfiguration = null;
            }
        }
        /// <summary>
        /// Reads all sync-in and sync-out settings in one call. The two modes are stored as
        /// integers for the grid's value/label lists.
        /// </summary>
        protected void SyncSynchronizationControl()
        {
            try
            {
                VnDevice.SyncInMode syncInMode;
                VnDevice.SyncInEdge syncInEdge;
                ushort syncInSkipFactor, syncOutSkipFactor;
                uint syncOutPulseWidth;
                VnDevice.SyncOutMode syncOutMode;
                VnDevice.SyncOutPolarity syncOutPolarity;
                VnCommonDevice.GetSynchronizationControl(out syncInMode, out syncInEdge, out syncInSkipFactor, out syncOutMode, out syncOutPolarity, out syncOutSkipFactor, out syncOutPulseWidth);
                this.InSyncSyncControl = new VnDeviceSyncControl((int)syncInMode, syncInEdge, syncInSkipFactor, (int)syncOutMode, syncOutPolarity, syncOutSkipFactor, syncOutPulseWidth);
                // The model flags are set after construction so the control can tell which model
                // it belongs to. AttemptUpdatingSyncControl sets them again on the edited value.
                this.InSyncSyncControl.IsVn100 = VnCommonDevice.IsVn100;
                this.InSyncSyncControl.IsVn200 = VnCommonDevice.IsVn200;
                this.InSyncSyncControl.IsVn300 = VnCommonDevice.IsVn300;
            }
            catch (System.Exception)
            {
                this.InSyncSyncControl = null;
            }
        }
        protected void SyncExpressCard34Location()
        {
            try
            {
                // The location is derived from the device's current reference frame rotation, but
                // only when that frame was set for an express card; otherwise it is -1.
                if (TorteDexDevicePackage.HasReferenceFrameSetForExpressCard(VnCommonDevice))
                    InSyncExpressCard34Location = (int)TorteDexDevicePackage.DetermineExpressCardLocation(VnCommonDevice.GetReferenceFrameRotation());
                else
                    InSyncExpressCard34Location = -1;
            }
            catch (Exception)
            {
                // Any error is treated as not configured, the same -1 the grid labels "Not
                // Configured".
                InSyncExpressCard34Location = -1;
            }
        }
        /// <summary>
        /// Copies the inversion state of the first graphics view found for this device into the
        /// cache and, once the row exists, into the grid.
        /// </summary>
        protected void SyncInverse3dView()
        {
            try
            {
                // The helper returns an object array that is cast element by element. If there are
                // no views, First throws and the empty catch leaves the cache unchanged.
                var graphicsView = ((object[])_hacks.GetGraphicsViewForTorteDexSensor(VnCommonDevice)).Cast<GraphicsView>().First();
                this.InSyncInverse3dView = (graphicsView).InvertOrientation;
                // The grid is touched only after population has recorded the row's ID.
                if (_invertOrientationPropertyId != -1)
                {
                    PropertyEnumerator in3dViewPropEnum = _propertyGrid.FindProperty(_invertOrientationPropertyId);
                    IsRevertingPropertyValue = true;
                    in3dViewPropEnum.Property.Value.SetValue(InSyncInverse3dView);
                    IsRevertingPropertyValue = false;
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region Back Pressure Helpers
        /// <summary>
        /// Reports through the optional error reporter and does nothing when none is set.
        /// </summary>
        private void ReportError(string errorMessage)
        {
            // The reporter receives this object as the source of the error.
            if (SimpleErrorReporter != null)
                SimpleErrorReporter.ReportSimpleError(this, errorMessage);
        }
        /// <summary>
        /// Shared by every writer's timeout path, so all communication failures show the same
        /// message.
        /// </summary>
        protected void ReportUnableToCommunicateWithSensorError()
        {
            if (SimpleErrorReporter != null)
                SimpleErrorReporter.ReportSimpleError(this, "Unable to communicate with the TorteDex sensor.");
        }
        #endregion

        #region Back Pressure
        /// <summary>
        /// Writes a new serial baudrate through the device, which also changes the computer's port
        /// rate. On failure the row falls back to the port's current rate.
        /// </summary>
        private void AttemptUpdatingComBaudrate(Property comBaudrateProperty)
        {
            // The list offers only SupportedBaudrates, so the value is a boxed int.
            int newComBaud = (int)comBaudrateProperty.Value.GetValue();
            bool revertValue = true;
            try
            {
                // On success the row already shows the chosen rate, so no value is pushed back.
                // Only the status bar is updated.
                VnCommonDevice.ChangeBaudrate(newComBaud, true);
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " COM Baudrate changed");
            }
            catch (VnDeviceException vnEx)
            {
                // Only a NotEnoughBaudrate device error is reported and reverted. Any other device
                // error is rethrown to the caller.
                if (vnEx.ErrorCode == VnDevice.ErrorCode.NotEnoughBaudrate)
                {
                    this.ReportError(vnEx.Message);
                    revertValue = true;
                }
                else
                    throw;
            }
            catch (System.TimeoutException)
            {
                // A timeout leaves revertValue true, so the row is reset below.
                this.ReportUnableToCommunicateWithSensorError();
            }
            // Reached on a NotEnoughBaudrate error or a timeout.
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                // The fallback is the port's live rate rather than a cached field, because the
                // port rate is what the device was last set to.
                comBaudrateProperty.Value.SetValue(VnCommonDevice.SerialPortBaudrate);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Changes the kind of asynchronous data the device outputs. The cache is updated only
        /// after the device accepts the value.
        /// </summary>
        private void AttemptUpdatingAsyncOutputType(Property asyncOutputTypeProperty)
        {
            // The grid holds the type as int?, matching the integer/label pairs offered for this
            // row.
            int? newOutputType = (int?)asyncOutputTypeProperty.Value.GetValue();
            bool revertValue = true;
            try
            {
                // The lifted cast needs a non-null value. A null selection throws
                // InvalidOperationException, which none of the catches handle.
                VnCommonDevice.SetAsyncDataOutputType((VnDevice.AsyncOutputType)newOutputType, true);
                // The cache keeps the enum form, so a later revert casts it back to int? for the
                // row.
                InSyncAsyncOutputType = (VnDevice.AsyncOutputType?)newOutputType;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Asynchronous Data Output Type changed");
            }
            catch (VnDeviceException vnEx)
            {
                if (vnEx.ErrorCode == VnDevice.ErrorCode.NotEnoughBaudrate)
                {
                    // The message names the chosen type by its description and the current port
                    // rate. Example: at 9600 it reads "...because the baudrate of 9600 is not fast
                    // enough...".
                    this.ReportError("Unable to set async output type of '" + TorteDex.Common.Misc.GetDescription((VnDevice.AsyncOutputType)newOutputType) + "' because the baudrate of " + VnCommonDevice.SerialPortBaudrate + " is not fast enough to supply the larger amount of data. Please try increasing the device's baudrate first.");
                    revertValue = true;
                }
                else
                    throw;
            }
            catch (System.TimeoutException)
            {
                // After a timeout the device state is unknown, and the row is reset to the last
                // value known to be in sync.
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                // The revert casts the cached enum back to int? so the row keeps the type it was
                // created with.
                asyncOutputTypeProperty.Value.SetValue((int?)InSyncAsyncOutputType);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Changes the async output rate in Hz, using the same revert and NotEnoughBaudrate
        /// handling as the output type writer.
        /// </summary>
        private void AttemptUpdatingAsyncOutputDataFrequency(Property asyncOutputDataFreqProperty)
        {
            int? newFreq = (int?)asyncOutputDataFreqProperty.Value.GetValue();
            bool revertValue = true;
            try
            {
                // The cast to int needs a non-null value. A null frequency throws
                // InvalidOperationException, which is not caught here.
                VnCommonDevice.SetAsyncDataOutputFrequency((int)newFreq, true);
                InSyncAsyncOutputDataFreq = newFreq;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Asynchronous Data Output Frequency changed");
            }
            catch (VnDeviceException vnEx)
            {
                if (vnEx.ErrorCode == VnDevice.ErrorCode.NotEnoughBaudrate)
                {
                    // Example: choosing 200 on a 9600 baud port reports "...frequency of 200 Hz
                    // because the baudrate of 9600...".
                    this.ReportError("Unable to set async output frequency of " + newFreq + " Hz because the baudrate of " + VnCommonDevice.SerialPortBaudrate + " is not fast enough to supply the larger amount of data. Please try increasing the device's baudrate first.");
                    revertValue = true;
                }
                else
                    throw;
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                // The revert restores the cached int?, which is null if the last read failed.
                asyncOutputDataFreqProperty.Value.SetValue(InSyncAsyncOutputDataFreq);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes both reference vectors and keeps the edited object as the new cache. Only a
        /// timeout is caught, so any other error propagates with the row unreverted.
        /// </summary>
        private void AttemptUpdatingMagneticAndGravityReferenceVectors(Property magneticAndGravityReferenceVectorsProperty)
        {
            // The value is the whole composite object, because nested edits are routed here with
            // the parent or grandparent row.
            VnMagneticAndGravityReferenceVectors value = magneticAndGravityReferenceVectorsProperty.Value.GetValue() as VnMagneticAndGravityReferenceVectors;
            bool revertValue = true;
            try
            {
                // The device receives plain Vector3 values taken from the grid-side vectors.
                VnCommonDevice.SetMagneticAndGravityReferenceVectors(value.MagRef.GetVector3(), value.AccRef.GetVector3(), true);
                InSyncMagneticAndGravityReferenceVectors = value;
                // The defaults and tolerances are reapplied to the stored object so it matches the
                // shape SyncMagneticAndGravityReferenceVectors builds.
                InSyncMagneticAndGravityReferenceVectors.MagRef.DefaultValues = VnCommonDevice.FactoryDefaultMagneticReferenceVector;
                InSyncMagneticAndGravityReferenceVectors.AccRef.DefaultValues = VnDevice.FactoryDefaultGravityReferenceVector;
                InSyncMagneticAndGravityReferenceVectors.MagRef.MaxAbsoluteDifferenceForSimilarity = MaxDifferenceForEqualForGravityReferenceVector;
                InSyncMagneticAndGravityReferenceVectors.AccRef.MaxAbsoluteDifferenceForSimilarity = MaxDifferenceForEqualForGravityReferenceVector;
                // Pushing the same object back, under the guard, makes the grid show the object
                // with its reapplied defaults.
                IsRevertingPropertyValue = true;
                magneticAndGravityReferenceVectorsProperty.Value.SetValue(InSyncMagneticAndGravityReferenceVectors);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Magnetic and Gravity Reference Vectors changed");
            }
            catch (TimeoutException)
            {
                // The revert below puts the previously cached object back into the row.
                this.ReportUnableToCommunicateWithSensorError();
            }
            // revertValue stays true whenever the device call or a later step in the try threw a
            // TimeoutException.
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                magneticAndGravityReferenceVectorsProperty.Value.SetValue(InSyncMagneticAndGravityReferenceVectors);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the reference model flags, recalculation threshold, year and location, converting
        /// each flag to a byte of 1 or 0.
        /// </summary>
        private void AttemptUpdatingReferenceVectorConfiguration(Property referenceVectorConfigurationProperty)
        {
            VnReferenceVectorConfiguration value = referenceVectorConfigurationProperty.Value.GetValue() as VnReferenceVectorConfiguration;
            bool revertValue = true;
            try
            {
                // Example: UseMagModel true and UseGravityModel false are sent as bytes 1 and 0,
                // the inverse of the == 1 test in the sync.
                VnCommonDevice.SetReferenceVectorConfiguration(value.UseMagModel ? (byte)1 : (byte)0, value.UseGravityModel ? (byte)1 : (byte)0, value.RecalcThreshold, value.Year, value.LatitudeLongitudeAltitude.GetVector3(), true);
                InSyncReferenceVectorConfiguration = value;
                // The location default is reapplied on the stored object, as the sync does when
                // wrapping the vector.
                InSyncReferenceVectorConfiguration.LatitudeLongitudeAltitude.DefaultValues = VnCommonDevice.FactoryDefaultLatitudeLongitudeAltitude;
                // The tolerance set here, 1e-7, is smaller than the 1e-6 that
                // SyncReferenceVectorConfiguration assigns.
                InSyncReferenceVectorConfiguration.LatitudeLongitudeAltitude.MaxAbsoluteDifferenceForSimilarity = 0.0000001;
                IsRevertingPropertyValue = true;
                referenceVectorConfigurationProperty.Value.SetValue(InSyncReferenceVectorConfiguration);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Reference Vector Configuration changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                referenceVectorConfigurationProperty.Value.SetValue(InSyncReferenceVectorConfiguration);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the reference frame rotation as a direction cosine matrix built from the edited
        /// 3x3 matrix.
        /// </summary>
        private void AttemptUpdatingReferenceFrameRotation(Property referenceFrameRotationProperty)
        {
            var value = referenceFrameRotationProperty.Value.GetValue() as Matrix3x3;
            bool revertValue = true;
            try
            {
                // The grid's Matrix3x3 is converted to a matrix and then to a Dcm, reversing the
                // conversion done when syncing.
                VnCommonDevice.SetReferenceFrameRotation(new Dcm(value.GetMatrix()), true);
                InSyncReferenceFrameRotation = value;
                IsRevertingPropertyValue = true;
                // The same edited object is pushed back under the guard so the row and the cache
                // hold one instance.
                referenceFrameRotationProperty.Value.SetValue(value);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Reference Frame Rotation changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                referenceFrameRotationProperty.Value.SetValue(InSyncReferenceFrameRotation);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the older GPS register layout through the Vn200 class. A device of another type
        /// makes the as-cast null.
        /// </summary>
        private void AttemptUpdatingOldStyleGpsConfiguration(Property gpsConfigurationProperty)
        {
            Vn200GpsConfigurationPreFirmware1_0 value = gpsConfigurationProperty.Value.GetValue() as Vn200GpsConfigurationPreFirmware1_0;
            bool revertValue = true;
            try
            {
                (VnCommonDevice as Vn200).SetGpsConfiguration_PreFirmware1_0(value.Mode, value.NmeaSerial1, value.NmeaSerial2, value.NmeaRate, true);
                // The edited object becomes the cache unchanged, since this type carries no
                // factory-default vectors.
                this.InSyncGpsConfigurationPreFirmware10 = value;
                IsRevertingPropertyValue = true;
                gpsConfigurationProperty.Value.SetValue(InSyncGpsConfigurationPreFirmware10);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " GPS Configuration changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                gpsConfigurationProperty.Value.SetValue(InSyncGpsConfigurationPreFirmware10);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the gyro basic tuning, then rebuilds the cached object around the edited vectors
        /// with fresh factory default vectors.
        /// </summary>
        private void AttemptUpdatingVpeGyroBasicTuning(Property vpeGyroBasicTuningProperty)
        {
            VnVpeGyroscopeBasicTuning value = vpeGyroBasicTuningProperty.Value.GetValue() as VnVpeGyroscopeBasicTuning;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetVpeGyroBasicTuning(value.AngularWalkVariance.GetVector3(), value.BaseTuning.GetVector3(), value.AdaptiveTuning.GetVector3(), true);
                // Rebuilding attaches a new set of whole-object defaults. The edited vectors
                // themselves are reused, not copied.
                InSyncVpeGyroBasicTuning = new VnVpeGyroscopeBasicTuning(value.AngularWalkVariance, value.BaseTuning, value.AdaptiveTuning, new VectorXyz(VnCommonDevice.FactoryDefaultGyroAngularWalk), new VectorXyz(VnCommonDevice.FactoryDefaultGyroBaseTuning), new VectorXyz(VnCommonDevice.FactoryDefaultGyroAdaptiveTuning));
                // Per-vector defaults are reassigned on the reused vectors so each one again
                // compares against its own factory value.
                InSyncVpeGyroBasicTuning.AngularWalkVariance.DefaultValues = VnCommonDevice.FactoryDefaultGyroAngularWalk;
                InSyncVpeGyroBasicTuning.BaseTuning.DefaultValues = VnCommonDevice.FactoryDefaultGyroBaseTuning;
                InSyncVpeGyroBasicTuning.AdaptiveTuning.DefaultValues = VnCommonDevice.FactoryDefaultGyroAdaptiveTuning;
                IsRevertingPropertyValue = true;
                vpeGyroBasicTuningProperty.Value.SetValue(InSyncVpeGyroBasicTuning);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " VPE Gyro Basic Tuning changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                vpeGyroBasicTuningProperty.Value.SetValue(InSyncVpeGyroBasicTuning);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the angular walk variance scalar and the three variance vectors, then reapplies
        /// the vectors' factory defaults on the kept object.
        /// </summary>
        private void AttemptUpdatingFilterMeasurementsVarianceParameters(Property filterMeasVarParamsProperty)
        {
            VnFilterMeasurementsVarianceParameters value = filterMeasVarParamsProperty.Value.GetValue() as VnFilterMeasurementsVarianceParameters;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetFilterMeasurementsVarianceParameters(value.AngularWalkVariance, value.AngularVariance.GetVector3(), value.MagneticVariance.GetVector3(), value.AccelerationVariance.GetVector3(), true);
                // The edited object becomes the cache. Its vectors have their defaults reset just
                // below.
                InSyncFilterMeasVarParams = value;
                InSyncFilterMeasVarParams.AngularVariance.DefaultValues = VnCommonDevice.FactoryDefaultAngularRateVariance;
                InSyncFilterMeasVarParams.MagneticVariance.DefaultValues = VnCommonDevice.FactoryDefaultMagneticVariance;
                InSyncFilterMeasVarParams.AccelerationVariance.DefaultValues = VnCommonDevice.FactoryDefaultAccelerationVariance;
                IsRevertingPropertyValue = true;
                filterMeasVarParamsProperty.Value.SetValue(InSyncFilterMeasVarParams);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Filter Measurements Variance Parameters changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                filterMeasVarParamsProperty.Value.SetValue(InSyncFilterMeasVarParams);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the communication protocol settings. The integer count and status fields are cast
        /// back to the device enums.
        /// </summary>
        private void AttemptUpdatingCommunicationProtocolControl(Property communicationProtocolControlProperty)
        {
            VnDeviceCommProtocolControl value = communicationProtocolControlProperty.Value.GetValue() as VnDeviceCommProtocolControl;
            bool revertValue = true;
            try
            {
                // The serial and SPI count and status values travel as ints in the grid and become
                // CountMode and StatusMode here.
                VnCommonDevice.SetCommunicationProtocolControl((VnDevice.CountMode)value.SerialCount, (VnDevice.StatusMode)value.SerialStatus, (VnDevice.CountMode)value.SpiCount, (VnDevice.StatusMode)value.SpiStatus, value.SerialChecksum, value.SpiChecksum, value.ErrorMode, true);
                InSyncCommProtocolControl = value;
                IsRevertingPropertyValue = true;
                communicationProtocolControlProperty.Value.SetValue(value);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Communication Protocol Control changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                communicationProtocolControlProperty.Value.SetValue(InSyncCommProtocolControl);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes one binary output register, with the slot taken from the row's Tag. The Vn100
        /// branch fills only the common, IMU and attitude groups, while the Vn200/Vn300 branch also
        /// fills the time, GPS and INS groups.
        /// </summary>
        private void AttemptUpdatingBinaryOutputControl(Property binaryOutputControlProperty)
        {
            if (VnCommonDevice.IsVn100)
            {
                // A failed as-cast or an empty row gives null, in which case nothing is written.
                var control = (binaryOutputControlProperty.Value.GetValue() as Vn100BinaryOutputControl);
                var revertValue = true;
                // Tag holds the zero-based slot set in PopulatePropertyGrid; example: Tag 1 means
                // cache index 1 and register 2.
                var id = (int)binaryOutputControlProperty.Tag;
                try
                {
                    // Only a non-empty control is written, since an empty row has no configuration
                    // to send.
                    if (control != null)
                    {
                        // The control's group fields are cast to the config's flag enums one by
                        // one, and the rate divisor is copied as is.
                        BinaryOutputConfig newConfig = new BinaryOutputConfig()
                        {
                            AsyncMode = (BinaryOutputConfig.AsyncModeOption)control.AsyncMode,
                            RateDivisor = control.RateDivisor,
                            CommonGroup = (BinaryOutputConfig.CommonGroupOptions)control.CommonGroup,
                            ImuGroup = (BinaryOutputConfig.ImuGroupOptions)control.ImuGroup,
                            AttitudeGroup = (BinaryOutputConfig.AttitudeGroupOptions)control.AttitudeGroup
                        };
                        // Registers are numbered from 1, so the slot is shifted by one.
                        VnCommonDevice.SetBinaryOutputConfiguration(id + 1, newConfig, true);
                        // Sync brings the control's fields in line with the config just written
                        // before it becomes the row's value.
                        control.Sync(newConfig);
                        // The cache stores the config object, not the control, matching what
                        // SyncBinaryOutputControl reads.
                        InSyncBinaryOutputConfig[id] = newConfig;
                        IsRevertingPropertyValue = true;
                        binaryOutputControlProperty.Value.SetValue(control);
                        IsRevertingPropertyValue = false;
                        revertValue = false;
                        _statusBarNotify.UpdateStatusBar(_sensor.Name + string.Format(" Binary Output Register {0} changed", id + 1));
                    }
                }
                catch (TimeoutException)
                {
                    this.ReportUnableToCommunicateWithSensorError();
                }
                catch (VnDeviceException Vex)
                {
                    // The device reports too much data for the baudrate as NotEnoughBaudrate. That
                    // case is reported here, and any other device error is rethrown.
                    if (Vex.ErrorCode == VnDevice.ErrorCode.NotEnoughBaudrate)
                    {
                        SimpleErrorReporter.ReportSimpleError(this, "The sensor reported that there is too much data to output at the given baudrate. Please try either increasing the connected baudrate or removing some of the data output options.");
                    }
                    else
                        throw;
                }
                // Reverting a binary output resets the control's fields from the cached config
                // instead of replacing the row's value.
                if (revertValue)
                {
                    IsRevertingPropertyValue = true;
                    // The control is re-synced to the last config known to be in the device for
                    // this slot.
                    control.Sync(InSyncBinaryOutputConfig[id]);
                    IsRevertingPropertyValue = false;
                }
            }
            else if (VnCommonDevice.IsVn200 || VnCommonDevice.IsVn300)
            {
                // Vn300 uses the same Vn200 control type, so one branch serves both models.
                var control = (binaryOutputControlProperty.Value.GetValue() as Vn200BinaryOutputControl);
                var revertValue = true;
                var id = (int)binaryOutputControlProperty.Tag;
                try
                {
                    if (control != null)
                    {
                        // Compared with the Vn100 branch, the time, GPS and INS group fields are
                        // also copied into the config.
                        BinaryOutputConfig newConfig = new BinaryOutputConfig()
                        {
                            AsyncMode = (BinaryOutputConfig.AsyncModeOption)control.AsyncMode,
                            RateDivisor = control.RateDivisor,
                            CommonGroup = (BinaryOutputConfig.CommonGroupOptions)control.CommonGroup,
                            TimeGroup = (BinaryOutputConfig.TimeGroupOptions)control.TimeGroup,
                            ImuGroup = (BinaryOutputConfig.ImuGroupOptions)control.ImuGroup,
                            GpsGroup = (BinaryOutputConfig.GpsGroupOptions)control.GpsGroup,
                            AttitudeGroup = (BinaryOutputConfig.AttitudeGroupOptions)control.AttitudeGroup,
                            InsGroup = (BinaryOutputConfig.InsGroupOptions)control.InsGroup
                        };
                        // The same slot-to-register shift as the Vn100 branch: slot 0 writes
                        // register 1.
                        VnCommonDevice.SetBinaryOutputConfiguration(id + 1, newConfig, true);
                        control.Sync(newConfig);
                        InSyncBinaryOutputConfig[id] = newConfig;
                        IsRevertingPropertyValue = true;
                        binaryOutputControlProperty.Value.SetValue(control);
                        IsRevertingPropertyValue = false;
                        revertValue = false;
                        _statusBarNotify.UpdateStatusBar(_sensor.Name + string.Format(" Binary Output Register {0} changed", id + 1));
                    }
                }
                catch (TimeoutException)
                {
                    this.ReportUnableToCommunicateWithSensorError();
                }
                catch (VnDeviceException Vex)
                {
                    // The same NotEnoughBaudrate handling as the Vn100 branch; other device errors
                    // propagate.
                    if (Vex.ErrorCode == VnDevice.ErrorCode.NotEnoughBaudrate)
                    {
                        SimpleErrorReporter.ReportSimpleError(this, "The sensor reported that there is too much data to output at the given baudrate. Please try either increasing the connected baudrate or removing some of the data output options.");
                    }
                    else
                        throw;
                }
                // The revert again re-syncs the control from the cached slot config.
                if (revertValue)
                {
                    IsRevertingPropertyValue = true;
                    control.Sync(InSyncBinaryOutputConfig[id]);
                    IsRevertingPropertyValue = false;
                }
            }
        }
        /// <summary>
        /// Writes the magnetometer advanced tuning, then rebuilds the cache around the edited
        /// values with a full set of factory defaults.
        /// </summary>
        private void AttemptUpdatingVpeMagnetometerAdvancedTuning(Property vpeMagAdvancedTuningProperty)
        {
            VnVpeAdvancedTuning value = vpeMagAdvancedTuningProperty.Value.GetValue() as VnVpeAdvancedTuning;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetVpeMagnetometerAdvancedTuning(value.MinimumFiltering.GetVector3(), value.MaximumFiltering.GetVector3(), value.MaximumAdaptionRate, value.DisturbanceWindow, value.MaximumTuning, true);
                // The scalars are copied from the edited object, and the min and max filtering
                // vectors are reused.
                this.InSyncVpeMagnetometerAdvancedTuning = new VnVpeAdvancedTuning(value.MinimumFiltering, value.MaximumFiltering, value.MaximumAdaptionRate, value.DisturbanceWindow, value.MaximumTuning,
                    new VectorXyz(VnCommonDevice.FactoryDefaultMagnetometerMinFiltering), new VectorXyz(VnCommonDevice.FactoryDefaultMagnetometerMaxFiltering), VnCommonDevice.FactoryDefaultMagnetometerMaxAdaptRate, VnCommonDevice.FactoryDefaultMagnetometerDisturbanceWindow, VnCommonDevice.FactoryDefaultMagnetometerMaxTuning);
                // Only the two vectors have per-vector defaults, so only those are reassigned. The
                // scalar defaults travel in the constructor.
                this.InSyncVpeMagnetometerAdvancedTuning.MinimumFiltering.DefaultValues = VnCommonDevice.FactoryDefaultMagnetometerMinFiltering;
                this.InSyncVpeMagnetometerAdvancedTuning.MaximumFiltering.DefaultValues = VnCommonDevice.FactoryDefaultMagnetometerMaxFiltering;
                IsRevertingPropertyValue = true;
                vpeMagAdvancedTuningProperty.Value.SetValue(InSyncVpeMagnetometerAdvancedTuning);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " VPE Magnetometer Advanced Tuning changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                vpeMagAdvancedTuningProperty.Value.SetValue(InSyncVpeMagnetometerAdvancedTuning);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Mirrors the magnetometer advanced tuning writer with the accelerometer register and
        /// factory values.
        /// </summary>
        private void AttemptUpdatingVpeAccelerometerAdvancedTuning(Property vpeAccelAdvancedTuningProperty)
        {
            VnVpeAdvancedTuning value = vpeAccelAdvancedTuningProperty.Value.GetValue() as VnVpeAdvancedTuning;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetVpeAccelerometerAdvancedTuning(value.MinimumFiltering.GetVector3(), value.MaximumFiltering.GetVector3(), value.MaximumAdaptionRate, value.DisturbanceWindow, value.MaximumTuning, true);
                // The rebuilt object takes the device's accelerometer factory vectors and scalars
                // as its whole-object defaults.
                InSyncVpeAccelAdvancedTuning = new VnVpeAdvancedTuning(value.MinimumFiltering, value.MaximumFiltering, value.MaximumAdaptionRate, value.DisturbanceWindow, value.MaximumTuning,
                    new VectorXyz(VnCommonDevice.FactoryDefaultAccelerometerMinFiltering), new VectorXyz(VnCommonDevice.FactoryDefaultAccelerometerMaxFiltering), VnCommonDevice.FactoryDefaultAccelerometerMaxAdaptRate, VnCommonDevice.FactoryDefaultAccelerometerDisturbanceWindow, VnCommonDevice.FactoryDefaultAccelerometerMaxTuning);
                InSyncVpeAccelAdvancedTuning.MinimumFiltering.DefaultValues = VnCommonDevice.FactoryDefaultAccelerometerMinFiltering;
                InSyncVpeAccelAdvancedTuning.MaximumFiltering.DefaultValues = VnCommonDevice.FactoryDefaultAccelerometerMaxFiltering;
                IsRevertingPropertyValue = true;
                vpeAccelAdvancedTuningProperty.Value.SetValue(InSyncVpeAccelAdvancedTuning);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " VPE Accelerometer Advanced Tuning changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                vpeAccelAdvancedTuningProperty.Value.SetValue(InSyncVpeAccelAdvancedTuning);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the magnetometer hard/soft iron compensation matrix and bias vector, and keeps a
        /// rebuilt copy as the cache.
        /// </summary>
        private void AttemptUpdatingMagnetometerCompensation(Property magHsiProperty)
        {
            var value = magHsiProperty.Value.GetValue() as VnMagnetometerCompensation;
            var revertValue = true;
            try
            {
                // The MagHsiSet handler is detached while this write runs, so the cache and grid
                // here are updated only by the steps below.
                VnCommonDevice.MagHsiSet -= VnSensorMagnetometerCompensationSet;
                VnCommonDevice.SetMagnetometerCompensation(value.C.GetMatrix(), value.B.GetVector3(), true);
                // A new compensation object is built around the edited matrix and vector, so the
                // cache and the edited object are separate wrappers.
                this.InSyncMagnetometerCompensation = new VnMagnetometerCompensation(value.C, value.B);
                // The bias default is the zero vector, the same as in
                // SyncMagnetometerCompensation.
                InSyncMagnetometerCompensation.B.DefaultValues = new Vector3(0.0, 0.0, 0.0);
                IsRevertingPropertyValue = true;
                magHsiProperty.Value.SetValue(InSyncMagnetometerCompensation);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Magnetic Compensation changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            // Reattached after the try, so the handler is restored both after success and after a
            // caught timeout.
            VnCommonDevice.MagHsiSet += VnSensorMagnetometerCompensationSet;
            // A timeout leaves the cached compensation in place, and the row is reset to it.
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                magHsiProperty.Value.SetValue(InSyncMagnetometerCompensation);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Handles compensation values reported by the device. The cache is always updated, but the
        /// grid only when called on the grid's own thread.
        /// </summary>
        private void VnSensorMagnetometerCompensationSet(object source, VnDevice.MagHsiSetEventArgs args)
        {
            // The bias vector is built without a default, and the zero default is assigned on the
            // next line.
            InSyncMagnetometerCompensation = new VnMagnetometerCompensation(new Matrix3x3(args.C), new VectorXyz(new Vector3(args.B)));
            InSyncMagnetometerCompensation.B.DefaultValues = new Vector3(0.0, 0.0, 0.0);
            // When a thread switch would be needed the method returns early, leaving only the
            // cache updated until the grid is next refreshed.
            if (this._propertyGrid.InvokeRequired)
                return;
            IsRevertingPropertyValue = true;
            // The row object is null on devices without magnetometer compensation, so the grid
            // update is skipped there.
            if (_magnetometerCompensationProperty != null)
                _magnetometerCompensationProperty.Value.SetValue(InSyncMagnetometerCompensation);
            IsRevertingPropertyValue = false;
            // A repopulate is requested so other rows that depend on the new compensation are
            // rebuilt from the cache.
            OnRepopulatePropertyGridRequired();
        }
        /// <summary>
        /// Writes the synchronization settings, with the integer mode fields cast back to the
        /// device enums.
        /// </summary>
        private void AttemptUpdatingSyncControl(Property syncControlProperty)
        {
            VnDeviceSyncControl value = syncControlProperty.Value.GetValue() as VnDeviceSyncControl;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetSynchronizationControl((VnDevice.SyncInMode)value.SyncInMode, value.SyncInEdge, value.SyncInSkipFactor, (VnDevice.SyncOutMode)value.SyncOutMode, value.SyncOutPolarity, value.SyncOutSkipFactor, value.SyncOutPulseWidth, true);
                InSyncSyncControl = value;
                // The model flags are set on the stored object as in SyncSynchronizationControl,
                // since the edited object may not carry them.
                InSyncSyncControl.IsVn100 = VnCommonDevice.IsVn100;
                InSyncSyncControl.IsVn200 = VnCommonDevice.IsVn200;
                InSyncSyncControl.IsVn300 = VnCommonDevice.IsVn300;
                IsRevertingPropertyValue = true;
                syncControlProperty.Value.SetValue(InSyncSyncControl);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Synchronoization Control changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                syncControlProperty.Value.SetValue(InSyncSyncControl);
                IsRevertingPropertyValue = false;
            }
        }
		/// <summary>
		/// Writes all ten IMU filtering fields in one call and keeps the edited object as the
		/// cache.
		/// </summary>
		private void AttemptUpdatingImuFilteringConfiguration(Property imuFilteringConfigurationProperty)
		{
            VnImuFilteringConfiguration value = imuFilteringConfigurationProperty.Value.GetValue() as VnImuFilteringConfiguration;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetImuFilteringConfiguration(value.MagWindowSize, value.AccelWindowSize, value.GyroWindowSize, value.TempWindowSize, value.PresWindowSize, value.MagFilterMode, value.AccelFilterMode, value.GyroFilterMode, value.TempFilterMode, value.PresFilterMode, true);
                InSyncImuFilteringConfiguration = value;
                IsRevertingPropertyValue = true;
                imuFilteringConfigurationProperty.Value.SetValue(InSyncImuFilteringConfiguration);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " IMU Filtering Configuration changed");
            }
            catch (TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                imuFilteringConfigurationProperty.Value.SetValue(InSyncImuFilteringConfiguration);
                IsRevertingPropertyValue = false;
            }
		}
		/// <summary>
		/// Writes the integration frame and the two compensation options, then keeps the edited
		/// object as the cache.
		/// </summary>
		private void AttemptUpdatingDeltaThetaAndDeltaVelocityConfiguration(Property deltaConfigurationProperty)
		{
			VnDeltaThetaAndDeltaVelocityConfiguration value = deltaConfigurationProperty.Value.GetValue() as VnDeltaThetaAndDeltaVelocityConfiguration;
			bool revertValue = true;
			try
			{
				VnCommonDevice.SetDeltaThetaAndDeltaVelocityConfiguration(value.IntegrationFrame, value.GyroCompensation, value.AccelCompensation, true);
                InSyncDeltaThetaAndDeltaVelocityConfiguration = value;
				IsRevertingPropertyValue = true;
				deltaConfigurationProperty.Value.SetValue(InSyncDeltaThetaAndDeltaVelocityConfiguration);
				IsRevertingPropertyValue = false;
				revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Delta Theta and Delta Velocity Configuration changed");
			}
			catch (TimeoutException)
			{
                this.ReportUnableToCommunicateWithSensorError();
			}
			if (revertValue)
			{
				IsRevertingPropertyValue = true;
				deltaConfigurationProperty.Value.SetValue(InSyncDeltaThetaAndDeltaVelocityConfiguration);
				IsRevertingPropertyValue = false;
			}
		}
        /// <summary>
        /// Writes the VPE enable flag and modes. The grid then gets a fresh copy built from the
        /// cache, so the row and the cache do not share one instance.
        /// </summary>
        private void AttemptUpdatingVpeBasicControl(Property vpeBasicControlProperty)
        {
            VnVpeBasicControl value = vpeBasicControlProperty.Value.GetValue() as VnVpeBasicControl;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetVpeBasicControl(value.Enabled, value.HeadingMode, value.FilteringMode, value.TuningMode, true);
                InSyncVpeBasicControl = value;
                IsRevertingPropertyValue = true;
                // The copy is built with the device, like the synced object, so it carries the
                // same model context.
                vpeBasicControlProperty.Value.SetValue(new VnVpeBasicControl(InSyncVpeBasicControl.Enabled, InSyncVpeBasicControl.HeadingMode, InSyncVpeBasicControl.FilteringMode, InSyncVpeBasicControl.TuningMode, VnCommonDevice));
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " VPE Basic Control changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                // The revert also builds a fresh copy, from the cached fields, rather than handing
                // over the cached object itself.
                vpeBasicControlProperty.Value.SetValue(new VnVpeBasicControl(InSyncVpeBasicControl.Enabled, InSyncVpeBasicControl.HeadingMode, InSyncVpeBasicControl.FilteringMode, InSyncVpeBasicControl.TuningMode, VnCommonDevice));
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the velocity compensation settings through the Vn100 class and, like the VPE
        /// basic writer, gives the grid a fresh copy.
        /// </summary>
        private void AttemptUpdatingVelocityCompensationControl(Property velocityCompensationControlProperty)
        {
            VnVelocityCompensationControl value = velocityCompensationControlProperty.Value.GetValue() as VnVelocityCompensationControl;
            bool revertValue = true;
            try
            {
                (VnCommonDevice as Vn100).SetVelocityCompenstationControl(value.Mode, value.VelocityTuning, value.RateTuning, true);
                InSyncVelocityCompensationControl = value;
                IsRevertingPropertyValue = true;
                // A new object is built from the cached mode and tunings so the grid row and the
                // cache stay separate instances.
                velocityCompensationControlProperty.Value.SetValue(new VnVelocityCompensationControl(InSyncVelocityCompensationControl.Mode, InSyncVelocityCompensationControl.VelocityTuning, InSyncVelocityCompensationControl.RateTuning));
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Velocity Compensation Control changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                velocityCompensationControlProperty.Value.SetValue(new VnVelocityCompensationControl(InSyncVelocityCompensationControl.Mode, InSyncVelocityCompensationControl.VelocityTuning, InSyncVelocityCompensationControl.RateTuning));
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the magnetometer basic tuning and rebuilds the cache around the edited vectors
        /// with factory defaults, the same finish ResyncVpeMagnetometerTuning applies.
        /// </summary>
        private void AttemptUpdatingVpeMagnetometerBasicTuning(Property vpeMagBasicTuningProperty)
        {
            VnVpeBasicTuning value = vpeMagBasicTuningProperty.Value.GetValue() as VnVpeBasicTuning;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetVpeMagnetometerBasicTuning(value.BaseTuning.GetVector3(), value.AdaptiveTuning.GetVector3(), value.AdaptiveFiltering.GetVector3(), true);
                // The base tuning default comes from the device instance, and the adaptive
                // defaults come from VnDevice statics, as in the sync.
                InSyncVpeMagBasicTuning = new VnVpeBasicTuning(value.BaseTuning, value.AdaptiveTuning, value.AdaptiveFiltering,
                    new VectorXyz(VnCommonDevice.FactoryDefaultVpeMagnetometerBaseTuning), new VectorXyz(VnDevice.FactoryDefaultMagnetometerAdaptiveTuning), new VectorXyz(VnDevice.FactoryDefaultMagnetometerAdaptiveFiltering));
                InSyncVpeMagBasicTuning.BaseTuning.DefaultValues = VnCommonDevice.FactoryDefaultVpeMagnetometerBaseTuning;
                InSyncVpeMagBasicTuning.AdaptiveTuning.DefaultValues = VnDevice.FactoryDefaultMagnetometerAdaptiveTuning;
                InSyncVpeMagBasicTuning.AdaptiveFiltering.DefaultValues = VnDevice.FactoryDefaultMagnetometerAdaptiveFiltering;
                IsRevertingPropertyValue = true;
                vpeMagBasicTuningProperty.Value.SetValue(InSyncVpeMagBasicTuning);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " VPE Magnetometer Basic Tuning changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                vpeMagBasicTuningProperty.Value.SetValue(InSyncVpeMagBasicTuning);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the accelerometer gain through the Vn100 class. On success the row already shows
        /// the chosen value, so nothing is pushed back.
        /// </summary>
        private void AttemptUpdatingAccelerometerGain(Property accelGainProperty)
        {
            // The row type is the nullable gain enum, so the value unboxes straight to it.
            TorteDex.Devices.Vn100.AccelGain? newAccelGain = (TorteDex.Devices.Vn100.AccelGain?)accelGainProperty.Value.GetValue();
            bool revertValue = true;
            try
            {
                (VnCommonDevice as Vn100).SetAccelerometerGain(newAccelGain.Value, true);
                // The cache takes the nullable value, which is what a later revert restores.
                InSyncAccelerometerGain = newAccelGain;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Accelerometer Gain changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                accelGainProperty.Value.SetValue(InSyncAccelerometerGain);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the GPS antenna offset and keeps the edited vector, resetting its default to the
        /// Vn200 factory offset.
        /// </summary>
        private void AttemptUpdatingGpsAntennaOffset(Property gpsAntennaOffsetProperty)
        {
            VectorXyz value = gpsAntennaOffsetProperty.Value.GetValue() as VectorXyz;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetGpsAntennaOffset(value.GetVector3(), true);
                InSyncGpsAntennaOffset = value;
                // The default is reapplied on the edited vector so it compares against the factory
                // offset again.
                InSyncGpsAntennaOffset.DefaultValues = Vn200.FactoryDefaultGpsAntennaOffset;
                IsRevertingPropertyValue = true;
                gpsAntennaOffsetProperty.Value.SetValue(InSyncGpsAntennaOffset);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " GPS Antenna Offset changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                gpsAntennaOffsetProperty.Value.SetValue(InSyncGpsAntennaOffset);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the second antenna's position and uncertainty through the Vn300 class. The edited
        /// object is cached unchanged.
        /// </summary>
        private void AttemptUpdatingGpsCompassBaselineConfiguration(Property gpsCompassBaselineConfigurationProperty)
        {
            Vn300GpsCompassBaselineConfiguration value = gpsCompassBaselineConfigurationProperty.Value.GetValue() as Vn300GpsCompassBaselineConfiguration;
            bool revertValue = true;
            try
            {
                (VnCommonDevice as TorteDex.Devices.Vn300).SetGpsCompassBaselineConfiguration(value.Position.GetVector3(), value.Uncertainty.GetVector3(), true);
                InSyncGpsCompassBaselineConfiguration = value;
                IsRevertingPropertyValue = true;
                gpsCompassBaselineConfigurationProperty.Value.SetValue(InSyncGpsCompassBaselineConfiguration);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " GPS Compass Baseline Configuration changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                gpsCompassBaselineConfigurationProperty.Value.SetValue(InSyncGpsCompassBaselineConfiguration);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the start-up gyro, accelerometer and pressure biases, then restores the two
        /// vector defaults on the kept object.
        /// </summary>
        private void AttemptUpdatingStartupFilterBiasEstimate(Property startupFilterBiasEstimateProperty)
        {
            VnStartupFilterBiasEstimate value = startupFilterBiasEstimateProperty.Value.GetValue() as VnStartupFilterBiasEstimate;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetStartupFilterBiasEstimate(value.GyroBias.GetVector3(), value.AccelBias.GetVector3(), value.PressureBias, true);
                InSyncStartupFilterBiasEstimate = value;
                // The Vn200 factory biases are reapplied whatever the model, matching the sync.
                InSyncStartupFilterBiasEstimate.GyroBias.DefaultValues = Vn200.FactoryDefaultGyroBias;
                InSyncStartupFilterBiasEstimate.AccelBias.DefaultValues = Vn200.FactoryDefaultAccelBias;
                IsRevertingPropertyValue = true;
                startupFilterBiasEstimateProperty.Value.SetValue(InSyncStartupFilterBiasEstimate);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Startup Filter Bias Estimate changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                startupFilterBiasEstimateProperty.Value.SetValue(InSyncStartupFilterBiasEstimate);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the indoor heading maximum rate error. Like the gain writer, it pushes nothing
        /// back on success.
        /// </summary>
        private void AttemptUpdatingIndoorHeadingModeControl(Property indoorHeadingModeProperty)
        {
            float? newIndoorHeadingModeMaxError = (float?)indoorHeadingModeProperty.Value.GetValue();
            bool revertValue = true;
            try
            {
                // The cast to float needs a value. A null entry throws InvalidOperationException,
                // which is not among the caught exceptions.
                VnCommonDevice.SetIndoorHeadingModeControl((float)newIndoorHeadingModeMaxError, true);
                this.InSyncIndoorHeadingModeControlMaxRateError = newIndoorHeadingModeMaxError;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Indoor Heading Mode Control changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                indoorHeadingModeProperty.Value.SetValue(InSyncIndoorHeadingModeControlMaxRateError);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the newer GPS mode and PPS source through the Vn200 class and caches the edited
        /// object.
        /// </summary>
        private void AttemptUpdatingGpsConfiguration(Property gpsConfigurationProperty)
        {
            Vn200GpsConfiguration value = gpsConfigurationProperty.Value.GetValue() as Vn200GpsConfiguration;
            bool revertValue = true;
            try
            {
                (VnCommonDevice as Vn200).SetGpsConfiguration(value.Mode, value.PpsSource, true);
                InSyncGpsConfiguration = value;
                IsRevertingPropertyValue = true;
                gpsConfigurationProperty.Value.SetValue(InSyncGpsConfiguration);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " GPS Configuration changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                gpsConfigurationProperty.Value.SetValue(InSyncGpsConfiguration);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the hard/soft iron estimator settings and caches a rebuilt object that carries
        /// the device.
        /// </summary>
        private void AttemptUpdatingMagnetometerCalibrationControl(Property magnetometerCalibrationControlProperty)
        {
            VnMagnetometerCalibrationControl value = magnetometerCalibrationControlProperty.Value.GetValue() as VnMagnetometerCalibrationControl;
            bool revertValue = true;
            try
            {
                // The integer output mode from the grid list is cast back to VnDevice.HsiOutput
                // for the device call.
                VnCommonDevice.SetMagnetometerBasicCalibrationControl(value.HsiMode, (VnDevice.HsiOutput)value.HsiOutput, value.ConvergeRate, true);
                // Rebuilding with the device gives the cache the same shape
                // SyncMagnetometerCalibrationControl produces.
                InSyncMagnetometerCalibrationControl = new VnMagnetometerCalibrationControl(value.HsiMode, value.HsiOutput, value.ConvergeRate, VnCommonDevice);
                IsRevertingPropertyValue = true;
                magnetometerCalibrationControlProperty.Value.SetValue(InSyncMagnetometerCalibrationControl);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Magnetometer Calibration Control changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                magnetometerCalibrationControlProperty.Value.SetValue(InSyncMagnetometerCalibrationControl);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the INS basic register with the model-specific flag. The byte the model does not
        /// use is written as 0.
        /// </summary>
        private void AttemptUpdatingInsBasicConfiguration(Property insBasicConfigurationProperty)
        {
            if (VnCommonDevice.IsVn200)
            {
                var value = insBasicConfigurationProperty.Value.GetValue() as VnInsBasicConfiguration;
                bool revertValue = true;
                try
                {
                    // Example: a Vn200 with scenario 2 and AHRS aiding on writes bytes (2, 1, 0).
                    VnCommonDevice.SetInsBasicConfiguration((byte)value.Scenario, (byte)(value.AhrsAiding ? 1 : 0), (byte)0, true);
                    InSyncInsBasicConfiguration = value;
                    IsRevertingPropertyValue = true;
                    insBasicConfigurationProperty.Value.SetValue(InSyncInsBasicConfiguration);
                    IsRevertingPropertyValue = false;
                    revertValue = false;
                    _statusBarNotify.UpdateStatusBar(_sensor.Name + " INS Basic Configuration changed");
                }
                catch (System.TimeoutException)
                {
                    this.ReportUnableToCommunicateWithSensorError();
                }
                if (revertValue)
                {
                    IsRevertingPropertyValue = true;
                    insBasicConfigurationProperty.Value.SetValue(InSyncInsBasicConfiguration);
                    IsRevertingPropertyValue = false;
                }
            }
            else
            {
                // Any model other than Vn200 is treated as using the Vn300 layout.
                var value = insBasicConfigurationProperty.Value.GetValue() as Vn300InsBasicConfiguration;
                bool revertValue = true;
                try
                {
                    // Example: scenario 2 with baseline estimation on writes bytes (2, 0, 1).
                    VnCommonDevice.SetInsBasicConfiguration((byte)value.Scenario, (byte)0, (byte)(value.EstBaseline ? 1 : 0), true);
                    InSync300InsBasicConfiguration = value;
                    IsRevertingPropertyValue = true;
                    insBasicConfigurationProperty.Value.SetValue(InSync300InsBasicConfiguration);
                    IsRevertingPropertyValue = false;
                    revertValue = false;
                    _statusBarNotify.UpdateStatusBar(_sensor.Name + " INS Basic Configuration changed");
                }
                catch (System.TimeoutException)
                {
                    this.ReportUnableToCommunicateWithSensorError();
                }
                if (revertValue)
                {
                    IsRevertingPropertyValue = true;
                    insBasicConfigurationProperty.Value.SetValue(InSync300InsBasicConfiguration);
                    IsRevertingPropertyValue = false;
                }
            }
        }
        /// <summary>
        /// Writes the accelerometer compensation and caches a rebuilt object with the factory bias
        /// default.
        /// </summary>
        private void AttemptUpdatingAccelerometerCompensation(Property accelCompProperty)
        {
            var value = accelCompProperty.Value.GetValue() as VnAccelerationCompensation;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetAccelerationCompensation(value.C.GetMatrix(), value.B.GetVector3(), true);
                // The new wrapper reuses the edited matrix and vector, and the default is reset on
                // the vector next.
                InSyncAccelerationCompensation = new VnAccelerationCompensation(value.C, value.B);
                // The factory vector is reapplied so the bias compares against the device's
                // default again.
                InSyncAccelerationCompensation.B.DefaultValues = VnDevice.FactoryDefaultAccelerometerCompensationVector;
                IsRevertingPropertyValue = true;
                accelCompProperty.Value.SetValue(InSyncAccelerationCompensation);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Acceleration Compensation changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                accelCompProperty.Value.SetValue(InSyncAccelerationCompensation);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Mirrors the accelerometer writer with the gyro register and factory bias vector.
        /// </summary>
        private void AttemptUpdatingGyroCompensation(Property gyroCompProperty)
        {
            var value = gyroCompProperty.Value.GetValue() as VnGyroCompensation;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetGyroCompensation(value.C.GetMatrix(), value.B.GetVector3(), true);
                InSyncGyroCompensation = new VnGyroCompensation(value.C, value.B);
                InSyncGyroCompensation.B.DefaultValues = VnDevice.FactoryDefaultGyroCompensationVector;
                IsRevertingPropertyValue = true;
                gyroCompProperty.Value.SetValue(InSyncGyroCompensation);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Gyro Compensation changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                gyroCompProperty.Value.SetValue(InSyncGyroCompensation);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the accelerometer basic tuning, rebuilds the cache with factory defaults and
        /// reassigns the three per-vector defaults.
        /// </summary>
        private void AttemptUpdatingVpeAccelerometerBasicTuning(Property vpeAccelBasicTuningProperty)
        {
            VnVpeBasicTuning value = vpeAccelBasicTuningProperty.Value.GetValue() as VnVpeBasicTuning;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetVpeAccelerometerBasicTuning(value.BaseTuning.GetVector3(), value.AdaptiveTuning.GetVector3(), value.AdaptiveFiltering.GetVector3(), true);
                // The whole-object defaults come from VnDevice accelerometer factory vectors,
                // matching SyncVpeAccelerometerBasicTuning.
                this.InSyncVpeAccelBasicTuning = new VnVpeBasicTuning(value.BaseTuning, value.AdaptiveTuning, value.AdaptiveFiltering, new VectorXyz(VnDevice.FactoryDefaultAccelerometerBaseTuning), new VectorXyz(VnDevice.FactoryDefaultAccelerometerAdaptiveTuning), new VectorXyz(VnDevice.FactoryDefaultAccelerometerAdaptiveFiltering));
                this.InSyncVpeAccelBasicTuning.BaseTuning.DefaultValues = VnDevice.FactoryDefaultAccelerometerBaseTuning;
                this.InSyncVpeAccelBasicTuning.AdaptiveTuning.DefaultValues = VnDevice.FactoryDefaultAccelerometerAdaptiveTuning;
                this.InSyncVpeAccelBasicTuning.AdaptiveFiltering.DefaultValues = VnDevice.FactoryDefaultAccelerometerAdaptiveFiltering;
                IsRevertingPropertyValue = true;
                vpeAccelBasicTuningProperty.Value.SetValue(InSyncVpeAccelBasicTuning);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " VPE Accelerometer Basic Tuning changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                vpeAccelBasicTuningProperty.Value.SetValue(InSyncVpeAccelBasicTuning);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the IMU rate, navigation divisor and filter rates, and caches the edited object.
        /// </summary>
        private void AttemptUpdatingImuRateConfiguration(Property imuRateConfigurationProperty)
        {
            VnImuRateConfigurationControl value = imuRateConfigurationProperty.Value.GetValue() as VnImuRateConfigurationControl;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetImuRateConfiguration(value.ImuRate, value.NavDivisor, value.FilterTargetRate, value.FilterMinRate, true);
                InSyncImuRateConfiguration = value;
                IsRevertingPropertyValue = true;
                imuRateConfigurationProperty.Value.SetValue(InSyncImuRateConfiguration);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " IMU Rate Configuration changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                imuRateConfigurationProperty.Value.SetValue(InSyncImuRateConfiguration);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Reconfigures the device for an express card location after the user confirms. Declining,
        /// or a timeout, resets the row to the cached location.
        /// </summary>
        private void AttemptUpdatingExpressCard34Location(Property ec34LocationProperty)
        {
            int newLocation = (int)ec34LocationProperty.Value.GetValue();
            bool revertValue = true;
            // The user confirms first because the change rewrites the reference frame and magnetic
            // mode, saves the settings and resets the device.
            DialogResult result = KryptonMessageBox.Show("Changing this value requires configuring the device's settings. The following changes will need to be performed on the device.\n - Set the reference frame rotation register\n - Configure the device for 3D magnetic mode\n - Write the current device settings to non-volitale memory\n - Reset the device\n\nDo you still want to change this value?", "Device Configuration", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            // Any answer but Yes skips the device work, so revertValue stays true.
            if (result == DialogResult.Yes)
            {
                try
                {
                    // All graphics views for the device are collected so every one is switched
                    // together.
                    var graphicsViews = ((object[])_hacks.GetGraphicsViewForTorteDexSensor(VnCommonDevice)).Cast<GraphicsView>().ToList();
                    // -1 is the "Not Configured" entry, so choosing it clears the rotation and
                    // un-inverts the views instead of configuring a location.
                    if (newLocation == -1) // Special case of removing it from the sensor.
                    {
                        // Dcm.NoRotation replaces whatever rotation was set for the card.
                        VnCommonDevice.SetReferenceFrameRotation(Dcm.NoRotation, true);
                        graphicsViews.ForEach(x => x.InvertOrientation = false);
                    }
                    else
                    {
                        // The integer from the list is cast back to ExpressCardLocation, the
                        // values offered as Left-Side and Right-Side.
                        var cardLocation = (TorteDex.SensorExplorer.Model.Graphics.ExpressCardLocation)newLocation;
                        // The device package helper sets the device up for the chosen side before
                        // the magnetic mode is changed.
                        TorteDexDevicePackage.ConfigureDeviceForExpressCardLocation(VnCommonDevice, cardLocation);
                        VnDevice.MagneticMode oldMagMode;
                        VnDevice.ExternalSensorMode oldExtMagMode, oldExtAccMode, oldExtGyrMode;
                        Vector3 oldGyroLimit;
                        // The filter basic control register is used through the Vn100 class,
                        // matching the 3D magnetic mode named in the confirmation dialog.
                        var device = (VnCommonDevice as Vn100);
                        // The current settings are read first so the write below changes only the
                        // magnetic mode.
                        device.GetFilterBasicControl(out oldMagMode, out oldExtMagMode, out oldExtAccMode, out oldExtGyrMode, out oldGyroLimit);
                        // The external sensor modes and gyro limit are written back as read. Only
                        // the magnetic mode becomes MagOnly3D.
                        device.SetFilterBasicControl(VnDevice.MagneticMode.MagOnly3D, oldExtMagMode, oldExtAccMode, oldExtGyrMode, oldGyroLimit, true);
                        // Saving the settings before the reset keeps the new configuration after
                        // the restart.
                        VnCommonDevice.WriteSettings(true);
                        // Must restart.
                        System.Threading.Thread.Sleep(2000);
                        // The device is reset 2000 ms after the save, so the new settings take
                        // effect.
                        VnCommonDevice.Reset(true);
                        // With a card location configured, every view is inverted; the -1 branch
                        // sets them back to normal.
                        graphicsViews.ForEach(x => x.InvertOrientation = true);
                    }
                    // A further 1000 ms pause comes before the rotation and view state are read
                    // back.
                    System.Threading.Thread.Sleep(1000);
                    SyncReferenceFrameRotation();
                    SyncInverse3dView();
                    // The location is cached only after both paths complete, so a timeout leaves
                    // the old location to revert to.
                    InSyncExpressCard34Location = newLocation;
                    revertValue = false;
                }
                catch (System.TimeoutException)
                {
                    ReportUnableToCommunicateWithSensorError();
                }
            }
            // Reached when the user declines or a timeout occurs; the row then shows the last
            // cached location.
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                ec34LocationProperty.Value.SetValue(InSyncExpressCard34Location);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the magnetic and external sensor modes and the gyro limit, then rebuilds the
        /// cache with the limit's defaults and tolerance.
        /// </summary>
        private void AttemptUpdatingFilterBasicControl(Property filterBasicControlProperty)
        {
            VnFilterBasicControl value = filterBasicControlProperty.Value.GetValue() as VnFilterBasicControl;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetFilterBasicControl(value.MagneticMode, value.ExternalMagnetometerMode, value.ExternalAccelerometerMode, value.ExternalGyroscopeMode, value.GyroscopeLimit.GetVector3(), true);
                // The edited gyro limit vector is reused in the rebuilt object.
                InSyncFilterBasicControl = new VnFilterBasicControl(value.MagneticMode, value.ExternalMagnetometerMode, value.ExternalAccelerometerMode, value.ExternalGyroscopeMode, value.GyroscopeLimit, VnCommonDevice);
                InSyncFilterBasicControl.GyroscopeLimit.DefaultValues = VnCommonDevice.FactoryDefaultGyroLimit;
                InSyncFilterBasicControl.FactoryDefaultGyroscopeLimit = VnCommonDevice.FactoryDefaultGyroLimit;
                // The tolerance is reset to MaxDifferenceForGyroLimits, the same value used by the
                // sync and the grid default.
                InSyncFilterBasicControl.GyroscopeLimit.MaxAbsoluteDifferenceForSimilarity = VnFilterBasicControl.MaxDifferenceForGyroLimits;
                IsRevertingPropertyValue = true;
                filterBasicControlProperty.Value.SetValue(InSyncFilterBasicControl);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Filter Basic Control changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                filterBasicControlProperty.Value.SetValue(InSyncFilterBasicControl);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the filter start-up gyro bias. Unlike the other writers, every exception is
        /// caught and reported as a communication failure before the revert.
        /// </summary>
        private void AttemptUpdatingFilterGyroStartupBias(Property filterGyroStartupBiasProperty)
        {
            VectorXyz value = filterGyroStartupBiasProperty.Value.GetValue() as VectorXyz;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetFilterStartupGyroBias(value.GetVector3(), true);
                InSyncFilterGyroStartupBias = value;
                InSyncFilterGyroStartupBias.DefaultValues = VnCommonDevice.FactoryDefaultGyroBiasEstimate;
                IsRevertingPropertyValue = true;
                filterGyroStartupBiasProperty.Value.SetValue(InSyncFilterGyroStartupBias);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Filter Startup Gyro Bias changed");
            }
            catch (Exception)
            {
                // Any failure, including ones not caused by a timeout, ends here and triggers the
                // revert below.
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                filterGyroStartupBiasProperty.Value.SetValue(InSyncFilterGyroStartupBias);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Writes the legacy disturbance gains and memories in the order the device call expects,
        /// then caches the edited object.
        /// </summary>
        private void AttemptUpdatingFilterActiveTuningParameters(Property filterActiveTuningParamsProperty)
        {
            VnFilterActiveTuningParameters value = filterActiveTuningParamsProperty.Value.GetValue() as VnFilterActiveTuningParameters;
            bool revertValue = true;
            try
            {
                VnCommonDevice.SetFilterActiveTuningParameters(value.MagneticDisturbanceGain, value.AccelerationDisturbanceGain, value.MagneticDisturbanceMemory, value.AccelerationDisturbanceMemory, true);
                InSyncFilterActiveTuningParams = value;
                IsRevertingPropertyValue = true;
                filterActiveTuningParamsProperty.Value.SetValue(InSyncFilterActiveTuningParams);
                IsRevertingPropertyValue = false;
                revertValue = false;
                _statusBarNotify.UpdateStatusBar(_sensor.Name + " Filter Active Tuning Parameters changed");
            }
            catch (System.TimeoutException)
            {
                this.ReportUnableToCommunicateWithSensorError();
            }
            if (revertValue)
            {
                IsRevertingPropertyValue = true;
                filterActiveTuningParamsProperty.Value.SetValue(InSyncFilterActiveTuningParams);
                IsRevertingPropertyValue = false;
            }
        }
        /// <summary>
        /// Applies the new inversion to every graphics view for the device. No device register is
        /// written, so there is nothing to revert.
        /// </summary>
        private void AttemptUpdatingInverse3dOrientation(Property inverse3dViewProperty)
        {
            bool newValue = (bool)inverse3dViewProperty.Value.GetValue();
            var graphicsViews = ((object[])_hacks.GetGraphicsViewForTorteDexSensor(VnCommonDevice)).Cast<GraphicsView>().ToList();
            // All views get the same value, while SyncInverse3dView later reads only the first
            // view.
            graphicsViews.ForEach(x => x.InvertOrientation = newValue);
        }
        #endregion

        #region Eventhandlers

        private void VnCommonDeviceResetToFactorySettings(object sender, EventArgs e)
        {
            this.SyncAll();
        }

        /// <summary>
        /// Routes a user edit to the writer for its register. A row matches by its own ID, or by
        /// its parent's or grandparent's ID when it is a nested field inside a composite value.
        /// </summary>
        private void PropertyGridPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Programmatic writes made while reverting or refreshing are ignored, so they are not
			// sent back to the device.
			if (IsRevertingPropertyValue)
				return;
			// The row that changed may be a nested field. The branches below climb to the parent
			// or grandparent when that row holds the whole register value.
			Property changedProperty = e.PropertyEnum.Property;
            // Device header
            if (changedProperty.Id == _comBaudratePropertyId)
            {
                // The baudrate has no nested fields, so only its own ID is checked.
                AttemptUpdatingComBaudrate(changedProperty);
            }
            else if (changedProperty.Id == _userTagPropId)
            {
                // The user tag is written inline. On success the cache takes the new text, and the
                // row keeps it without a push back.
                string value = (string)changedProperty.Value.GetValue();
                try
                {
                    // Only a timeout is handled. Any other failure propagates with the row showing
                    // the unsent text.
                    VnCommonDevice.SetUserTag(value, true);
                    InSyncUserTag = value;
                }
                catch (TimeoutException)
                {
                    // Reported first, then the row is reset under the guard to the last tag known
                    // to be on the device.
                    this.ReportUnableToCommunicateWithSensorError();
                    IsRevertingPropertyValue = true;
                    changedProperty.Value.SetValue(InSyncUserTag);
                    IsRevertingPropertyValue = false;
                }
            }
            else if (changedProperty.Id == _asyncOutputTypePropertyId)
            {
                AttemptUpdatingAsyncOutputType(changedProperty);
            }
            else if (changedProperty.Id == _asyncOutputDataFrequencyPropertyId)
            {
                AttemptUpdatingAsyncOutputDataFrequency(changedProperty);
            }
            else if (changedProperty.Id == _referenceFrameRotationPropertyId)
            {
                AttemptUpdatingReferenceFrameRotation(changedProperty);
            }
            else if (changedProperty.Value.GetValue().GetType() == typeof(Vn100BinaryOutputControl) || changedProperty.Value.GetValue().GetType() == typeof(Vn200BinaryOutputControl))
            {
                // Binary output rows carry no stored ID, so they are recognised by the exact type
                // of their value. The next branch catches edits to their fields through the
                // parent's type.
                AttemptUpdatingBinaryOutputControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Value != null && (e.PropertyEnum.Parent.Property.Value.GetValue().GetType() == typeof(Vn100BinaryOutputControl) || e.PropertyEnum.Parent.Property.Value.GetValue().GetType() == typeof(Vn200BinaryOutputControl)))
            {
                // A field inside a binary output control changed, so the parent row, which holds
                // the control and its slot Tag, is sent to the writer.
                AttemptUpdatingBinaryOutputControl(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _commProtocolControlPropertyId)
            {
                AttemptUpdatingCommunicationProtocolControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _commProtocolControlPropertyId)
            {
                // A nested protocol field changed, so the whole control held by the parent row is
                // written.
                AttemptUpdatingCommunicationProtocolControl(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _syncControlPropertyId)
            {
                AttemptUpdatingSyncControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _syncControlPropertyId)
            {
                AttemptUpdatingSyncControl(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _expressCardLocationPropertyId)
            {
                AttemptUpdatingExpressCard34Location(changedProperty);
            }
            else if (changedProperty.Id == _invertOrientationPropertyId)
            {
                AttemptUpdatingInverse3dOrientation(changedProperty);
            }
            else if (changedProperty.Id == _imuRateConfigurationPropertyId)
            {
                AttemptUpdatingImuRateConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _imuRateConfigurationPropertyId)
            {
                AttemptUpdatingImuRateConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _magnetometerCompensationPropertyId)
            {
                // Composite registers are checked at three depths. The whole row, a field such as
                // C or B, and an element inside C all lead to the same writer.
                AttemptUpdatingMagnetometerCompensation(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _magnetometerCompensationPropertyId)
            {
                // A direct field of the compensation object (its C matrix or B vector) changed, so
                // the parent row is written.
                AttemptUpdatingMagnetometerCompensation(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _magnetometerCompensationPropertyId)
            {
                // Example: editing one element of the C matrix fires for the element row, whose
                // grandparent is the compensation row, so the whole compensation is written.
                AttemptUpdatingMagnetometerCompensation(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _accelerationCompensationPropertyId)
            {
                AttemptUpdatingAccelerometerCompensation(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _accelerationCompensationPropertyId)
            {
                AttemptUpdatingAccelerometerCompensation(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _accelerationCompensationPropertyId)
            {
                AttemptUpdatingAccelerometerCompensation(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _gyroCompensationPropertyId)
            {
                AttemptUpdatingGyroCompensation(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _gyroCompensationPropertyId)
            {
                AttemptUpdatingGyroCompensation(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _gyroCompensationPropertyId)
            {
                AttemptUpdatingGyroCompensation(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _imuFilteringConfigurationPropertyId)
            {
                AttemptUpdatingImuFilteringConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _imuFilteringConfigurationPropertyId)
            {
                AttemptUpdatingImuFilteringConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _deltaThetaAndDeltaVelocityConfigurationPropertyId)
            {
                AttemptUpdatingDeltaThetaAndDeltaVelocityConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _deltaThetaAndDeltaVelocityConfigurationPropertyId)
            {
                AttemptUpdatingDeltaThetaAndDeltaVelocityConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _oldStyleGpsConfigurationPropertyId)
            {
                AttemptUpdatingOldStyleGpsConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _oldStyleGpsConfigurationPropertyId)
            {
                AttemptUpdatingOldStyleGpsConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _gpsConfigurationPropertyId)
            {
                AttemptUpdatingGpsConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _gpsConfigurationPropertyId)
            {
                AttemptUpdatingGpsConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _gpsAntennaOffsetPropertyId)
            {
                AttemptUpdatingGpsAntennaOffset(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _gpsAntennaOffsetPropertyId)
            {
                AttemptUpdatingGpsAntennaOffset(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _vpeBasicControlPropertyId)
            {
                AttemptUpdatingVpeBasicControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _vpeBasicControlPropertyId)
            {
                AttemptUpdatingVpeBasicControl(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _vpeMagBasicTuningPropertyId)
            {
                AttemptUpdatingVpeMagnetometerBasicTuning(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _vpeMagBasicTuningPropertyId)
            {
                AttemptUpdatingVpeMagnetometerBasicTuning(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _vpeMagBasicTuningPropertyId)
            {
                AttemptUpdatingVpeMagnetometerBasicTuning(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _vpeAccelBasicTuningPropertyId)
            {
                AttemptUpdatingVpeAccelerometerBasicTuning(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _vpeAccelBasicTuningPropertyId)
            {
                AttemptUpdatingVpeAccelerometerBasicTuning(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _vpeAccelBasicTuningPropertyId)
            {
                AttemptUpdatingVpeAccelerometerBasicTuning(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _insBasicConfigurationPropertyId)
            {
                // Both INS layouts share this ID. AttemptUpdatingInsBasicConfiguration picks the
                // layout from the model.
                AttemptUpdatingInsBasicConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _insBasicConfigurationPropertyId)
            {
                AttemptUpdatingInsBasicConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _startupFilterBiasEstimatePropertyId)
            {
                AttemptUpdatingStartupFilterBiasEstimate(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _startupFilterBiasEstimatePropertyId)
            {
                AttemptUpdatingStartupFilterBiasEstimate(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _startupFilterBiasEstimatePropertyId)
            {
                AttemptUpdatingStartupFilterBiasEstimate(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _magnetometerCalibrationControlPropertyId)
            {
                AttemptUpdatingMagnetometerCalibrationControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _magnetometerCalibrationControlPropertyId)
            {
                AttemptUpdatingMagnetometerCalibrationControl(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _velocityCompensationControlPropertyId)
            {
                AttemptUpdatingVelocityCompensationControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _velocityCompensationControlPropertyId)
            {
                AttemptUpdatingVelocityCompensationControl(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _magneticAndGravityReferenceVectorsPropertyId)
            {
                AttemptUpdatingMagneticAndGravityReferenceVectors(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _magneticAndGravityReferenceVectorsPropertyId)
            {
                AttemptUpdatingMagneticAndGravityReferenceVectors(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _magneticAndGravityReferenceVectorsPropertyId)
            {
                AttemptUpdatingMagneticAndGravityReferenceVectors(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _referenceVectorConfigurationPropertyId)
            {
                AttemptUpdatingReferenceVectorConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _referenceVectorConfigurationPropertyId)
            {
                AttemptUpdatingReferenceVectorConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _referenceVectorConfigurationPropertyId)
            {
                AttemptUpdatingReferenceVectorConfiguration(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _vpeMagnetometerAdvancedTuningPropertyId)
            {
                AttemptUpdatingVpeMagnetometerAdvancedTuning(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _vpeMagnetometerAdvancedTuningPropertyId)
            {
                AttemptUpdatingVpeMagnetometerAdvancedTuning(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _vpeMagnetometerAdvancedTuningPropertyId)
            {
                AttemptUpdatingVpeMagnetometerAdvancedTuning(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _vpeAccelerometerAdvancedTuningPropertyId)
            {
                AttemptUpdatingVpeAccelerometerAdvancedTuning(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _vpeAccelerometerAdvancedTuningPropertyId)
            {
                AttemptUpdatingVpeAccelerometerAdvancedTuning(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _vpeAccelerometerAdvancedTuningPropertyId)
            {
                AttemptUpdatingVpeAccelerometerAdvancedTuning(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _vpeGyroBasicTuningPropertyId)
            {
                AttemptUpdatingVpeGyroBasicTuning(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _vpeGyroBasicTuningPropertyId)
            {
                AttemptUpdatingVpeGyroBasicTuning(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _vpeGyroBasicTuningPropertyId)
            {
                AttemptUpdatingVpeGyroBasicTuning(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _filterMeasVarParamsPropertyId)
            {
                AttemptUpdatingFilterMeasurementsVarianceParameters(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _filterMeasVarParamsPropertyId)
            {
                AttemptUpdatingFilterMeasurementsVarianceParameters(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _filterMeasVarParamsPropertyId)
            {
                AttemptUpdatingFilterMeasurementsVarianceParameters(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _filterActiveTuningParamsPropertyId)
            {
                AttemptUpdatingFilterActiveTuningParameters(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _filterActiveTuningParamsPropertyId)
            {
                AttemptUpdatingFilterActiveTuningParameters(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _accelerometerGainPropertyId)
            {
                AttemptUpdatingAccelerometerGain(changedProperty);
            }
            else if (changedProperty.Id == _indoorHeadingModeControlPropertyId)
            {
                AttemptUpdatingIndoorHeadingModeControl(changedProperty);
            }
            else if (changedProperty.Id == _filterBasicControlPropertyId)
            {
                AttemptUpdatingFilterBasicControl(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _filterBasicControlPropertyId)
            {
                AttemptUpdatingFilterBasicControl(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _filterBasicControlPropertyId)
            {
                AttemptUpdatingFilterBasicControl(e.PropertyEnum.Parent.Parent.Property);
            }
            else if (changedProperty.Id == _filterStartupGyroBiasPropertyId)
            {
                AttemptUpdatingFilterGyroStartupBias(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _filterStartupGyroBiasPropertyId)
            {
                AttemptUpdatingFilterGyroStartupBias(e.PropertyEnum.Parent.Property);
            }
            else if (changedProperty.Id == _gpsCompassBaselineConfigurationPropertyId)
            {
                AttemptUpdatingGpsCompassBaselineConfiguration(changedProperty);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _gpsCompassBaselineConfigurationPropertyId)
            {
                AttemptUpdatingGpsCompassBaselineConfiguration(e.PropertyEnum.Parent.Property);
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.HasParent && e.PropertyEnum.Parent.Parent.Property.Id == _gpsCompassBaselineConfigurationPropertyId)
            {
                AttemptUpdatingGpsCompassBaselineConfiguration(e.PropertyEnum.Parent.Parent.Property);
            }
            else
                PropertyGridPropertyChanged(e.PropertyEnum);
		}

        /// <summary>
        /// Builds the integer/label pairs for the async output type list. It starts from the
        /// device's supported types and removes entries by model, firmware and the extra-features
        /// flag.
        /// </summary>
        private void PropertyGridDisplayedValuesNeededForAsyncOutputType(object source, DisplayedValuesNeededEventArgs e)
        {
            // The unfiltered set comes from the device. Each removal below copies it into a new
            // list, so the device's own collection is not modified.
            IEnumerable<VnDevice.AsyncOutputType> asyncOutputTypes = VnCommonDevice.SupportedAsyncOutputTypes;
            // Without extra features a Vn200 hides ImuMagPres, MagPres, Gps and GpsPres.
            if (!Program.IsExtraFeaturesEnabled && VnCommonDevice.IsVn200)
            {
                var removeHiddenTypesList = new List<VnDevice.AsyncOutputType>(asyncOutputTypes);
                removeHiddenTypesList.Remove(VnDevice.AsyncOutputType.ImuMagPres);
                removeHiddenTypesList.Remove(VnDevice.AsyncOutputType.MagPres);
                removeHiddenTypesList.Remove(VnDevice.AsyncOutputType.Gps);
                removeHiddenTypesList.Remove(VnDevice.AsyncOutputType.GpsPres);
                asyncOutputTypes = removeHiddenTypesList;
            }
            if (InSyncFirmwareVersion != null && InSyncFirmwareVersion <= new Version(0, 1, 9, 0) && InSyncFirmwareVersion != CustomFirmwareVersionForLbit && asyncOutputTypes.Contains(VnDevice.AsyncOutputType.Gps) && VnCommonDevice.IsVn200)
            {
                var removeGpsList = new List<VnDevice.AsyncOutputType>(asyncOutputTypes);
                removeGpsList.Remove(VnDevice.AsyncOutputType.Gps);
                asyncOutputTypes = removeGpsList;
            }
            // GpsPres stays only on a Vn200 running the L-BIT firmware version. A null firmware
            // compares unequal to it, so GpsPres is removed then too.
            if (InSyncFirmwareVersion != CustomFirmwareVersionForLbit && asyncOutputTypes.Contains(VnDevice.AsyncOutputType.GpsPres) && VnCommonDevice.IsVn200)
            {
                var removeGpsPresList = new List<VnDevice.AsyncOutputType>(asyncOutputTypes);
                removeGpsPresList.Remove(VnDevice.AsyncOutputType.GpsPres);
                asyncOutputTypes = removeGpsPresList;
            }
            // Pairs alternate value and label. Example: two types give [int of type 1, its
            // description, int of type 2, its description].
            var displayedValues = new List<object>();
            foreach (VnDevice.AsyncOutputType outputType in asyncOutputTypes)
            {
                // The integer form matches the int? type the row was created with.
                displayedValues.Add((int)outputType);
                displayedValues.Add(TorteDex.Common.Misc.GetDescription(outputType));
            }
            // DisplayedValuePairs is used here because each choice has a label, unlike the
            // baudrate and frequency lists.
            e.DisplayedValuePairs = displayedValues.ToArray();
        }

        /// <summary>
        /// Supplies the choices for list rows. Top-level rows are matched by ID, and nested fields
        /// by their parent's ID plus the field's name.
        /// </summary>
        private void PropertyGridDisplayedValuesNeeded(Object sender, DisplayedValuesNeededEventArgs e)
		{
			// The name changedProperty is used for the row whose choices are requested.
			Property changedProperty = e.PropertyEnum.Property;
            if (changedProperty.Id == _comBaudratePropertyId)
            {
                // Baudrates are offered as plain values with no labels, so DisplayedValues is
                // used.
                e.DisplayedValues = VnDevice.SupportedBaudrates.Cast<object>().ToArray();
                return;
            }
            else if (changedProperty.Id == _asyncOutputTypePropertyId)
            {
                // The async output type list has its own filtering method and returns straight
                // after it.
                PropertyGridDisplayedValuesNeededForAsyncOutputType(sender, e);
                return;
            }
            else if (changedProperty.Id == _asyncOutputDataFrequencyPropertyId)
            {
                e.DisplayedValues = VnDevice.SupportedAsyncOutputDataFrequencies.Cast<object>().ToArray();
                return;
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _syncControlPropertyId && changedProperty.Name == "SyncInMode")
            {
                // The SyncInMode list depends on the model and, for Vn100 and Vn200, on the
                // firmware version.
                var displayedValues = new List<object>();
                if (VnCommonDevice.IsVn100)
                {
                    // A Vn100 with firmware at or above 2.0 gets the three basic modes Count, Imu
                    // and Async.
                    if (InSyncFirmwareVersion != null && InSyncFirmwareVersion.CompareTo(new Version("2.0")) >= 0)
                    {
                        displayedValues.Add((int)VnDevice.SyncInMode.Count);
                        displayedValues.Add("Count");
                        displayedValues.Add((int)VnDevice.SyncInMode.Imu);
                        displayedValues.Add("Imu");
                        displayedValues.Add((int)VnDevice.SyncInMode.Async);
                        displayedValues.Add("Async");
                    }
                    else if ((InSyncFirmwareVersion == null || InSyncFirmwareVersion.CompareTo(new Version(0, 0, 0, 0)) == 0 || InSyncFirmwareVersion.CompareTo(new Version(1, 1, 141, 0)) >= 0))
                    {
                            displayedValues.Add((int)VnDevice.SyncInMode.Count2);
                            displayedValues.Add("Count2");
                            displayedValues.Add((int)VnDevice.SyncInMode.Adc2);
                            displayedValues.Add("Adc2");
                            displayedValues.Add((int)VnDevice.SyncInMode.Async2);
                            displayedValues.Add("Async2");
                            displayedValues.Add((int)VnDevice.SyncInMode.Count);
                            displayedValues.Add("Count");
                            displayedValues.Add((int)VnDevice.SyncInMode.Adc);
                            displayedValues.Add("Adc");
                            displayedValues.Add((int)VnDevice.SyncInMode.Async);
                            displayedValues.Add("Async");
                    }
                    else
                    {
                        displayedValues.Add((int)VnDevice.SyncInMode.Count);
                        displayedValues.Add("Count");
                        displayedValues.Add((int)VnDevice.SyncInMode.Imu);
                        displayedValues.Add("Imu");
                        displayedValues.Add((int)VnDevice.SyncInMode.Async);
                        displayedValues.Add("Async");
                    }
                }
                else if (VnCommonDevice.IsVn200)
                {
                    // A Vn200 with firmware at or above 1.0 gets the three basic modes. A null or
                    // older firmware gets the seven-entry list below.
                    if (InSyncFirmwareVersion != null && InSyncFirmwareVersion.CompareTo(new Version("1.0")) >= 0)
                    {
                        displayedValues.Add((int)VnDevice.SyncInMode.Count);
                        displayedValues.Add("Count");
                        displayedValues.Add((int)VnDevice.SyncInMode.Imu);
                        displayedValues.Add("Imu");
                        displayedValues.Add((int)VnDevice.SyncInMode.Async);
                        displayedValues.Add("Async");
                    }
                    else
                    {
                        // The older Vn200 list adds the "2" variants and GpsPps to the basic
                        // modes.
                        displayedValues.Add((int)VnDevice.SyncInMode.Count2);
                        displayedValues.Add("Count2");
                        displayedValues.Add((int)VnDevice.SyncInMode.Adc2);
                        displayedValues.Add("Adc2");
                        displayedValues.Add((int)VnDevice.SyncInMode.Async2);
                        displayedValues.Add("Async2");
                        displayedValues.Add((int)VnDevice.SyncInMode.Count);
                        displayedValues.Add("Count");
                        displayedValues.Add((int)VnDevice.SyncInMode.Imu);
                        displayedValues.Add("Imu");
                        displayedValues.Add((int)VnDevice.SyncInMode.Async);
                        displayedValues.Add("Async");
                        displayedValues.Add((int)VnDevice.SyncInMode.GpsPps);
                        displayedValues.Add("GpsPps");
                    }
                }
                else if (VnCommonDevice.IsVn300)
                {
                    // A Vn300 always gets the three basic modes, with no firmware check.
                    displayedValues.Add((int)VnDevice.SyncInMode.Count);
                    displayedValues.Add("Count");
                    displayedValues.Add((int)VnDevice.SyncInMode.Imu);
                    displayedValues.Add("Imu");
                    displayedValues.Add((int)VnDevice.SyncInMode.Async);
                    displayedValues.Add("Async");
                }
                else
                    throw new NotSupportedException();
                // Each branch has filled value/label pairs, or has thrown for an unknown model.
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _syncControlPropertyId && changedProperty.Name == "SyncOutMode")
            {
                // The first three SyncOutMode entries are common to all models, and the fourth
                // value is labelled by model.
                var displayedValues = new List<object>();
                displayedValues.Add((int)VnDevice.SyncOutMode.None);
                displayedValues.Add("None");
                displayedValues.Add((int)VnDevice.SyncOutMode.ImuStart);
                displayedValues.Add("ImuStart");
                displayedValues.Add((int)VnDevice.SyncOutMode.ImuReady);
                displayedValues.Add("ImuReady");
                // The Vn100_Ahrs value is labelled "Ahrs" on Vn100 and "Ins" on Vn200 and Vn300.
                displayedValues.Add((int)VnDevice.SyncOutMode.Vn100_Ahrs);
                if (VnCommonDevice.IsVn100)
                    displayedValues.Add("Ahrs");
                else if (VnCommonDevice.IsVn200)
                {
                    displayedValues.Add("Ins");
                    // On Vn200 the VnDevice.SyncOutMode.Stereo value is offered under the label
                    // "GpsPps".
                    displayedValues.Add((int)VnDevice.SyncOutMode.Stereo);
                    displayedValues.Add("GpsPps");
                }
                else if (VnCommonDevice.IsVn300)
                {
                    displayedValues.Add("Ins");
                    // Vn300 takes its GpsPps value from its own SyncOutMode enum rather than
                    // VnDevice's.
                    displayedValues.Add((int)TorteDex.Devices.Vn300.SyncOutMode.GpsPps);
                    displayedValues.Add("GpsPps");
                }
                else
                    throw new NotSupportedException();
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (changedProperty.Id == _expressCardLocationPropertyId)
            {
                // -1 matches the not-configured value used by the sync, the row default and the
                // writer's removal branch.
                var displayedValues = new List<object>();
                displayedValues.Add(-1);
                displayedValues.Add("Not Configured");
                displayedValues.Add((int)TorteDex.SensorExplorer.Model.Graphics.ExpressCardLocation.Left);
                displayedValues.Add("Left-Side");
                displayedValues.Add((int)TorteDex.SensorExplorer.Model.Graphics.ExpressCardLocation.Right);
                displayedValues.Add("Right-Side");
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _commProtocolControlPropertyId && (changedProperty.Name == "SerialCount" || changedProperty.Name == "SpiCount"))
            {
                // Applies to both the serial and the SPI count fields, since they share one set of
                // modes.
                var displayedValues = new List<object>();
                displayedValues.Add((int)VnDevice.CountMode.None);
                displayedValues.Add("None");
                displayedValues.Add((int)VnDevice.CountMode.SyncInCount);
                displayedValues.Add("SyncInCount");
                displayedValues.Add((int)VnDevice.CountMode.SyncInTime);
                displayedValues.Add("SyncInTime");
                displayedValues.Add((int)VnDevice.CountMode.SyncOutCount);
                displayedValues.Add("SyncOutCount");
                // The GpsPPS count mode is offered only on Vn200.
                if (VnCommonDevice.IsVn200)
                {
                    displayedValues.Add((int)VnDevice.CountMode.GpsPPS);
                    displayedValues.Add("GpsPps");
                }
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _commProtocolControlPropertyId && (changedProperty.Name == "SerialStatus" || changedProperty.Name == "SpiStatus"))
            {
                // Serial and SPI status share this list. InsStatus is added only on Vn200.
                var displayedValues = new List<object>();
                displayedValues.Add((int)VnDevice.StatusMode.Off);
                displayedValues.Add("Off");
                displayedValues.Add((int)VnDevice.StatusMode.VpeStatus);
                displayedValues.Add("VpeStatus");
                if (VnCommonDevice.IsVn200)
                {
                    displayedValues.Add((int)VnDevice.StatusMode.InsStatus);
                    displayedValues.Add("InsStatus");
                }
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (e.PropertyEnum.HasParent && e.PropertyEnum.Parent.Property.Id == _magnetometerCalibrationControlPropertyId && changedProperty.Name == "HsiOutput")
            {
                // The output mode pairs use the integers that
                // AttemptUpdatingMagnetometerCalibrationControl casts back to HsiOutput.
                var displayedValues = new List<object>();
                displayedValues.Add((int)TorteDex.Devices.VnDevice.HsiOutput.NoOnboard);
                displayedValues.Add("No Onboard");
                displayedValues.Add((int)TorteDex.Devices.VnDevice.HsiOutput.UseOnboard);
                displayedValues.Add("Use Onboard");
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (changedProperty.Id == _accelerometerGainPropertyId)
            {
                // The gain pairs use enum values rather than integers because the row's type is
                // the nullable gain enum.
                var displayedValues = new List<object>();
                displayedValues.Add(TorteDex.Devices.Vn100.AccelGain.TwoG);
                displayedValues.Add("±2G");
                displayedValues.Add(TorteDex.Devices.Vn100.AccelGain.SixG);
                displayedValues.Add("±6G");
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            else if (changedProperty.Name.StartsWith("AsyncMode"))
            {
                // Matched by name prefix, so the AsyncMode field of any binary output control gets
                // this list.
                var displayedValues = new List<object>();
                displayedValues.Add((int)BinaryOutputConfig.AsyncModeOption.None);
                displayedValues.Add("None");
                displayedValues.Add((int)BinaryOutputConfig.AsyncModeOption.Serial1);
                displayedValues.Add("SerialPort1");
                displayedValues.Add((int)BinaryOutputConfig.AsyncModeOption.Serial2);
                displayedValues.Add("SerialPort2");
                // The combined serial port option is offered only when the device reports that
                // binary output on both ports is supported.
                if (VnCommonDevice.SupportsBinaryOutputOnSerial1AndSerial2)
                {
                    displayedValues.Add((int)BinaryOutputConfig.AsyncModeOption.Both);
                    displayedValues.Add("SerialPort1And2");
                }
                e.DisplayedValuePairs = displayedValues.ToArray();
                return;
            }
            // Rows not matched above go to the overridable supplement, where a subclass can supply
            // its own choices.
            PropertyGridDisplayedValuesNeededSupplement(sender, e);
        }
        #endregion


        #region External Events

        /// <summary>
        /// A custom event whose add and remove update the backing delegate without a lock. They use
        /// a compare-and-swap loop, so concurrent subscribers are not lost.
        /// </summary>
        public event EventHandler RepopulatePropertyGridRequired
        {
            // Subscribing combines the new handler with the current delegate and publishes the
            // result only if no other thread changed the field meanwhile.
            add
            {
                // A snapshot of the current delegate is taken once and then refreshed from each
                // failed exchange.
                EventHandler handler = _repopulatePropertyGridRequired;
                EventHandler assumed;

                do
                {
                    // assumed records the delegate this attempt was built from, so the exchange
                    // can tell whether it is still current.
                    assumed = handler;
                    EventHandler evt =
                        (EventHandler)Delegate.Combine(assumed, value);
                    // CompareExchange stores evt only if the field still equals assumed, and
                    // returns what it found. Example: if another thread subscribed first, the
                    // returned delegate differs and the loop retries with it.
                    handler = System.Threading.Interlocked.CompareExchange(ref _repopulatePropertyGridRequired, evt, assumed);
                } while ((object)handler != (object)assumed);
            }
            // Unsubscribing uses the same loop with Delegate.Remove. Removing a handler that was
            // never added leaves the delegate as it was.
            remove
            {
                EventHandler handler = _repopulatePropertyGridRequired;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    // Delegate.Remove takes out the last occurrence of value and returns null when
                    // nothing remains.
                    EventHandler evt = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _repopulatePropertyGridRequired, evt, assumed);
                }
                while ((object)handler != (object)assumed);
            }
        }
        /// <summary>
        /// Raises RepopulatePropertyGridRequired with this object as sender. It is used after
        /// resyncs and device-reported compensation changes.
        /// </summary>
        protected void OnRepopulatePropertyGridRequired()
        {
            // With no subscribers the field is null and nothing is raised.
            if (_repopulatePropertyGridRequired != null)
            {
                _repopulatePropertyGridRequired(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The base supplies no choices. Subclasses override it to fill lists for rows this class
        /// does not recognise.
        /// </summary>
        protected virtual void PropertyGridDisplayedValuesNeededSupplement(object sender, DisplayedValuesNeededEventArgs e) {}
        #endregion
        
    }
}
