/*
 * Defines abstract building blocks for chart controls: an axis with a caption and a value range, a
 * graph control with a title, optional legend and plot-area colours, a generic graph that adds an
 * observable plot list and abstract X and Y axis collections, and a legend control holding legend
 * items. Each property setter stores the new value first and then calls a protected virtual
 * On...Changed hook, so an override in a derived control already sees the new value. Axis hooks
 * run on every assignment, while Graph and Legend hooks run only when the new value differs from
 * the old one by Equals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace TorteDex.Graphing
{
    /// <summary>
    /// Axis over values of type T; derived classes decide how major divisions are shown and can
    /// react to caption or range changes by overriding the hooks below.
    /// </summary>
    public abstract class Axis<T>
    {
        public abstract bool DisplayMajorDivisions { get; set; }

        /// <summary>
        /// OnCaptionChanged runs even when the same caption is assigned again.
        /// </summary>
        public string Caption { get { return _caption; } set { _caption = value; OnCaptionChanged(); } }
        private string _caption = "";
        public TorteDex.Graphing.Range<T> Range { get { return _range; } set { _range = value; OnRangeChanged(); } }
        private TorteDex.Graphing.Range<T> _range = new TorteDex.Graphing.Range<T>();

        protected virtual void OnCaptionChanged()
        {
        }
        protected virtual void OnRangeChanged()
        {
        }
    }
    public abstract class Graph : Control
    {
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                string oldTitle = Title;
                _title = value;
                // Reassigning the same text raises no OnTitleChanged.
                if (!oldTitle.Equals(Title))
                    OnTitleChanged(EventArgs.Empty);
            }
        }
        private string _title = "Untitled Graph";

        public Legend Legend
        {
            get
            {
                return _legend;
            }
            set
            {
                Legend oldLegend = Legend;
                _legend = value;
                // Raises OnLegendChanged when a non-null legend is replaced by a different one or
                // by null, or when null is replaced by a legend; assigning null over null raises
                // nothing.
                if ((oldLegend != null && !oldLegend.Equals(Legend))
                    || (oldLegend == null && Legend != null))
                        OnLegendChanged(EventArgs.Empty);
            }
        }
        private Legend _legend = null;

        public System.Drawing.Color PlotAreaColor
        {
            get
            {
                return _plotAreaColor;
            }
            set
            {
                System.Drawing.Color oldColor = PlotAreaColor;
                _plotAreaColor = value;
                if (!oldColor.Equals(PlotAreaColor))
                    OnPlotAreaColorChanged(EventArgs.Empty);
            }
        }
        private System.Drawing.Color _plotAreaColor = System.Drawing.Color.White;
        public System.Drawing.Color PlotAreaBorderColor
        {
            get
            {
                return _plotAreaBorderColor;
            }
            set
            {
                System.Drawing.Color oldColor = PlotAreaBorderColor;
                _plotAreaBorderColor = value;
                if (!oldColor.Equals(PlotAreaBorderColor))
                    OnPlotAreaBorderColorChanged(EventArgs.Empty);
            }
        }
        private System.Drawing.Color _plotAreaBorderColor = System.Drawing.Color.Black;

        protected virtual void OnTitleChanged(EventArgs e)
        {
        }
        protected virtual void OnLegendChanged(EventArgs e)
        {
        }
        protected virtual void OnPlotAreaColorChanged(EventArgs e)
        {
        }
        protected virtual void OnPlotAreaBorderColorChanged(EventArgs e)
        {
        }
    }
    /// <summary>
    /// Graph whose plots and axes are typed by T on the X side and U on the Y side; Plots is
    /// created empty in the constructor, and outside code can change only its contents, not the
    /// collection itself.
    /// </summary>
    public abstract class Graph<T, U> : TorteDex.Graphing.Graph
    {
        public ObservableCollection<TorteDex.Graphing.Plot<T, U>> Plots { get; private set; }

        public abstract ICollection<Axis<T>> XAxes { get; }
        public abstract ICollection<Axis<U>> YAxes { get; }

        protected Graph()
        {
            Plots = new ObservableCollection<TorteDex.Graphing.Plot<T, U>>();
        }
    }
    /// <summary>
    /// Legend control whose Items collection is created empty in the constructor and is observable,
    /// so its changes can be watched.
    /// </summary>
    public abstract class Legend : Control
    {
        public ObservableCollection<TorteDex.Graphing.LegendItem> Items { get; private set; }

        public System.Drawing.Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                System.Drawing.Color oldColor = BorderColor;
                _borderColor = value;
                if (!oldColor.Equals(BorderColor))
                    OnBorderColorChanged(EventArgs.Empty);
            }
        }
        private System.Drawing.Color _borderColor = System.Drawing.Color.Black;

        /// <summary>
        /// Keeps the colour in its own field instead of the base Control value, defaulting to
        /// white, and calls Control's OnBackColorChanged only when the colour actually changes.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                System.Drawing.Color oldColor = BackColor;
                _backColor = value;
                if (!oldColor.Equals(BackColor))
                    OnBackColorChanged(EventArgs.Empty);
            }
        }
        private System.Drawing.Color _backColor = System.Drawing.Color.White;

        /// <summary>
        /// Follows the same pattern as BackColor, defaulting to black.
        /// </summary>
        public override System.Drawing.Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                System.Drawing.Color oldColor = _foreColor;
                _foreColor = value;
                if (!oldColor.Equals(ForeColor))
                    OnForeColorChanged(EventArgs.Empty);
            }
        }
        private System.Drawing.Color _foreColor = System.Drawing.Color.Black;

        protected Legend()
        {
            Items = new ObservableCollection<TorteDex.Graphing.LegendItem>();
        }

        protected virtual void OnBorderColorChanged(EventArgs e)
        {
        }
    }

    /// <summary>
    /// Pairs display text with the plot it describes; both properties can still be changed after
    /// construction.
    /// </summary>
    public class LegendItem
    {
        public string Text { get; set; }
        public TorteDex.Graphing.Plot Source { get; set; }

        public LegendItem(string text, TorteDex.Graphing.Plot source)
        {
            Text = text;
            Source = source;
        }
    }
}
