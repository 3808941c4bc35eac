using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Systems;

namespace TorteDex.SensorExplorer.Views.Data.Raw
{
    /// <summary>
    /// A status window of a sensor: lines of "name: value" made from the latest values of some of the
    /// sensor's data streams, refreshed twice a second until the window closes.
    /// </summary>
    internal abstract class SensorStatusView : KryptonPanel
    {
        private static readonly DateTime GpsEpoch = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);

        private readonly IDataSystem _dataSystem;
        private readonly DataStream[] _dataStreams;
        private readonly object[] _latestValues;
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(12) };
        private readonly Dictionary<string, KryptonLabel> _valueLabels = new Dictionary<string, KryptonLabel>();
        private readonly Timer _refreshTimer = new Timer { Interval = 500 };

        protected SensorStatusView(Sensor sensor, ISensorSystem sensorSystem, IDataSystem dataSystem, params string[] dataStreamNames)
        {
            _dataSystem = dataSystem;
            var sensorDataStreams = sensorSystem.GetAllDataStreamsForSensor(sensor);
            _dataStreams = dataStreamNames.Select(n => sensorDataStreams.FirstOrDefault(ds => ds.Name == n)).Where(ds => ds != null).ToArray();
            _latestValues = new object[_dataStreams.Length];

            Size = new Size(460, 380);
            Controls.Add(_table);
            _dataSystem.AddDataStreamListener(DataStreamListener, this, _dataStreams);
            _refreshTimer.Tick += (s, e) => ShowStatus();
            _refreshTimer.Start();
            Disposed += StatusViewDisposed;
        }

        /// <summary>
        /// The status lines (name, text), from the latest values.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, string>> GetStatusLines();

        /// <summary>
        /// The latest value of the sensor's data stream of that name, or null when none came yet.
        /// </summary>
        protected object Latest(string dataStreamName)
        {
            var index = Array.FindIndex(_dataStreams, ds => ds.Name == dataStreamName);
            return index < 0 ? null : _latestValues[index];
        }

        /// <summary>
        /// The date and time of a GPS week and time of week (seconds), as GPS time.
        /// </summary>
        protected static string GpsTimeText(object week, object timeOfWeek)
        {
            if (week == null || timeOfWeek == null)
                return null;
            var time = GpsEpoch.AddDays(7 * Convert.ToDouble(week)).AddSeconds(Convert.ToDouble(timeOfWeek));
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", time);
        }

        /// <summary>
        /// The value in the format, or null for no value.
        /// </summary>
        protected static string Format(object value, string format)
        {
            return value == null ? null : string.Format(format, value);
        }

        protected static KeyValuePair<string, string> Line(string name, string text)
        {
            return new KeyValuePair<string, string>(name, text ?? "-");
        }

        protected void ShowStatus()
        {
            foreach (var line in GetStatusLines())
            {
                KryptonLabel valueLabel;
                if (!_valueLabels.TryGetValue(line.Key, out valueLabel))
                {
                    valueLabel = new KryptonLabel();
                    _valueLabels.Add(line.Key, valueLabel);
                    _table.Controls.Add(new KryptonLabel { Text = line.Key + ":", LabelStyle = LabelStyle.BoldControl });
                    _table.Controls.Add(valueLabel);
                }
                valueLabel.Text = line.Value;
            }
        }

        private void DataStreamListener(object listenId, object[] newValues)
        {
            for (int i = 0; i < newValues.Length && i < _latestValues.Length; i++)
            {
                if (newValues[i] != null)
                    _latestValues[i] = newValues[i];
            }
        }

        private void StatusViewDisposed(object sender, EventArgs e)
        {
            _refreshTimer.Dispose();
            _dataSystem.RemoveDataStreamListener(DataStreamListener, this);
        }
    }
}
