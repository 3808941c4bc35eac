/*
 * Defines the generic plot model. A non-generic base carries the name and line color, and a typed
 * subclass adds the x- and y-axis pair and the abstract data operations. Each setter stores the
 * new value, then calls the matching On...Changed hook only when the value differs from the old
 * one. Subclasses such as NiPlot override these hooks to push changes outward.
 */
using System.Drawing;

namespace TorteDex.Graphing
{
    public abstract class Plot
    {
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The old value is read before assignment so Equals can compare it; setting the
                // same text again raises no change.
                var tmp = Name;
                _name = value;

                if (!tmp.Equals(Name))
                    OnNameChanged(System.EventArgs.Empty);
            }
        }

        public Color LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                // Color.Equals also compares whether a color is named, so a named color and an
                // unnamed color with the same ARGB value count as a change.
                var tmp = LineColor;
                _lineColor = value;

                if (!tmp.Equals(this.LineColor))
                    OnLineColorChanged(System.EventArgs.Empty);
            }
        }

        private string _name = "";
        private Color _lineColor;

        protected virtual void OnNameChanged(System.EventArgs e)
        {
            
        }

        protected virtual void OnLineColorChanged(System.EventArgs e)
        {
            
        }
    }

    public abstract class Plot<T, U> : Plot
    {
        private Axis<T> _xAxis;
        private Axis<U> _yAxis;

        /// <summary>
        /// The axes are stored as given; subclasses such as NiPlot cast them to their own axis
        /// type.
        /// </summary>
        protected Plot(Axis<T> xAxis, Axis<U> yAxis)
        {
            _xAxis = xAxis;
            _yAxis = yAxis;
        }

        public abstract void ClearData();

        public abstract void Append(T xValue, U yValue);

        public abstract void Append(T[] xValues, U[] yValues);

        /// <summary>
        /// Gets or sets the x-axis (abscissa) used by this plot.
        /// </summary>
        public Axis<T> XAxis
        {
            get { return _xAxis; }
            set
            {
                // The hook fires only when the new axis differs from the old one by Equals; the
                // base hooks do nothing.
                var tmp = XAxis;
                _xAxis = value;

                if (!tmp.Equals(XAxis))
                    OnXAxisChanged(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the y-axis (ordinate) used by this plot.
        /// </summary>
        public Axis<U> YAxis
        {
            get { return _yAxis; }
            set
            {
                var tmp = YAxis;
                _yAxis = value;

                if (!tmp.Equals(YAxis))
                    OnYAxisChanged(System.EventArgs.Empty);
            }
        }

        protected virtual void OnXAxisChanged(System.EventArgs e)
        {
            
        }

        protected virtual void OnYAxisChanged(System.EventArgs e)
        {
            
        }
    }
}
