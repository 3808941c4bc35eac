/*
 * Wraps a native legend inside the generic Legend control and keeps the two in step. The native
 * legend is built once, by LoadNativeLegend, when a graph supplies its ScatterGraph. Items added
 * before that are picked up by the initial copy; later additions and color changes are forwarded
 * directly. Each entry is linked to the native plot that its source plot has for that graph.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace TorteDex.Graphing.Ni
{
    internal class NiLegend : Legend
    {
        private NationalInstruments.UI.WindowsForms.Legend _nativeLegend;
        private NationalInstruments.UI.WindowsForms.ScatterGraph _nativeGraph;

        public NiLegend()
        {
            Items.CollectionChanged += Items_CollectionChanged;
        }


        internal void LoadNativeLegend(ScatterGraph graph)
        {
            // Later calls return at once, so the legend stays bound to the first graph it was
            // loaded for.
            if (_nativeLegend != null)
                return;

            _nativeGraph = graph;
            var nLegend = new NationalInstruments.UI.WindowsForms.Legend();

            nLegend.Dock = DockStyle.Fill;
            nLegend.BackColor = this.BackColor;
            nLegend.Border = new FlatBorder { LineColor = BorderColor };
            nLegend.ForeColor = ForeColor;

            nLegend.ItemLayoutMode = LegendItemLayoutMode.HorizontalWrap;
            nLegend.ItemSize = new Size(10, 10);

            // Initially load all legend items
            foreach (var item in Items)
            {
                var legendItem = (NiLegendItem)item;

                // Source must be an NiPlot, reached through INiPlot; GetNativePlot returns that
                // plot's native plot for this graph, creating it if needed.
                var plot = (INiPlot)legendItem.Source;
                var nLegendItem = new NationalInstruments.UI.LegendItem(plot.GetNativePlot(graph), legendItem.Text);

                nLegend.Items.Add(nLegendItem);
            }

            _nativeLegend = nLegend;
            Controls.Add(_nativeLegend);
        }


        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_nativeLegend == null)
                return;

            // Before loading there is no native legend to update. After loading, only additions
            // are mirrored.
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;

            foreach (NiLegendItem legendItem in e.NewItems)
            {
                var plot = (INiPlot)legendItem.Source;
                var nLegendItem = new NationalInstruments.UI.LegendItem(plot.GetNativePlot(_nativeGraph), legendItem.Text);

                _nativeLegend.Items.Add(nLegendItem);
            }

        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            if (_nativeLegend != null)
                _nativeLegend.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);

            if (_nativeLegend != null)
                _nativeLegend.ForeColor = ForeColor;
        }

        protected override void OnBorderColorChanged(EventArgs e)
        {
            base.OnBorderColorChanged(e);

            if (_nativeLegend != null)
                _nativeLegend.Border = new FlatBorder { LineColor = BorderColor };
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // NiGraph.PlaceLegend sizes the legend from this value, so once loaded it follows the
            // native legend's layout.
            return _nativeLegend == null ? base.GetPreferredSize(proposedSize) : _nativeLegend.GetPreferredSize(proposedSize);
        }
    }
}
