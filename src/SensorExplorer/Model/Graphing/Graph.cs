using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using TorteDex.Common;
using TorteDex.ComponentModel;

namespace TorteDex.SensorExplorer.Model.Graphing
{
    public enum DynamicGraphType
    {
        Attitude,
        Location,
        Acceleration,
        AngularRate,
        Magnetic
    }

    /// <summary>
    /// Base of the graph model objects: raises PropertyChanged when a property is set.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class GraphElement : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, string propertyName)
        {
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A graph: its plots on their axes, its colours and the view that draws it. The project saves
    /// the data members (id, name and colours).
    /// </summary>
    [DataContract(Namespace = "")]
    public class Graph : GraphElement
    {
        private string _name;
        private Color _backgroundColor, _textColor, _borderColor;
        private object _uiView;

        public Graph()
        {
            Id = Guid.NewGuid();
            Initialize(default(StreamingContext));
        }

        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            Plots = new ObservableCollection<Plot>();
            XAxes = new ObservableCollection<Axis>();
            YAxes = new ObservableCollection<Axis>();
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value, "Name"); }
        }

        [DataMember]
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { Set(ref _backgroundColor, value, "BackgroundColor"); }
        }

        [DataMember]
        public Color TextColor
        {
            get { return _textColor; }
            set { Set(ref _textColor, value, "TextColor"); }
        }

        [DataMember]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { Set(ref _borderColor, value, "BorderColor"); }
        }

        public ObservableCollection<Plot> Plots { get; private set; }
        public ObservableCollection<Axis> XAxes { get; private set; }
        public ObservableCollection<Axis> YAxes { get; private set; }

        /// <summary>The control that draws this graph.</summary>
        public object UiView
        {
            get { return _uiView; }
            set { Set(ref _uiView, value, "UiView"); }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// One line of a graph: the values a transformer takes from a data stream, against time (X).
    /// </summary>
    public class Plot : GraphElement
    {
        private string _name;
        private Color _color;
        private Axis _xAxis, _yAxis;

        /// <summary>Raised by AppendData with the new times (Item1) and values (Item2).</summary>
        public event EventHandler<DoubleValueEventArgs<DateTime[], object[]>> DataAppended;

        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value, "Name"); }
        }

        public Color Color
        {
            get { return _color; }
            set { Set(ref _color, value, "Color"); }
        }

        public Axis XAxis
        {
            get { return _xAxis; }
            set { Set(ref _xAxis, value, "XAxis"); }
        }

        public Axis YAxis
        {
            get { return _yAxis; }
            set { Set(ref _yAxis, value, "YAxis"); }
        }

        public void AppendData(DateTime[] times, object[] values)
        {
            if (DataAppended != null)
                DataAppended(this, new DoubleValueEventArgs<DateTime[], object[]>(times, values));
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// An axis of a graph for values of one type: its name, and its range, which either follows
    /// the data (AxisMode.Auto) or is fixed (AxisMode.Manual).
    /// </summary>
    public class Axis : GraphElement
    {
        private string _name;
        private AxisMode _mode;
        private Range _range = new Range(0, 1);

        public Axis(Type dataType)
        {
            DataType = dataType;
        }

        public Type DataType { get; private set; }

        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value, "Name"); }
        }

        public AxisMode Mode
        {
            get { return _mode; }
            set { Set(ref _mode, value, "Mode"); }
        }

        public Range Range
        {
            get { return _range; }
            set { Set(ref _range, value, "Range"); }
        }
    }
}
