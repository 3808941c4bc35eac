/*
 * Saves a project after naming the first graph, renames the graph, then loads the file six times
 * in a row and checks that the saved name is back. A second program start shows the same name, so
 * the last loaded project is reopened. The last-loaded setting is emptied before and after, so
 * other tests start without a project.
 */
using System.IO;
using System.Linq;
using TorteDex.SensorExplorer.Graphing;
using TorteDex.SensorExplorer.Projects;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void ASavedProjectIsOpenedAgainAndAtTheNextStart()
        {
            string file = Path.GetTempFileName();
            Properties.Settings.Default.LastLoadedProjectFile = "";
            using (var se = new Explorer())
            {
                se.Get<GraphingSystem>("_graphingSystem").Graphs.First().Name = "Saved graph";
                Assert.True(se.Get<ProjectSystem>("_projectSystem").SaveAs(file));
                se.Get<GraphingSystem>("_graphingSystem").Graphs.First().Name = "Changed graph";
                for (int i = 0; i < 6; i++)
                    se.Get<ProjectSystem>("_projectSystem").Load(file);
                Assert.Equal("Saved graph", se.Get<GraphingSystem>("_graphingSystem").Graphs.First().Name);
            }
            using (var se = new Explorer())
                Assert.Equal("Saved graph", se.Get<GraphingSystem>("_graphingSystem").Graphs.First().Name);
            Properties.Settings.Default.LastLoadedProjectFile = "";
            Properties.Settings.Default.Save();
        }
    }
}
