using System;
using System.ComponentModel;

namespace TorteDex.SensorExplorer.Model
{
    /// <summary>
    /// A named stream of values of one type (attitude, acceleration...) coming from a source: a
    /// sensor, a data set or a built-in function.
    /// </summary>
    public class DataStream : INotifyPropertyChanged
    {
        private string _name;

        /// <param name="sourceId">The id of the source (the sensor id, or the data set's name).</param>
        /// <param name="index">The position of the stream among the same-named streams of its source.</param>
        public DataStream(string name, Type type, string units, string sourceId, int index = 0)
        {
            _name = name;
            Type = type;
            Units = units;
            SourceId = sourceId;
            Index = index;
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

        public Type Type { get; private set; }

        public string Units { get; private set; }

        public string SourceId { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// The object the values come from: a Sensor, an IDataSet, or null.
        /// </summary>
        public object Source { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
