/*
 * Fills the options dialog with one page from each of the program's options providers and, when
 * the dialog is accepted, hands each provider its page back to apply.
 */
using System.Collections.Generic;
using System.Linq;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Views.ProgramOptions;
using Program = TorteDex.SensorExplorer.ProgramSystem.Program;

namespace TorteDex.SensorExplorer.Controllers.ProgramSystem
{
    internal class ProgramOptionsController
    {
        private readonly List<KeyValuePair<IProgramOptionsProvider, ProgramOptionsItem>> _items;

        public ProgramOptionsController(ProgramOptionsView view, Program program)
        {
            _items = program.ProgramOptions
                .Select(p => new KeyValuePair<IProgramOptionsProvider, ProgramOptionsItem>(p, p.GetProgramOptions()))
                .ToList();

            // A provider without options of its own (a null view) gets no page.
            foreach (var item in _items.Where(x => x.Value.View != null))
            {
                view.AddOptionsPage(item.Value.Name, item.Value.View);
            }
        }

        public void SyncOptionsToSystemModules()
        {
            foreach (var item in _items)
            {
                item.Key.UpdateProgramOptions(item.Value);
            }
        }
    }
}
