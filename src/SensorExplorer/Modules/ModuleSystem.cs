/*
 * Holds the registered system modules in one collection that outside code reads through
 * SystemModules, and drives them all through their lifecycle together. Registration is accepted
 * only while the combined state is Register. InitializeAll, RunAll, StopAll and DeinitializeAll
 * each call the matching method on every module in registration order and then record the new
 * combined state, which no method sets back to Register. GetAllAuxiliaryFeatures gathers, across
 * all modules, the auxiliary interface objects that implement a requested type.
 */
using System.Collections.Generic;
using System.Linq;
using TorteDex.ComponentModel;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.SystemModule;

namespace TorteDex.SensorExplorer.Modules
{
    class ModuleSystem : IModuleSystem
    {
        public IObservableCollection<ISystemModule> SystemModules
        {
            get { return _systemModules; }
        }

        private readonly EnhancedObservableCollection<ISystemModule> _systemModules = new EnhancedObservableCollection<ISystemModule>();

        private SystemModuleState _combinedSystemModuleState;
     
        public ModuleSystem()
        {
            // AllowModifying stays off except around the single Add inside RegisterSystemModule.
            _systemModules.AllowModifying = false;
        }

        public void RegisterSystemModule(ISystemModule systemModule)
        {
            // Once InitializeAll has run, every later registration throws, even after
            // DeinitializeAll.
            if (_combinedSystemModuleState != SystemModuleState.Register)
                throw new System.InvalidOperationException("Unable to add a system module once all system modules have been initialized.");

            _systemModules.AllowModifying = true;
            _systemModules.Add(systemModule);
            _systemModules.AllowModifying = false;
        }

        public void InitializeAll(ISeServiceProvider serviceBank)
        {
            foreach (ISystemModule systemModule in _systemModules) {
                systemModule.Initialize(serviceBank);
            }

            // The state changes only after every module returns; if one module throws, the later
            // modules are skipped and the state keeps its old value.
            _combinedSystemModuleState = SystemModuleState.Initialize;
        }

        public void RunAll()
        {
            foreach (ISystemModule systemModule in _systemModules) {
                systemModule.Run();
            }

            _combinedSystemModuleState = SystemModuleState.Run;
        }

        public void StopAll()
        {
            foreach (ISystemModule systemModule in _systemModules) {
                systemModule.Stop();
            }

            _combinedSystemModuleState = SystemModuleState.Stop;
        }

        public void DeinitializeAll()
        {
            foreach (ISystemModule systemModule in _systemModules) {
                systemModule.Deinitialize();
            }

            _combinedSystemModuleState = SystemModuleState.Deinitialize;
        }

        public T[] GetAllAuxiliaryFeatures<T>()
        {
            List<T> featureList = new List<T>();

            foreach (ISystemModule systemModule in SystemModules) {
                object[] systemModuleInterfaces = systemModule.GetAuxiliaryInterfaces();

                if (systemModuleInterfaces != null) {
                    // OfType keeps only entries assignable to T and drops null entries, so a
                    // module with no matching interfaces adds nothing.
                    featureList.AddRange(systemModuleInterfaces.OfType<T>());
                }
            }

            return featureList.ToArray();
        }
    }
}
