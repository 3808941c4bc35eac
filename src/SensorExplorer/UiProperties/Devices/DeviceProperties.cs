using System;
using System.ComponentModel;
using System.Drawing.Design;
using TorteDex.Devices;
using SmartPropertyGrid = VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    /// <summary>
    /// Used to display the synchroniztion status registers of the VN-100. Class is used to *display* the information, *not* to control the settings
    /// on the device. The synchronization registers of the VN-100 are read-only.
    /// </summary>
    [TypeConverter(typeof (Vn100SyncStatusConverter))]
    internal class Vn100SyncStatus: INotifyPropertyChanged
    {
        private uint _syncInCount;
        private uint _syncInTime;
        private uint _syncOutCount;
        private readonly SetSynchronizationStatusRegister _setSyncStatusRegister;


        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void SetSynchronizationStatusRegister(uint syncInCount, uint syncInTime, uint syncOutCount);


        /// <summary>
        /// Keeps track of the number of times that the SyncIn trigger even has occured.
        /// </summary>
        [Editor(typeof (SynchronizationStatusEditor), typeof (UITypeEditor))]
        [DefaultValue(0)]
        [ReadOnly(true)]
        [DisplayName("Sync-In Count")]
        [Description("Keeps track of the number of times that the SyncIn trigger even has occured.")]
        public uint SyncInCount
        {
            get { return _syncInCount; }
            set
            {
                _syncInCount = value;
                OnPropertyChanged("SyncInCount");
            }
        }


        /// <summary>
        /// The amount of time in microseconds since the SyncIn count was last changed.
        /// </summary>
        [DefaultValue(0)]
        [DisplayName("Sync-In Time")]
        [Description("Keeps track of the amount of time that has elapsed since the last SyncIn trigger event in micro seconds.")]
        [ReadOnly(true)]
        public uint SyncInTime
        {
            get { return _syncInTime; }
            set
            {
                _syncInTime = value;
                OnPropertyChanged("SyncInTime");
            }
        }


        /// <summary>
        /// Keeps track of the number of times that the SyncOut trigger event has occurred.
        /// </summary>
        [DefaultValue(0)]
        [Description("Keeps track of the number of times that the SyncOut trigger event has occurred.")]
        [ReadOnly(true)]
        [DisplayName("Sync-Out Count")]
        public uint SyncOutCount
        {
            get { return _syncOutCount; }
            set
            {
                _syncOutCount = value;
                OnPropertyChanged("SyncOutCount");
            }
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="Vn100SyncStatus"/> class.
        /// </summary>
        /// <param name="setSyncStatusFunc">Method that will be invoked to set the values of the <see cref="Vn100SyncStatus"/> register
        /// on the VN-100.</param>
        public Vn100SyncStatus(SetSynchronizationStatusRegister setSyncStatusFunc)
        {
            _setSyncStatusRegister = setSyncStatusFunc;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Vn100SyncStatus"/> class.
        /// </summary>
        /// <param name="setSyncStatusFunc">Method that will be invoked to set the values of the <see cref="Vn100SyncStatus"/> register
        /// on the VN-100.</param>
        /// <param name="syncInCount">The sync in count.</param>
        /// <param name="syncInTime">The sync in time.</param>
        /// <param name="syncOutCount">The sync out count.</param>
        public Vn100SyncStatus(SetSynchronizationStatusRegister setSyncStatusFunc, uint syncInCount, uint syncInTime,
                               uint syncOutCount) : this(setSyncStatusFunc)
        {
            _syncInCount = syncInCount;
            _syncInTime = syncInTime;
            _syncOutCount = syncOutCount;
        }




        /// <summary>
        /// Sets the synchronization register of the VN-100. 
        /// </summary>
        /// <param name="syncInCount">Number of sync-in triggered events that has oocured that the
        /// VN-100 is aware of since the time of start-up.</param>
        /// <param name="syncInTime">Time since the last sync-in trigger event.</param>
        /// <param name="syncOutCount">Number of of times the number of sync-in triggered events
        /// that have occurred resulting in a sync-out trigger event. This value is only incremented
        /// when the sync-in skip factor has been satisfied. This value is reset on each power-cycle.
        /// </param>
        public void SetSyncStatusRegister(uint syncInCount, uint syncInTime, uint syncOutCount)
        {
            _setSyncStatusRegister(syncInCount, syncInTime, syncOutCount);
        }


        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (!(obj is Vn100SyncStatus))
            {
                return false;
            }

            Vn100SyncStatus other = (Vn100SyncStatus) obj;

            return (SyncInCount == other.SyncInCount) && (SyncInTime == other.SyncInTime) && (SyncOutCount == other.SyncOutCount);
        }
    }


    /// <summary>
    /// Provides the ability to convert a <see cref="VnDeviceSyncControl"/> to 
    /// an <see cref="VnDeviceSyncControl"/> and vice-versa.
    /// </summary>
    internal class VnDeviceSyncControlConverter: ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof (VnDeviceSyncControl))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }


        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null. </exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed. </exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string) && value is VnDeviceSyncControl)
            {
                VnDeviceSyncControl rc = (VnDeviceSyncControl) value;
                return string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6}", (VnDevice.SyncInMode) rc.SyncInMode,
                                     rc.SyncInEdge, rc.SyncInSkipFactor, (VnDevice.SyncOutMode) rc.SyncOutMode,
                                     rc.SyncOutPolarity, rc.SyncOutSkipFactor, rc.SyncOutPulseWidth);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null. </exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed. </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string val = (string)value;

                try
                {
                    VnDeviceSyncControl rc = new VnDeviceSyncControl();

                    string[] list = val.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                    rc.SyncInMode = (int)Enum.Parse(typeof(VnDevice.SyncInMode), list[0]);
                    rc.SyncInEdge = (VnDevice.SyncInEdge)Enum.Parse(typeof(VnDevice.SyncInEdge), list[1]);
                    rc.SyncInSkipFactor = UInt16.Parse(list[2]);
                    rc.SyncOutMode = (int)Enum.Parse(typeof(VnDevice.SyncOutMode), list[3]);
                    rc.SyncOutPolarity = (VnDevice.SyncOutPolarity)Enum.Parse(typeof(VnDevice.SyncOutPolarity), list[4]);
                    rc.SyncOutSkipFactor = UInt16.Parse(list[5]);
                    rc.SyncOutPulseWidth = UInt32.Parse(list[6]);

                    return rc;
                }
                catch (Exception)
                {
                    throw new ArgumentException("Unable to convert '" + val + "' to type VnDeviceSyncControl.");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Class used for displaying options for device synchronization.
    /// </summary>
    [TypeConverter(typeof (VnDeviceSyncControlConverter))]
    internal class VnDeviceSyncControl
    {
        /// <summary>
        /// Specifies whether the device is a VN-100 or not.
        /// </summary>
        [SmartPropertyGrid.PropertyHide]
        public bool IsVn100 { get; set; }

        /// <summary>
        /// Specifies whether the device is a VN-200 or not.
        /// </summary>
        [SmartPropertyGrid.PropertyHide]
        public bool IsVn200 { get; set; }

        /// <summary>
        /// Specifies whether the device is a VN-300 or not.
        /// </summary>
        [SmartPropertyGrid.PropertyHide]
        public bool IsVn300 { get; set; }

        //-----------------------
        // Sync-in Settings

        /// <summary>
        /// Input signal synchronization mode.
        /// </summary>
        [DisplayName("Sync-In Mode")]
        [DescriptionAttribute("Input signal synchronization mode.")]
        [SmartPropertyGrid.SortedProperty(0)]
        public int SyncInMode { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncInMode"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncInMode"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncInMode()
        {
            return (int)VnDevice.FactoryDefaultSyncInMode != SyncInMode;
        }


        /// <summary>
        /// Input signal synchronization edge selection.
        /// </summary>
        [Description("Input signal synchronization edge selection.")]
        [SmartPropertyGrid.SortedProperty(1)]
        [DisplayName("Sync-In Edge")]
        public VnDevice.SyncInEdge SyncInEdge { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncInEdge"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncInEdge"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncInEdge()
        {
            return VnDevice.FactoryDefaultSyncInEdge != SyncInEdge;
        }


        /// <summary>
        /// Input signal trigger skip factor.
        /// </summary>
        [Description("Input signal trigger skip factor.")]
        [SmartPropertyGrid.SortedProperty(2)]
        [DisplayName("Sync-In Skip Factor")]
        public ushort SyncInSkipFactor { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncInSkipFactor"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncInSkipFactor"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncInSkipFactor()
        {
            return VnDevice.FactoryDefaultSyncInSkipFactor != SyncInSkipFactor;
        }




        //-----------------------
        // Sync-out Settings

        /// <summary>
        /// Output synchronization signal mode.
        /// </summary>
        [Description("Output synchronization signal mode.")]
        [DisplayName("Sync-Out Mode")]
        [SmartPropertyGrid.SortedProperty(4)]
        public int SyncOutMode { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncOutMode"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncOutMode"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncOutMode()
        {
            if (IsVn100)
            {
                return (int)Vn100.FactoryDefaultSyncOutMode != SyncOutMode;
            }
            if (IsVn200)
            {
                return (int)Vn200.FactoryDefaultSyncOutMode != SyncOutMode;
            }
            if (IsVn300)
            {
                return (int)Vn300.FactoryDefaultSyncOutMode != SyncOutMode;
            }

            throw new NotSupportedException();
        }


        /// <summary>
        /// Output synchronization signal polarity.
        /// </summary>
        [DisplayName("Sync-Out Polarity")]
        [Description("Output synchronization signal polarity.")]
        [SmartPropertyGrid.SortedProperty(5)]
        public VnDevice.SyncOutPolarity SyncOutPolarity { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncOutPolarity"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncOutPolarity"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncOutPolarity()
        {
            if (IsVn100)
            {
                return Vn100.FactoryDefaultSyncOutPolarity != SyncOutPolarity;
            }
            if (IsVn200)
            {
                return Vn200.FactoryDefaultSyncOutPolarity != SyncOutPolarity;
            }
            if (IsVn300)
            {
                return Vn300.FactoryDefaultSyncOutPolarity != SyncOutPolarity;
            }

            throw new NotSupportedException();
        }


        /// <summary>
        /// Output synchronization signal skip factor.
        /// </summary>
        [Description("Output synchronization signal skip factor.")]
        [DisplayName("Sync-Out Skip Factor")]
        [SmartPropertyGrid.SortedProperty(6)]
        public ushort SyncOutSkipFactor { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncOutSkipFactor"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncOutSkipFactor"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncOutSkipFactor()
        {
            return VnDevice.FactoryDefaultSyncOutSkipFactor != SyncOutSkipFactor;
        }



        /// <summary>
        /// Output synchronization signal pulse width.
        /// </summary>
        [DisplayName("Sync-Out Pulse Width")]
        [Description("Output synchronization signal pulse width.")]
        [SmartPropertyGrid.SortedProperty(7)]
        public uint SyncOutPulseWidth { get; set; }

        /// <summary>
        /// Specifies if <see cref="SyncOutPulseWidth"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SyncOutPulseWidth"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSyncOutPulseWidth()
        {
            if (IsVn100)
            {
                return Vn100.FactoryDefaultSyncOutPulseWidth != SyncOutPulseWidth;
            }
            if (IsVn200)
            {
                return Vn200.FactoryDefaultSyncOutPulseWidth != SyncOutPulseWidth;
            }
            if (IsVn300)
            {
                return Vn300.FactoryDefaultSyncOutPulseWidth != SyncOutPulseWidth;
            }

            throw new NotSupportedException();
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="VnDeviceSyncControl"/> class.
        /// </summary>
        public VnDeviceSyncControl()
        {


        }



        /// <summary>
        /// Initializes a new instance of the <see cref="VnDeviceSyncControl"/> class.
        /// </summary>
        /// <param name="syncInMode">The sync in mode.</param>
        /// <param name="syncInEdge">The sync in edge.</param>
        /// <param name="syncInSkipFactor">The sync in skip factor.</param>
        /// <param name="syncOutMode">The sync out mode.</param>
        /// <param name="syncOutPolarity">The sync out polarity.</param>
        /// <param name="syncOutSkipFactor">The sync out skip factor.</param>
        /// <param name="syncOutPulseWidth">Width of the sync out pulse.</param>
        public VnDeviceSyncControl(int syncInMode, VnDevice.SyncInEdge syncInEdge, ushort syncInSkipFactor,
                                   int syncOutMode, VnDevice.SyncOutPolarity syncOutPolarity, ushort syncOutSkipFactor,
                                   uint syncOutPulseWidth)
        {
            SyncInMode = syncInMode;
            SyncInEdge = syncInEdge;
            SyncInSkipFactor = syncInSkipFactor;
            SyncOutMode = syncOutMode;
            SyncOutPolarity = syncOutPolarity;
            SyncOutSkipFactor = syncOutSkipFactor;
            SyncOutPulseWidth = syncOutPulseWidth;
        }



        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (!(obj is VnDeviceSyncControl))
            {
                return false;
            }

            VnDeviceSyncControl other = (VnDeviceSyncControl)obj;

            return SyncInMode == other.SyncInMode
                   && SyncInEdge == other.SyncInEdge
                   && SyncInSkipFactor == other.SyncInSkipFactor
                   && SyncOutMode == other.SyncOutMode
                   && SyncOutPolarity == other.SyncOutPolarity
                   && SyncOutSkipFactor == other.SyncOutSkipFactor
                   && SyncOutPulseWidth == other.SyncOutPulseWidth;

        }
    }



    /// <summary>
    /// Provides the ability to convert a <see cref="VnDeviceCommProtocolControl"/> to 
    /// an <see cref="VnDeviceCommProtocolControl"/> and vice-versa.
    /// </summary>
    internal class VnDeviceCommProtocolControlConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(VnDeviceCommProtocolControl))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }


        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null. </exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed. </exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string) && value is VnDeviceCommProtocolControl)
            {
                VnDeviceCommProtocolControl rc = (VnDeviceCommProtocolControl) value;
                return string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6}", (VnDevice.CountMode) rc.SerialCount, (VnDevice.StatusMode) rc.SerialStatus,
                                     (VnDevice.CountMode) rc.SpiCount, (VnDevice.StatusMode) rc.SpiStatus, rc.SerialChecksum, rc.SpiChecksum, rc.ErrorMode);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null. </exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed. </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string val = (string)value;

                try
                {
                    VnDeviceCommProtocolControl rc = new VnDeviceCommProtocolControl();

                    string[] list = val.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                    rc.SerialCount = (int)Enum.Parse(typeof(VnDevice.CountMode), list[0]);
                    rc.SerialStatus = (int)Enum.Parse(typeof(VnDevice.StatusMode), list[1]);
                    rc.SpiCount = (int)Enum.Parse(typeof(VnDevice.CountMode), list[2]);
                    rc.SpiStatus = (int)Enum.Parse(typeof(VnDevice.StatusMode), list[3]);
                    rc.SerialChecksum = (VnDevice.ChecksumMode)Enum.Parse(typeof(VnDevice.ChecksumMode), list[4]);
                    rc.SpiChecksum = (VnDevice.ChecksumMode)Enum.Parse(typeof(VnDevice.ChecksumMode), list[5]);
                    rc.ErrorMode = (VnDevice.ErrorMode)Enum.Parse(typeof(VnDevice.ErrorMode), list[6]);

                    return rc;
                }
                catch (Exception)
                {
                    throw new ArgumentException("Unable to convert '" + val + "' to type VnDeviceCommProtocolControl.");
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Class used for displaying options for device communication protocol control.
    /// </summary>
    [TypeConverter(typeof (VnDeviceCommProtocolControlConverter))]
    internal class  VnDeviceCommProtocolControl
    {
        /// <summary>
        /// Provides the ability to append a counter to the end of the serial asynchronous messages.
        /// </summary>
        [Description("Provides the ability to append a counter to the end of the serial asynchronous messages.")]
        [SmartPropertyGrid.SortedProperty(0)]
        [DisplayName("Serial Count")]
        public int SerialCount { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="SerialCount"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SerialCount"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSerialCount()
        {
            return (int)VnDevice.FactoryDefaultSerialCount != SerialCount;
        }


        /// <summary>
        /// Provides the ability to append the status to the end of the serial asynchronous messages.
        /// </summary>
        [Description("Provides the ability to append the status to the end of the serial asynchronous messages.")]
        [SmartPropertyGrid.SortedProperty(1)]
        [DisplayName("Serial Status")]
        public int SerialStatus { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="SerialStatus"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SerialStatus"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSerialStatus()
        {
            return (int)VnDevice.FactoryDefaultSerialStatus != SerialStatus;
        }


        /// <summary>
        /// Provides the ability to append a counter to the end of the SPI packets.
        /// </summary>
        [Description("Provides the ability to append a counter to the end of the SPI packets.")]
        [SmartPropertyGrid.SortedProperty(2)]
        [DisplayName("SPI Count")]
        public int SpiCount { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="SpiCount"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SpiCount"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSpiCount()
        {
            return (int)VnDevice.FactoryDefaultSpiCount != SpiCount;
        }


        /// <summary>
        /// Provides the ability to append the status to the end of the SPI packets.
        /// </summary>
        [Description("Provides the ability to append the status to the end of the SPI packets.")]
        [SmartPropertyGrid.SortedProperty(3)]
        [DisplayName("SPI Status")]
        public int SpiStatus { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="SpiStatus"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SpiStatus"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSpiStatus()
        {
            return (int)VnDevice.FactoryDefaultSpiStatus != SpiStatus;
        }


        /// <summary>
        /// Type of checksum used for serial communications.
        /// </summary>
        [Description("Type of checksum used for serial communications.")]
        [SmartPropertyGrid.SortedProperty(4)]
        [DisplayName("Serial Checksum")]
        public VnDevice.ChecksumMode SerialChecksum { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="SerialChecksum"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SerialChecksum"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSerialChecksum()
        {
            return VnDevice.FactoryDefaultSerialChecksum != SerialChecksum;
        }


        /// <summary>
        /// Type of checksum used for the SPI communications.
        /// </summary>
        [DisplayName("SPI Checksum")]
        [Description("Type of checksum used for the SPI communications.")]
        [SmartPropertyGrid.SortedProperty(5)]
        public VnDevice.ChecksumMode SpiChecksum { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="SpiChecksum"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="SpiChecksum"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeSpiChecksum()
        {
            return VnDevice.FactoryDefaultSpiChecksum != SpiChecksum;
        }


        /// <summary>
        /// Specifies the action taken when errors are generated.
        /// </summary>
        [Description("Specifies the action taken when errors are generated.")]
        [DisplayName("Error Mode")]
        [SmartPropertyGrid.SortedProperty(6)]
        public VnDevice.ErrorMode ErrorMode { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="ErrorMode"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="ErrorMode"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeErrorMode()
        {
            return VnDevice.FactoryDefaultErrorMode != ErrorMode;
        }




        /// <summary>
        /// Initializes a new instance of the <see cref="VnDeviceCommProtocolControl"/> class.
        /// </summary>
        public VnDeviceCommProtocolControl()
        {

        }



        /// <summary>
        /// Initializes a new instance of the <see cref="VnDeviceCommProtocolControl"/> class.
        /// </summary>
        /// <param name="serialCount">The serial count.</param>
        /// <param name="serialStatus">The serial status.</param>
        /// <param name="spiCount">The SPI count.</param>
        /// <param name="spiStatus">The SPI status.</param>
        /// <param name="serialChecksum">The serial checksum.</param>
        /// <param name="spiChecksum">The SPI checksum.</param>
        /// <param name="errorMode">The error mode.</param>
        public VnDeviceCommProtocolControl(int serialCount, int serialStatus, int spiCount, int spiStatus,
                                   VnDevice.ChecksumMode serialChecksum, VnDevice.ChecksumMode spiChecksum,
                                   VnDevice.ErrorMode errorMode)
        {
            SerialCount = serialCount;
            SerialStatus = serialStatus;
            SpiCount = spiCount;
            SpiStatus = spiStatus;
            SerialChecksum = serialChecksum;
            SpiChecksum = spiChecksum;
            ErrorMode = errorMode;
        }



        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (!(obj is VnDeviceCommProtocolControl))
            {
                return false;
            }

            VnDeviceCommProtocolControl other = (VnDeviceCommProtocolControl)obj;

            return SerialCount == other.SerialCount
                   && SerialStatus == other.SerialStatus
                   && SpiCount == other.SpiCount
                   && SpiStatus == other.SpiStatus
                   && SerialChecksum == other.SerialChecksum
                   && SpiChecksum == other.SpiChecksum
                   && ErrorMode == other.ErrorMode;
        }
    }


    /// <summary>
    /// Class used for displaying options for device magnetometer calibration.
    /// </summary>
    [TypeConverter(typeof (VnMagnetometerCalibrationControlConverter))]
    internal class VnMagnetometerCalibrationControl
    {
        private readonly VnDevice _vnDevice;


        /// <summary>
        /// Controls the mode of operation for the onboard real-time magnetometer hard/soft iron compensation algorithm.
        /// </summary>
        [Description("Controls the mode of operation for the onboard real-time magnetometer hard/soft iron compensation algorithm.")]
        [SmartPropertyGrid.SortedProperty(0)]
        [DisplayName("HSI Mode")]
        public VnDevice.HsiMode HsiMode { get; set; }

        /// <summary>
        /// Specifies if <see cref="HsiMode"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="HsiMode"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeHsiMode()
        {
            return HsiMode != _vnDevice.FactoryDefaultHsiMode;
        }


        /// <summary>
        /// Controls the type of measurements that are provided as outputs from the magnetometer
        /// sensor and also subsequently used in the attitude filter.
        /// </summary>
        [Description("Controls the type of measurements that are provided as outputs from the magnetometer sensor and also subsequently used in the attitude filter.")]
        [DisplayName("HSI Output")]
        [SmartPropertyGrid.SortedProperty(1)]
        public int HsiOutput { get; set; }

        /// <summary>
        /// Specifies if <see cref="HsiOutput"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="HsiOutput"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeHsiOutput()
        {
            return HsiOutput != (int)_vnDevice.FactoryDefaultHsiOutput;
        }





        /// <summary>
        /// Controls how quickly the hard/soft iron solution is allowed to converge onto a new solution. 
        /// The slower the convergence the more accurate the estimate of the hard/soft iron solution.
        /// A quicker convergence will provide a less accurate estimate of the hard/soft iron 
        /// parameters, but for applications where the hard/soft iron changes rapidly 
        /// may provide a more accurate attitude estimate.
        /// 
        /// Range: 1 to 5
        /// 1 = Solution converges slowly over approximately 60-90 seconds.
        /// 5 = Solution converges rapidly over approximately 15-20 seconds.
        /// </summary>
        [DisplayName("Converge Rate")]
        [Description("Controls how quickly the hard/soft iron solution is allowed to converge onto a new solution. The slower the convergence the more accurate the estimate of the hard/soft iron solution. A quicker convergence will provide a less accurate estimate of the hard/soft iron parameters, but for applications where the hard/soft iron changes rapidly may provide a more accurate attitude estimate.\n\nRange: 1 to 5\n1 = Solution converges slowly over approximately 60-90 seconds.\n5 = Solution converges rapidly over approximately 15-20 seconds.")]
        [SmartPropertyGrid.SortedProperty(2)]
        public byte ConvergeRate { get; set; }

        /// <summary>
        /// Specifies if <see cref="ConvergeRate"/> should be serialized.
        /// </summary>
        /// <returns><c>true</c> if <see cref="ConvergeRate"/> should be serialized, <c>false</c> otherwise.</returns>
        public bool ShouldSerializeConvergeRate()
        {
            return ConvergeRate != _vnDevice.FactoryDefaultHsiConvergeRate;
        }




        /// <summary>
        /// Initializes a new instance of the <see cref="VnMagnetometerCalibrationControl"/> class.
        /// </summary>
        public VnMagnetometerCalibrationControl()
        {

        }


        /// <summary>
        /// Initializes a new instance of the <see cref="VnMagnetometerCalibrationControl"/> class.
        /// </summary>
        /// <param name="hsiMode">The HSI mode.</param>
        /// <param name="hsiOutput">The HSI output.</param>
        /// <param name="convergeRate">The converge rate.</param>
        /// <param name="vnDevice">Instance of a <see cref="VnDevice"/> (or any of the derived concrete classes).</param>
        public VnMagnetometerCalibrationControl(VnDevice.HsiMode hsiMode, int hsiOutput, byte convergeRate, VnDevice vnDevice)
        {
            _vnDevice = vnDevice;
            HsiMode = hsiMode;
            HsiOutput = hsiOutput;
            ConvergeRate = convergeRate;
        }


        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (!(obj is VnMagnetometerCalibrationControl))
            {
                return false;
            }

            VnMagnetometerCalibrationControl other = (VnMagnetometerCalibrationControl)obj;

            return HsiMode == other.HsiMode
                   && HsiOutput == other.HsiOutput
                   && ConvergeRate == other.ConvergeRate;
        }
    }
}
