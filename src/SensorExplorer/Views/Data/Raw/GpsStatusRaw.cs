using System.Collections.Generic;
using System.Linq;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Data.Export;
using TorteDex.SensorExplorer.Model.Systems;

namespace TorteDex.SensorExplorer.Views.Data.Raw
{
    /// <summary>
    /// The GPS solution of a sensor as it sends it: each GPS data stream's latest value, component by
    /// component, unconverted.
    /// </summary>
    internal class GpsStatusRaw : SensorStatusView
    {
        private static readonly string[] GpsDataStreamNames =
            {
                "GpsTow", "GpsWeek", "GpsFix", "NumberOfSatellites", "GpsPositionLla", "GpsPositionEcef",
                "GpsVelocityNed", "GpsVelocityEcef", "GpsPositionUncertainty", "GpsVelocityUncertainty", "GpsTimeUncertainty"
            };

        private readonly Dictionary<string, DataStream> _dataStreams;

        public GpsStatusRaw(Sensor sensor, ISensorSystem sensorSystem, IDataSystem dataSystem)
            : base(sensor, sensorSystem, dataSystem, GpsDataStreamNames)
        {
            _dataStreams = sensorSystem.GetAllDataStreamsForSensor(sensor).Where(ds => GpsDataStreamNames.Contains(ds.Name)).ToDictionary(ds => ds.Name);
            ShowStatus();
        }

        protected override IEnumerable<KeyValuePair<string, string>> GetStatusLines()
        {
            foreach (var name in GpsDataStreamNames.Where(n => _dataStreams != null && _dataStreams.ContainsKey(n)))
            {
                var dataStream = _dataStreams[name];
                var components = ExportColumns.Components(dataStream.Type);
                var values = ExportColumns.Values(dataStream.Type, Latest(name));
                for (int i = 0; i < components.Length; i++)
                    yield return Line((name + " " + components[i]).Trim(), values[i] == null ? null : ExportColumns.Format(values[i]));
            }
        }
    }
}
