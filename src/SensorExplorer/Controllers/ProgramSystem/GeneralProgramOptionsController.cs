/*
 * Shows the program's general options on their page and applies them.
 */
using TorteDex.SensorExplorer.Views.ProgramOptions;
using Program = TorteDex.SensorExplorer.ProgramSystem.Program;

namespace TorteDex.SensorExplorer.Controllers.ProgramSystem
{
    internal class GeneralProgramOptionsController
    {
        private readonly GeneralProgramOptionsView _view;
        private readonly Program _program;

        public GeneralProgramOptionsController(GeneralProgramOptionsView view, Program program)
        {
            _view = view;
            _program = program;
            _view.DisplaySensorConnectOnStartup = _program.DisplaySensorConnectOnProgramStartup;
        }

        public void SyncOptionsToProgramSystem()
        {
            _program.DisplaySensorConnectOnProgramStartup = _view.DisplaySensorConnectOnStartup;
        }
    }
}
