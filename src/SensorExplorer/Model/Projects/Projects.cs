using System;
using System.ComponentModel;
using TorteDex.SensorExplorer.Model.SystemModule;

namespace TorteDex.SensorExplorer.Model.Projects
{
    /// <summary>
    /// Saves and loads the program's state as a project file made of the modules' config sections.
    /// </summary>
    public interface IProjectSystem : ISystemModule, INotifyPropertyChanged
    {
        Project CurrentProject { get; }
        string SaveFileLocation { get; }

        /// <summary>Raised right before the state is saved: modules then hand in their sections.</summary>
        event EventHandler Saving;

        /// <summary>Raised after a project's sections are loaded.</summary>
        event EventHandler Loaded;

        bool AttemptSavingProject();
        bool AttemptSavingProjectAs();
        bool AttemptOpeningProject();
        void LoadPreviousProjectOrLoadDefault();

        /// <summary>Forgets the project's file and sections: the next save asks for a name.</summary>
        void StartNewProject();

        string GetConfigSection(string configSectionName);
        void SetConfigSection(string config);
        void SignalConfigSectionIsDirty(string configSection);
        void SignalConfigSectionIsClean(string configSection);
    }

    /// <summary>The project being worked on: whether all of it is saved.</summary>
    public class Project : INotifyPropertyChanged
    {
        private bool _isSaved = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSaved
        {
            get { return _isSaved; }
            set
            {
                _isSaved = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSaved"));
            }
        }
    }
}
