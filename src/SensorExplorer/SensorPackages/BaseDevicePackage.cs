/*
 * Base for device packages that keep one access object per Sensor in a private dictionary, reached
 * only through these protected helpers. Registering a sensor twice makes Dictionary.Add throw
 * ArgumentException, and getting an unregistered sensor throws KeyNotFoundException.
 * ContainsAccessObject allows a check first.
 */
using System.Collections.Generic;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.SensorPackages
{
    internal class BaseDevicePackage<T>
    {
        protected void RegisterAccessObject(Sensor sensor, T accessObject)
        {
            _accessObjects.Add(sensor, accessObject);
        }

        protected void UnregisterAccessObject(Sensor sensor)
        {
            _accessObjects.Remove(sensor);
        }

        protected T GetAccessObject(Sensor sensor)
        {
            return _accessObjects[sensor];
        }

        protected bool ContainsAccessObject(Sensor sensor)
        {
            return _accessObjects.ContainsKey(sensor);
        }

        private readonly Dictionary<Sensor, T> _accessObjects = new Dictionary<Sensor, T>();
    }
}
