using System;
using System.Linq;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.DeviceConnect;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Views.Device;

namespace TorteDex.SensorExplorer.Controllers.DeviceConnect
{
    /// <summary>
    /// Drives the connect view: offers the kinds of device the registered device packages handle
    /// and, on Connect, has the sensor system connect through the selected package. The view is
    /// closed once a sensor has been added; after a failed attempt it stays open for another.
    /// </summary>
    public class DeviceConnectController
    {
        /// <summary>Gives a newly connected sensor its name.</summary>
        public delegate string DetermineSensorName(Sensor sensor);

        private readonly IDeviceConnectView _view;
        private readonly IElementRepository _elementRepo;
        private readonly ISensorSystem _sensorSystem;

        /// <param name="sensorNamingCb">
        /// The namer of new sensors; the sensor system names a new sensor with it itself, as no
        /// name is passed on.
        /// </param>
        public DeviceConnectController(IDeviceConnectView view, IDeviceConnectTypes deviceConnectTypes,
            IElementRepository elementRepo, ISensorSystem sensorSystem, DetermineSensorName sensorNamingCb)
        {
            _view = view;
            _elementRepo = elementRepo;
            _sensorSystem = sensorSystem;

            _view.DeviceConnectTypes = deviceConnectTypes.GetAvailableDeviceConnectTypes();
            _view.ConnectRequested += ViewConnectRequested;
        }

        private void ViewConnectRequested(object sender, EventArgs e)
        {
            DeviceConnectType connectType = _view.SelectedDeviceConnectType;
            if (connectType == null)
                return;

            ISensorPackageV1 sensorPackage = _elementRepo.RetrieveElementList(Model.Common.DevicePackageTypeId)
                .Cast<ISensorPackageV1>().First(x => x.DispayName == connectType.Name);
            int sensorCount = _elementRepo.RetrieveElementList(Model.Common.SensorTypeId).Count;

            _view.IsConnecting = true;
            try
            {
                _sensorSystem.ConnectToSensor(connectType.ConnectionParameters, sensorPackage);
            }
            finally
            {
                _view.IsConnecting = false;
            }

            if (_elementRepo.RetrieveElementList(Model.Common.SensorTypeId).Count > sensorCount)
                _view.ConnectionMade();
        }
    }
}
