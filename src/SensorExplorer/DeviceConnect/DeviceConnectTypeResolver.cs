/*
 * Builds the list of device connection types from every sensor package registered in the element
 * repository under the device package type id. ExtensionSystem registers those packages while it
 * scans extension DLLs, so the list reflects whatever has been loaded by the time it is requested.
 */
using System.Collections.Generic;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.DeviceConnect;
using TorteDex.SensorExplorer.Model.Extensions;

namespace TorteDex.SensorExplorer.DeviceConnect
{
    using Common = TorteDex.SensorExplorer.Model.Common;

    class DeviceConnectTypeResolver : IDeviceConnectTypes
    {
        private readonly IElementRepository _elementRepository;

        public DeviceConnectType[] GetAvailableDeviceConnectTypes()
        {
            var list = new List<DeviceConnectType>();

            foreach (ISensorPackageV1 sensorPackage in _elementRepository.RetrieveElementList(Common.DevicePackageTypeId))
            {
                var dct = new DeviceConnectType();
                dct.Name = sensorPackage.DispayName;
                dct.ConnectionParameters = sensorPackage.ConnectionParameters;
                list.Add(dct);
            }
            
            // Returns an empty array when no packages are registered.
            return list.ToArray();
        }

        public DeviceConnectTypeResolver(IElementRepository elementRepository)
        {
            _elementRepository = elementRepository;
        }
    }
}
