/*
 * A single shared factory that creates the native-backed graphs, axes, plots, legends and legend
 * items behind IGraphingFactory. GetInstance builds the instance on its first call and returns
 * that same instance afterwards. The private constructor prevents any other instance. Objects from
 * this factory fit together because NiGraph, NiPlot and NiLegend cast the axes, plots and legends
 * they receive to these concrete types.
 */
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace TorteDex.Graphing.Ni
{
    public class NiGraphingFactory : IGraphingFactory
    {
        private static NiGraphingFactory _instance;

        private NiGraphingFactory()
        {
        }

        public static IGraphingFactory GetInstance()
        {
            if (_instance == null)
                _instance = new NiGraphingFactory();

            return _instance;
        }

        public Graph<T, U> NewGraph<T, U>()
        {
            return new NiGraph<T, U>();
        }

        public Graph<T, U> NewGraph<T, U>(Axis<T> xAxis, Axis<U> yAxis)
        {
            return new NiGraph<T, U>(xAxis, yAxis);
        }

        public Axis<T> NewAxis<T>()
        {
            return new NiAxis<T>();
        }

        public Plot<T, U> NewPlot<T, U>(Axis<T> xAxis, Axis<U> yAxis)
        {
            return new NiPlot<T, U>(xAxis, yAxis);
        }

        public LegendItem NewLegendItem<T,U>(string text, Plot<T, U> source)
        {
            return new NiLegendItem(text, source);
        }


        public Legend NewLegend()
        {
            return new NiLegend();
        }
    }
}
