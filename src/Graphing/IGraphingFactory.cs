/*
 * Declares a factory for typed graphs, axes and plots, plus legends and legend items built from a
 * given plot.
 */
using NationalInstruments.UI;

namespace TorteDex.Graphing
{
    public interface IGraphingFactory
    {

        Graph<T,U> NewGraph<T,U>();

        Graph<T,U> NewGraph<T,U>(Axis<T> xAxis, Axis<U> yAxis);

        Axis<T> NewAxis<T>();

        Plot<T,U> NewPlot<T,U>(Axis<T> xAxis, Axis<U> yAxis);

        LegendItem NewLegendItem<T,U>(string text, Plot<T,U> source);

        Legend NewLegend();

    }

}
