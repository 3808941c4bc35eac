/*
 * A page showing one graph's view. Its unique name is the graph's id, so the windowing system can
 * find the graph of a selected or closed page; its title follows the graph's name, and it swaps in
 * a new view when the graph gets one.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using TorteDex.SensorExplorer.Model.Graphing;

namespace TorteDex.SensorExplorer.Views.Workspace
{
    internal class GraphPage : KryptonPage
    {
        private readonly Graph _graph;

        public GraphPage(Graph graph)
        {
            _graph = graph;
            UniqueName = graph.Id.ToString();
            SyncView();
            SyncTitle();
            _graph.PropertyChanged += GraphPropertyChanged;
        }

        private void GraphPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    SyncTitle();
                    break;
                case "UiView":
                    SyncView();
                    break;
            }
        }

        private void SyncTitle()
        {
            TextTitle = _graph.Name;
            Text = _graph.Name;
        }

        private void SyncView()
        {
            var view = _graph.UiView as Control;
            if (view == null || Controls.Contains(view))
            {
                return;
            }

            Controls.Clear();
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _graph.PropertyChanged -= GraphPropertyChanged;
                // The view belongs to the graph, which disposes it when it is removed.
                Controls.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
