namespace TorteDex.SensorExplorer.Projects
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using TorteDex.SensorExplorer.Model;
    using TorteDex.SensorExplorer.Model.Projects;
    using TorteDex.SensorExplorer.Model.SystemModule;
    using TorteDex.SensorExplorer.Properties;

    internal class ProjectSystem : IProjectSystem
    {
        private const string RootElementName = "SensorExplorerProject";

        private const string SensorExplorerProjectFileFilter = "Sensor Explorer Project Files (*.seproj)|*.seproj";

        private readonly Dictionary<string, string> _sections = new Dictionary<string, string>();

        private readonly Dictionary<string, bool> _sectionsDirtyStatus = new Dictionary<string, bool>();
        private Project _currentProject;
        private string _saveFileLocation;

        private ISaveOpen _saveOpen;
        private IModuleSystem _moduleSystem;

        public ProjectSystem()
        {
            // Set to default.
            CurrentProject = new Project();
        }

        /// <summary>
        /// Raised right before state is saved.
        /// </summary>
        public event EventHandler Saving;

        /// <summary>
        /// Raised just after configuration sections are loaded.
        /// </summary>
        /// <remarks>
        /// WARNING! Before raising this event the file select is set to the "last file opened" value and the user interface may be confused until
        /// after it completes loading the project.
        /// </remarks>
        public event EventHandler Loaded;

        public Project CurrentProject
        {
            get
            {
                return _currentProject;
            }
            private set
            {
                _currentProject = value;
                this.OnPropertyChanged("CurrentProject");
            }
        }

        /// <summary>
        /// Gets or sets the configuration file location.
        /// </summary>
        public string SaveFileLocation
        {
            get
            {
                return _saveFileLocation;
            }
            private set
            {
                _saveFileLocation = value;
                Settings.Default.LastLoadedProjectFile = value;
                Settings.Default.Save();
                this.OnPropertyChanged("SaveFileLocation");
            }
        }
        
        /// <summary>
        /// Attempts to perform a save or save-as of the project depending on state.
        /// </summary>
        /// <returns> A value indicating if the save succeeded.  Returns false if the user cancelled out of the save dialog box. </returns>
        public bool AttemptSavingProject()
        {
            if (SaveFileLocation == null)
            {
                return this.AttemptSavingProjectAs();
            }

            return this.Save();
        }

        /// <summary>
        /// Attempt to perform a save-as of the project.
        /// </summary>
        /// <returns> A value indicating if the save succeeded.  Returns false if the user cancelled out of the save dialog box. </returns>
        public bool AttemptSavingProjectAs()
        {
            string filename = _saveOpen.AskUserForSaveLocation(SensorExplorerProjectFileFilter);

            if (filename == null)
            {
                return false;
            }
        
            return SaveAs(filename);
        }

        /// <summary>
        /// Attempts to open a project file.
        /// </summary>
        /// <returns> A value indicating if the open succeeded.  Returns false if the user canceled out of the open dialog box. </returns>
        public bool AttemptOpeningProject()
        {
            string filename = _saveOpen.AskUserToOpenFile(SensorExplorerProjectFileFilter);

            if (filename == null)
            {
                return false;
            }

            return Load(filename);
        }
        
        /// <summary>
        /// Save state to the given file.
        /// </summary>
        /// <param name="saveFile">
        /// The save file.
        /// </param>
        /// <returns>
        /// A value indicating if the save succeeded.
        /// </returns>
        /// <exception cref="IOException">
        /// The method could not save to the given file.
        /// </exception>
        public bool SaveAs(string saveFile)
        {
            this.OnSaving();

            var xmlConfigFile = new XmlDocument();
            var rootXmlDeclaration = xmlConfigFile.CreateXmlDeclaration("1.0", "utf-16", null);
            xmlConfigFile.InsertBefore(rootXmlDeclaration, xmlConfigFile.DocumentElement);
            var sesParentElement = xmlConfigFile.CreateElement(RootElementName);
            xmlConfigFile.AppendChild(sesParentElement);

            // Load the config sections into an XML file.
            foreach (var s in this._sections)
            {
                // Load the section into the config document.
                var xmlSection = new XmlDocument();
                xmlSection.Load(new StringReader(s.Value));

                // Insert the section.
                var nonXmlSection = xmlConfigFile.ImportNode(xmlSection.DocumentElement, true);
                sesParentElement.AppendChild(nonXmlSection);
            }

            // Save the XML file.
            xmlConfigFile.Save(saveFile);
            this.SaveFileLocation = saveFile;

            this.CurrentProject.IsSaved = true;

            return true;
        }

        /// <summary>
        /// Save state to the last given saved location.
        /// </summary>
        /// <returns>
        /// A value indicating if the save succeeded.
        /// </returns>
        /// <exception cref="IOException">
        /// The method could not save to the last given file.
        /// </exception>
        public bool Save()
        {
            return this.SaveAs(this.SaveFileLocation);
        }
        
        /// <summary>
        /// Load state from the given file.
        /// </summary>
        /// <param name="loadFile">
        /// The file to load from.
        /// </param>
        /// <returns>
        /// A value indicating if the load succeeded.
        /// </returns>
        /// <exception cref="IOException">
        /// The system could not load from the file.
        /// </exception>
        public bool Load(string loadFile)
        {
            XDocument xmlConfigFile;
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (var reader = XmlReader.Create(loadFile, readerSettings))
            {
                xmlConfigFile = XDocument.Load(reader);
            }

            // Wipe out all previously held config sections and their dirty flags.
            _sections.Clear();
            _sectionsDirtyStatus.Clear();

            XElement configElement = xmlConfigFile.Element(RootElementName);
            IEnumerable<XElement> configSectionList = configElement.Elements();
            foreach (XElement configSectionElement in configSectionList)
            {
                // Make sure the element isn't something like a comment or processing instruction, since we don't want those and can't convert it to a string.
                if (configSectionElement.NodeType == XmlNodeType.Element)
                {
                    _sections.Add(configSectionElement.Name.LocalName, configSectionElement.ToString());
                }
            }

            SaveFileLocation = loadFile;

            OnLoaded();

            return true;
        }

        /// <summary>
        /// Retrieve a configuration section.
        /// </summary>
        /// <param name="configSectionName">
        /// The config section name.
        /// </param>
        /// <returns>
        /// The XML config section.
        /// </returns>
        public string GetConfigSection(string configSectionName)
        {
            return this._sections[configSectionName];
        }

        /// <summary>
        /// Sets a new section of the configuration.
        /// </summary>
        /// <remarks>Assumes event notifications have been set up comply with SE and so does not attempt to do anything beyond record it.</remarks>
        public void SetConfigSection(string config)
        {
            var xmlConfig = XDocument.Parse(config);
            var module = xmlConfig.Root.Name.LocalName;
            _sections[module] = config;
            this.CurrentProject.IsSaved = false;
            
        }

        public void SignalConfigSectionIsDirty(string configSection)
        {
            this._sectionsDirtyStatus[configSection] = true;
            if (this.CurrentProject.IsSaved)
            {
                this.CurrentProject.IsSaved = false;
            }
        }

        public void SignalConfigSectionIsClean(string configSection)
        {
            this._sectionsDirtyStatus[configSection] = false;
            var isDirty = this._sectionsDirtyStatus.Values.Contains(true);
            if (this.CurrentProject.IsSaved == isDirty)
            {
                this.CurrentProject.IsSaved = !isDirty;
            }
        }

        public void LoadPreviousProjectOrLoadDefault()
        {
            // Load the previous file.
            string savedFile = Settings.Default.LastLoadedProjectFile;

            // Make sure that the save file exists.
            if (!string.IsNullOrEmpty(savedFile) && File.Exists(savedFile))
            {
                Load(savedFile);
            }
            else
            {
                // Get the list of all of the loaded modules
                var modules = _moduleSystem.GetAllAuxiliaryFeatures<IModuleConfiguration>();
                foreach (var mod in modules)
                {
                    mod.LoadDefaultConfiguration();
                }
            }
        }

        public void StartNewProject()
        {
            _sections.Clear();
            SaveFileLocation = null;
        }

        /// <summary>
        /// WARNING! Throws a null pointer exception if the SaveOpen Service is not started.
        /// </summary>
        public void Initialize(ISeServiceProvider serviceBank)
        {
            _saveOpen = serviceBank.RetrieveService<ISaveOpen>();
            _moduleSystem = serviceBank.RetrieveService<IModuleSystem>();
        }

        public void Run()
        {
        }

        public void Stop()
        {
        }

        public void Deinitialize()
        {
        }

        public object[] GetAuxiliaryInterfaces()
        {
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnSaving()
        {
            if (this.Saving != null)
            {
                this.Saving(this, EventArgs.Empty);
            }
        }

        private void OnLoaded()
        {
            if (this.Loaded != null)
            {
                this.Loaded(this, EventArgs.Empty);
            }
        }

    }
}
