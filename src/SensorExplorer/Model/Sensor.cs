using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Model.Ui.Properties;

namespace TorteDex.SensorExplorer.Model
{
    /// <summary>
    /// A connected device as the program sees it: its id, model and name, its data streams, the
    /// object that talks to it (LowLevelAccess) and its item properties. Sensor packages fill the
    /// streams, the access object and the properties in through the protected setters.
    /// </summary>
    public class Sensor : INotifyPropertyChanged
    {
        private readonly EnhancedObservableCollection<DataStream> _dataStreams = new EnhancedObservableCollection<DataStream>(false, true);
        private string _name;

        public Sensor(string sensorId, string model)
        {
            SensorId = sensorId;
            Model = model;
            _name = sensorId;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        /// <summary>The device's own id (serial number), "N/A" when unknown.</summary>
        public string SensorId { get; private set; }

        /// <summary>The model, e.g. "VN-100T".</summary>
        public string Model { get; private set; }

        public Bitmap Image { get; set; }

        public object LowLevelAccess { get; private set; }

        public IUiProperties UiProperties { get; private set; }

        public IObservableCollection<DataStream> DataStreams
        {
            get { return _dataStreams; }
        }

        protected void AddDataStreamsToProperty(IEnumerable<DataStream> newDataStreams)
        {
            _dataStreams.DelayNotificationsAndEnableModifying();
            _dataStreams.AddRange(newDataStreams);
            _dataStreams.PushNotificationsAndDisableModifying();
        }

        protected void SetLowLevelAccessProperty(object lowLevelAccess)
        {
            LowLevelAccess = lowLevelAccess;
        }

        protected void SetUiPropertiesProperty(object uiProperties)
        {
            UiProperties = uiProperties as IUiProperties;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
