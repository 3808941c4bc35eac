/*
 * Builds and runs the main application window: a docking workspace view with a main menu, a main
 * tool strip, a theme palette, and pages for graphs, maps, 3D views and views supplied by other
 * modules. The constructor sets up the theme and the workspace events. Initialize must run next,
 * because it fetches the services, builds the menu and tool strip, and hooks project and graph
 * events that most other members depend on. Views placed in the four view collections are wrapped
 * in pages named from a fixed GUID list, taken in order, so the same collection order gives the
 * same page names whether the default layout is loaded or a project's saved layout is restored.
 * The layout is written to and read from the project's "Windowing" XML config section when the
 * project saves and loads. Layout changes mark that section dirty only after the main workspace
 * has been shown.
 */
namespace TorteDex.SensorExplorer.Windowing
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;

    using ComponentFactory.Krypton.Docking;
    using ComponentFactory.Krypton.Navigator;
    using ComponentFactory.Krypton.Toolkit;

    using TorteDex.ComponentModel;
    using TorteDex.Gis;
    using TorteDex.SensorExplorer.Controllers.Menu;
    using TorteDex.SensorExplorer.Controllers.ToolStrips;
    using TorteDex.SensorExplorer.Controllers.Windowing;
    using TorteDex.SensorExplorer.Model;
    using TorteDex.SensorExplorer.Model.Data;
    using TorteDex.SensorExplorer.Model.Graphing;
    using TorteDex.SensorExplorer.Model.Graphics;
    using TorteDex.SensorExplorer.Model.Printing;
    using TorteDex.SensorExplorer.Model.ProgramSystem;
    using TorteDex.SensorExplorer.Model.Projects;
    using TorteDex.SensorExplorer.Model.Windowing;
    using TorteDex.SensorExplorer.Model.Systems;
    using TorteDex.SensorExplorer.Properties;
    using TorteDex.SensorExplorer.Model.SystemModule;

    using TorteDex.SensorExplorer.Views.Menu;
    using TorteDex.SensorExplorer.Views.ToolStrips;
    using TorteDex.SensorExplorer.Views.Windowing;
    using TorteDex.SensorExplorer.Views.Workspace;

    using MapPage = TorteDex.SensorExplorer.Views.Workspace.MapPage;

    /// <summary>
    /// Main application window.
    /// </summary>
    internal class WindowingSystem : IWindowingSystem, ISystemModule, IProgramOptionsProvider, IModuleConfiguration
    {
        /// <summary>
        /// Four shades of one hue, from darkest to lightest, used only by the hand-built Custom
        /// palette in SyncTheme.
        /// </summary>
        private static readonly Color MainColorDarker = Color.FromArgb(95, 48, 48);
        private static readonly Color MainColor = Color.FromArgb(128, 64, 64);
        private static readonly Color MainColorLittleLighter = Color.FromArgb(200, 146, 146);
        private static readonly Color MainColorLightest = Color.FromArgb(252, 250, 248);

        /// <summary>
        /// Fixed page names that GetNextDefaultGuid hands out in order to the pages wrapping the
        /// views in the four view collections. The 24 entries cap how many such views one wrapping
        /// pass can handle. Because the list is fixed, a view gets the same page name on every pass
        /// as long as the collections keep their contents and order.
        /// </summary>
        private readonly Guid[] _defaultGuids =
            {
                new Guid("D2F3A510-EAD6-4F2A-957D-C26975F94F67"), new Guid("799BECD8-B960-4EC0-B256-A828E0FD60CA"),
                new Guid("BA9DAC4E-B682-4069-9520-706D7FFBE5B0"), new Guid("AFEB9A2A-2617-4CE3-8C6E-F7D5123B5FB5"),
                new Guid("7FDE762C-49F5-44D8-AC76-5EA9F97FB415"), new Guid("9425F699-2BDB-4C16-92B1-08DDB824054F"),
                new Guid("2E0BD7C7-7CDF-415C-BF88-D058CC597843"), new Guid("1A3712A5-1691-4736-BA51-21F49B7219DB"),
                new Guid("25C42B18-A22E-42DD-BB82-AC83753A1EFA"), new Guid("17B52733-F461-46D2-B1D8-AC428BFFFE68"),
                new Guid("0A58DED5-B88D-44ED-A928-D930DEFAF1B8"), new Guid("F3B131E4-4AF4-4142-9016-62607C31D236"),
                new Guid("223FC0B6-9968-46D8-AF62-922A24E1686E"), new Guid("2E2AC8C4-54BE-49B3-8A96-0988A15FE851"),
                new Guid("E6E37C69-5251-409E-9257-84A7E32159D0"), new Guid("4DC01851-C86B-46F5-A405-69F8A65C33EA"),
                new Guid("59B0391F-B379-44D8-BC65-0DAD894F58A1"), new Guid("17F38C5F-67A1-48DC-983B-5BF3D4FADB87"),
                new Guid("DCAF9603-FDA1-4EAC-8C18-07089DFE7499"), new Guid("02E1CA4B-591F-4B83-9F1E-19E4D93CF06A"),
                new Guid("2338F38E-9A3E-4A30-9BB2-863793A97FA4"), new Guid("4F38FFC8-1050-4583-9E74-6EF4BDEC4502"),
                new Guid("D657B99C-F831-4F90-8D9B-370E3F3A3089"), new Guid("7EB902B2-D238-4C66-9496-04BBB7CA1346")
            };

        /// <summary>
        /// Views added through ToolAreaViews. Together with the other three collections, the order
        /// here decides which default GUID each page receives: tool views first, then item list,
        /// item property and center views.
        /// </summary>
        private readonly ObservableCollection<Control> _toolAreaViews = new ObservableCollection<Control>();

        private readonly ObservableCollection<Control> _itemListViews = new ObservableCollection<Control>();

        private readonly ObservableCollection<Control> _itemPropertyViews = new ObservableCollection<Control>();

        /// <summary>
        /// Backs CenterAreaViews. These views are wrapped last in each pass, so they take the
        /// highest default GUID indices.
        /// </summary>
        private readonly EnhancedObservableCollection<Control> _centerAreaViews = new EnhancedObservableCollection<Control>(true, false);

        private readonly IWorkspaceView _ws;

        /// <summary>
        /// Filled by InitializeTheme, which must run before SyncTheme first looks up the saved
        /// theme here.
        /// </summary>
        private readonly Dictionary<WindowTheme, PaletteModeManager> _themeMappings = new Dictionary<WindowTheme, PaletteModeManager>();

        /// <summary>
        /// Graph pages created by RegisterGraph and DisplayDefaultGraphs. WsRequestClosePage uses
        /// this list to tell graph pages apart from every other page.
        /// </summary>
        private readonly List<GraphPage> _graphPages = new List<GraphPage>();

        private const string ConfigSectionName = "Windowing";
        private const string WorkspaceViewSectionName = "WorkspaceView";

        private bool _isExtraFeaturesEnabled;

        private int _lastToolMenuItemInsertionIndex;

        private ToolStripMenuItem _deviceProgramMenuItem;
        private ToolStripMenuItem _calParamsMenuItem;

        private IProjectSystem _projectSystem;
        private MenuView _menuView;
        private IProgram _program;
        private IGraphicsSystem _graphicsSystem;
        private IGraphingSystem _graphingSystem;
        private IPrintSystem _printSystem;


        /// <summary>
        /// Next position in _defaultGuids. It is reset to zero at the start of each wrapping pass
        /// so that each pass repeats the same name sequence.
        /// </summary>
        private int _currentDefaultGuidIndex;

        private int _currentDefaultGuidForReloadableWindowsIndex;

        /// <summary>
        /// Set by DisplayMainWorkspace. Until it is set, layout changes do not mark the config
        /// section dirty.
        /// </summary>
        private bool _finishedShowingMainWorkspace;

        /// <summary>
        /// Replaced by every GetProgramOptions call and read by UpdateProgramOptions.
        /// </summary>
        private WindowingOptionsController _woController;
        /// <summary>
        /// Makes LoadDefaultWindows load the default organization and wrap the views only on its
        /// first call.
        /// </summary>
        private bool _haveLoadedDefaultWindowsBefore;

        private ToolStripView _tsMainToolStrip;
        private IElementRepository _elementRepo;

        public WindowingSystem()
        {
            // The theme table must be filled before SyncTheme reads it with the saved theme as
            // key.
            InitializeTheme();
            _ws = new WorkspaceView();
            SyncTheme();

            _ws.Load += MainWsLoad;
            _ws.FormClosing += WsFormClosing;
            _ws.WindowConfigurationChanged += WsWindowConfigurationChanged;
            _ws.RequestClosePage += WsRequestClosePage;

            var shortcuts = new Dictionary<Keys, EventHandler>
                                {
                                    { Keys.S | Keys.Control, KeyboardShortcutSave }
                                };
            ((IKeyboardShortcuts)_ws).RegisterKeyboardShortcuts(shortcuts);

            // The title is computed once, here, so a changed custom title message shows only when
            // a new window is constructed.
            _ws.MainTitle = DetermineTitleBarText();
            // The window starts unmarked. CurrentProjectPropertyChanged later keeps this marker in
            // step with the project's IsSaved flag.
            _ws.IndicateUnsaved = false;
        }

        /// <summary>
        /// Pulls every needed service from the service bank, hooks the project-system and
        /// graph-collection events, then builds the main tool strip and menu, each with its
        /// controller. The controllers are created here and not kept in fields.
        /// </summary>
        public void Initialize(ISeServiceProvider serviceBank)
        {
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
            _projectSystem = serviceBank.RetrieveService<IProjectSystem>();
            var saveOpen = serviceBank.RetrieveService<ISaveOpen>();
            _program = serviceBank.RetrieveService<IProgram>();
            var sensorSystem = serviceBank.RetrieveService<ISensorSystem>();
            var dataLogger = serviceBank.RetrieveService<IDataLogger>();
            _graphicsSystem = serviceBank.RetrieveService<IGraphicsSystem>();
            _graphingSystem = serviceBank.RetrieveService<IGraphingSystem>();
            var dataSystem = serviceBank.RetrieveService<IDataSystem>();
            var playback = serviceBank.RetrieveService<ISimplePlayback>();
            _printSystem = serviceBank.RetrieveService<IPrintSystem>();
            var hacks = serviceBank.RetrieveService<IHacks>();
            var dataImportSys = serviceBank.RetrieveService<IDataImportSystem>();
            var programMessage = serviceBank.RetrieveService<IStatusBarNotify>();

            _projectSystem.Saving += ProjectSystemSaving;
            _projectSystem.Loaded += ProjectSystemLoaded;
            _projectSystem.PropertyChanged += ProjectSystemPropertyChanged;
            // Subscribes to whichever project object is current when Initialize runs.
            _projectSystem.CurrentProject.PropertyChanged += CurrentProjectPropertyChanged;
            _graphingSystem.Graphs.CollectionChanged += GraphsCollectionChanged;

            _tsMainToolStrip = new ToolStripView(dataSystem, dataLogger, playback);
            _ws.AddToolStrip(_tsMainToolStrip.ToolStripControl);
            new ToolStripController(_tsMainToolStrip, sensorSystem, playback, dataSystem, dataLogger, hacks, _elementRepo, programMessage);

            _menuView = new MenuView(_printSystem, dataImportSys, _program, _graphingSystem);
            // These two menu items are kept so ToggleHiddenFeatures can show or hide them later.
            _deviceProgramMenuItem = _menuView.DeviceProgramMenuItem;
            _calParamsMenuItem = _menuView.CalibrationParametersMenuItem;
            _ws.AddMainMenuStrip(_menuView.MenuStripControl);
            new MenuController(_menuView, _projectSystem, saveOpen, _program, sensorSystem, dataLogger, _graphicsSystem, _elementRepo);

            _ws.SelectedPageChanged += WsSelectedPageChanged;
        }

        /// <summary>
        /// Matches the newly selected page's unique name against each graph's Id as a string. For
        /// example, a page named with a graph's GUID string makes that graph the primary selected
        /// element. A tool view or map page matches no graph and changes nothing, and the
        /// exactly-one check also skips the update if several graphs share that Id.
        /// </summary>
        private void WsSelectedPageChanged(object sender, SingleValueEventArgs<KryptonPage> e)
        {
            var graphs = _graphingSystem.Graphs.Where(g => g.Id.ToString() == e.Item.UniqueName);

            if (graphs.Count() == 1)
            {
                _elementRepo.RequestChangePrimarySelectedElement(graphs.Single());
            }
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

        /// <summary>
        /// Offers this object as its only auxiliary interface provider.
        /// </summary>
        public object[] GetAuxiliaryInterfaces()
        {
            return new[]
                       {
                           this,
                       };
        }

        /// <summary>
        /// Exposes the workspace view as a Control. StartProcessingUiEvents casts the same object
        /// to Form.
        /// </summary>
        public Control MainWorkspace
        {
            get
            {
                return (Control)_ws;
            }
        }

        public ICollection<Control> ToolAreaViews
        {
            get
            {
                return _toolAreaViews;
            }
        }

        public ICollection<Control> ItemListViews
        {
            get
            {
                return _itemListViews;
            }
        }

        public ICollection<Control> ItemPropertyViews
        {
            get
            {
                return _itemPropertyViews;
            }
        }

        public ICollection<Control> CenterAreaViews
        {
            get
            {
                return _centerAreaViews;
            }
        }

        /// <summary>
        /// Backed by application settings. Setting it saves the settings immediately and reapplies
        /// the palette through SyncTheme.
        /// </summary>
        public WindowTheme Theme
        {
            get
            {
                return Settings.Default.Theme;
            }

            set
            {
                Settings.Default.Theme = value;
                Settings.Default.Save();
                SyncTheme();
            }
        }

        public string StatusLine
        {
            get
            {
                return _ws.StatusLine;
            }

            set
            {
                _ws.StatusLine = value;
            }
        }

        public bool DisplayStatusBar
        {
            get
            {
                return _ws.DisplayStatusBar;
            }

            set
            {
                _ws.DisplayStatusBar = value;
            }
        }

        public void SetProgressBarValue(double value)
        {
            _ws.SetProgressBarValue(value);
        }

        public void DimWindows()
        {
        }

        public void UnDimWindows()
        {
        }

        /// <summary>
        /// Registers a page for the graph without displaying it; DisplayNewGraph shows it later.
        /// The page is also tracked in _graphPages so that closing it removes the graph.
        /// </summary>
        public void RegisterGraph(Graph graph)
        {
            var graphPage = new GraphPage(graph);
            _ws.RegisterPage(graphPage);

            _graphPages.Add(graphPage);
        }

        /// <summary>
        /// Asks the workspace to show a page keyed by the graph's Id string, the same key the graph
        /// event handlers here compare page names against.
        /// </summary>
        public void DisplayNewGraph(Graph graph)
        {
            _ws.DisplayNewGraph(graph.Id.ToString());
        }

        /// <summary>
        /// Builds new GraphPage objects for a separate WindowMatrix form laid out as numOfRows by
        /// numOfColumns; for example, four graphs at 2 by 2 fill one grid. These pages are neither
        /// registered with the workspace nor added to _graphPages, so WsRequestClosePage never
        /// handles them. The shown form is returned to the caller.
        /// </summary>
        public Form DisplayNewGraphs(Graph[] graphs, int numOfRows, int numOfColumns)
        {
            var tempPages = new List<GraphPage>();

            foreach (var graph in graphs)
            {
                tempPages.Add(new GraphPage(graph));
            }

            var pageMatrix = new WindowMatrix(tempPages.Cast<KryptonPage>().ToArray(), numOfRows, numOfColumns);
            pageMatrix.Show();

            return pageMatrix;
        }

        /// <summary>
        /// Like DisplayNewMap and DisplayNewCenterView, this registers the page first and then
        /// shows it in the center area by the page's own unique name.
        /// </summary>
        public void DisplayNew3DView(IWindowPage windowPage)
        {
            var p = new WindowPage(windowPage);

            _ws.RegisterPage(p);
            _ws.DisplayPageInCenterArea(p.UniqueName);
        }

        public void DisplayNewMap(IMap map)
        {
            var p = new MapPage(map);

            _ws.RegisterPage(p);
            _ws.DisplayPageInCenterArea(p.UniqueName);
        }

        /// <summary>
        /// pageTitleMember is passed unchanged to SePage along with the control.
        /// </summary>
        public void DisplayNewCenterView(Control control, string pageTitleMember)
        {
            var p = new SePage(control, pageTitleMember);

            _ws.RegisterPage(p);
            _ws.DisplayPageInCenterArea(p.UniqueName);
        }

        /// <summary>
        /// Hands out the next fixed name and advances the index. For example, after 24 calls since
        /// the last reset the index equals the array length, and the next call throws
        /// NotSupportedException without advancing the index.
        /// </summary>
        private Guid GetNextDefaultGuid()
        {
            if (_currentDefaultGuidIndex >= _defaultGuids.Length)
            {
                var errMessage = string.Format("Ran out of default GUIDs. Maximum default GUIDs supported is {0}.", _defaultGuids.Length);
                throw new NotSupportedException(errMessage);
            }

            var guid = _defaultGuids[_currentDefaultGuidIndex];
            _currentDefaultGuidIndex++;

            return guid;
        }

        /// <summary>
        /// On the first call this loads the default organization, shows the graphs and wraps every
        /// collected view in a displayed page. Later calls only show the graphs again.
        /// </summary>
        public void LoadDefaultWindows()
        {
            if (!_haveLoadedDefaultWindowsBefore)
            {
                _ws.LoadDefaultOrganization();
            }
            // Runs on every call, and each time it creates new pages for all current graphs.
            DisplayDefaultGraphs();

            if(!_haveLoadedDefaultWindowsBefore)
            {
                // The reset makes the first wrapped view take the first GUID. For example, with
                // two tool views, one item list view, one property view and one center view, the
                // pages get GUIDs 0–1, 2, 3 and 4.
                _currentDefaultGuidIndex = 0;
                foreach (var control in ToolAreaViews)
                {
                    AddDefaultToolView(control, control.Text);
                }

                foreach (var control in ItemListViews)
                {
                    AddDefaultItemListView(control, control.Text);
                }

                foreach (var control in ItemPropertyViews)
                {
                    AddDefaultItemPropertyView(control, control.Text);
                }

                foreach (var control in CenterAreaViews)
                {
                    AddDefaultCenterView(control, control.Text);
                }
            }
            _haveLoadedDefaultWindowsBefore = true;
        }

        /// <summary>
        /// Wraps the control in a plain page whose client area starts at the control's size, then
        /// registers the page and shows it as a new window.
        /// </summary>
        public void DisplayNewWindow(Control control, string title)
        {
            var page = new KryptonPage(title);
            // Only controls whose titles end in "GPS Status" or "GPS Status (Raw)" follow the
            // page's size when it is resized; other controls keep their size. The second test is
            // needed because a title ending in "GPS Status (Raw)" does not end in "GPS Status".
            if(title.EndsWith("GPS Status")||title.EndsWith("GPS Status (Raw)"))
                page.Resize += (sender, args) => control.Size = page.Size;
            page.TextTitle = title;
            page.Controls.Add(control);
            page.ClientSize = control.Size;
            _ws.RegisterPage(page);
            _ws.DisplayNewWindow(page);
        }

        /// <summary>
        /// Unlike AddDefaultToolView, this page keeps its automatically assigned unique name, is
        /// not docked to fill, and keeps its default flags.
        /// </summary>
        public void DisplayNewToolView(Control control, string title)
        {
            var page = new KryptonPage(title);
            page.TextTitle = title;
            page.Controls.Add(control);
            _ws.RegisterPage(page);
            _ws.DisplayPageInToolArea(page.UniqueName);
        }

        /// <summary>
        /// Each call builds a new options view and controller. UpdateProgramOptions syncs through
        /// whichever controller was created last, so GetProgramOptions must be called first. The
        /// item passed to UpdateProgramOptions is not read.
        /// </summary>
        public ProgramOptionsItem GetProgramOptions()
        {
            var woView = new WindowingOptionsView();
            _woController = new WindowingOptionsController(woView, this);
            return new ProgramOptionsItem("Windows", woView);
        }

        public void UpdateProgramOptions(ProgramOptionsItem updatedProgramOptions)
        {
            _woController.SyncOptionsToWindowingSystem();
        }

        public void LoadDefaultConfiguration()
        {
            LoadDefaultWindows();
        }

        /// <summary>
        /// Takes the next default GUID as the page name and docks the control to fill the page.
        /// When shouldDisplay is false the page is only registered, which LoadConfigurationSection
        /// uses so the saved layout decides where the page goes.
        /// </summary>
        private void AddDefaultItemPropertyView(Control control, string title, bool shouldDisplay=true)
        {
            Guid uniqueName = GetNextDefaultGuid();
            
            control.Dock = DockStyle.Fill;

            var page = new KryptonPage
            {
                Controls = { control },
                Text = title,
                TextTitle = title,
                UniqueName = uniqueName.ToString()
            };

            // Clearing DockingAllowWorkspace keeps this page out of the central workspace. Center
            // views are the only default views that skip this step.
            page.ClearFlags(KryptonPageFlags.PageInOverflowBarForOutlookMode | KryptonPageFlags.DockingAllowWorkspace);

            _ws.RegisterPage(page);
            if (shouldDisplay)
            {
                _ws.DisplayPageInPropertyArea(page.UniqueName);
            }
        }

        private void AddDefaultToolView(Control control, string title, bool shouldDisplay=true)
        {
            Guid uniqueName = GetNextDefaultGuid();

            control.Dock = DockStyle.Fill;

            var page = new KryptonPage
                           {
                               Controls = { control },
                               Text = title,
                               TextTitle = title,
                               UniqueName = uniqueName.ToString()
                           };

            page.ClearFlags(KryptonPageFlags.PageInOverflowBarForOutlookMode | KryptonPageFlags.DockingAllowWorkspace);

            _ws.RegisterPage(page);

            if (shouldDisplay)
            {
                _ws.DisplayPageInToolArea(page.UniqueName);
            }
        }

        /// <summary>
        /// Leaves the page flags untouched so that center views can stay in the workspace.
        /// </summary>
        private void AddDefaultCenterView(Control control, string title, bool shouldDisplay = true)
        {
            Guid uniqueName = GetNextDefaultGuid();

            control.Dock = DockStyle.Fill;

            var page = new KryptonPage
            {
                Controls = { control },
                Text = title,
                TextTitle = title,
                UniqueName = uniqueName.ToString()
            };

            _ws.RegisterPage(page);

            if (shouldDisplay)
            {
                _ws.DisplayPageInCenterArea(page.UniqueName);
            }
        }

        private void AddDefaultItemListView(Control control, string title, bool shouldDisplay = true)
        {
            Guid uniqueName = GetNextDefaultGuid();

            control.Dock = DockStyle.Fill;

            var page = new KryptonPage
                           {
                               Controls = { control },
                               Text = title,
                               TextTitle = title,
                               UniqueName = uniqueName.ToString()
                           };

            page.ClearFlags(KryptonPageFlags.PageInOverflowBarForOutlookMode | KryptonPageFlags.DockingAllowWorkspace);

            _ws.RegisterPage(page);

            if (shouldDisplay)
            {
                _ws.DisplayPageInItemListArea(page.UniqueName);
            }
        }

        private void ProjectSystemLoaded(object sender, EventArgs e)
        {
            LoadConfigurationSection();
        }

        /// <summary>
        /// Appends the custom message in parentheses, so "Beta" gives the fixed name followed by "
        /// (Beta)". A null or empty message leaves the fixed name alone.
        /// </summary>
        private static string DetermineTitleBarText()
        {
            var titleBarText = new StringBuilder("TorteDex Sensor Explorer");

            string specialMessage = Settings.Default.CustomTitleBarMessage;

            if (!string.IsNullOrEmpty(specialMessage))
            {
                titleBarText.Append(string.Format(" ({0})", specialMessage));
            }

            return titleBarText.ToString();
        }

        /// <summary>
        /// Only SaveFileLocation is copied into the workspace's LoadedProjectFile; every other
        /// property change is ignored.
        /// </summary>
        private void ProjectSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SaveFileLocation":
                    _ws.LoadedProjectFile = _projectSystem.SaveFileLocation;
                    break;
            }
        }

        private void CurrentProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSaved":
                    // The marker is the inverse of IsSaved: an unsaved project turns it on.
                    _ws.IndicateUnsaved = !_projectSystem.CurrentProject.IsSaved;
                    break;
            }
        }

        /// <summary>
        /// Copies the graph list, then registers each graph's page, shows it in the graph area and
        /// tracks it in _graphPages.
        /// </summary>
        private void DisplayDefaultGraphs()
        {
            var defaultGraphs = new List<Graph>(_graphingSystem.Graphs);

            for (int i = 0; i < _graphingSystem.Graphs.Count; i++)
            {
                var graphPage = new GraphPage(defaultGraphs[i]);
                _ws.RegisterPage(graphPage);
                _ws.DisplayPageInGraphArea(graphPage.UniqueName);

                _graphPages.Add(graphPage);
            }
        }

        /// <summary>
        /// Assigning the current value does nothing. Any other value shows or hides the two hidden
        /// menu items, which exist only after Initialize.
        /// </summary>
        public bool IsExtraFeaturesEnabled
        {
            get
            {
                return _isExtraFeaturesEnabled;
            }

            set
            {
                if (_isExtraFeaturesEnabled == value)
                {
                    return;
                }

                _isExtraFeaturesEnabled = value;
                ToggleHiddenFeatures(_isExtraFeaturesEnabled);
            }
        }

        /// <summary>
        /// When the workspace loads, the project system reopens the previous project or loads the
        /// default one. ProjectSystemLoaded handles its Loaded event and restores the layout.
        /// </summary>
        private void MainWsLoad(object sender, EventArgs e)
        {
            _projectSystem.LoadPreviousProjectOrLoadDefault();
        }

        private void KeyboardShortcutSave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// AttemptExit decides whether the window may close. On success the handler unhooks itself
        /// so it does not run again for this form. On refusal the close is cancelled and the window
        /// stays open.
        /// </summary>
        private void WsFormClosing(object sender, FormClosingEventArgs e)
        {
            bool successfulExit = _program.AttemptExit();

            if (successfulExit)
            {
                _ws.FormClosing -= WsFormClosing;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Changes raised before DisplayMainWorkspace has run are ignored, so building the initial
        /// layout does not count as an edit.
        /// </summary>
        private void WsWindowConfigurationChanged(object sender, EventArgs e)
        {
            if (_finishedShowingMainWorkspace)
            {
                SignalConfigIsDirty();
            }
        }

        private void SignalConfigIsDirty()
        {
            _projectSystem.SignalConfigSectionIsDirty(ConfigSectionName);
        }

        /// <summary>
        /// Only removals are handled: each removed graph's page is closed by its Id string. Adds,
        /// replacements, moves and resets are ignored.
        /// </summary>
        private void GraphsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        Graph oldGraph = (Graph) oldItem;
                        _ws.ClosePage(oldGraph.Id.ToString());
                    }

                    break;
            }
        }

        #region Configuration logic
        private void ProjectSystemSaving(object sender, EventArgs e)
        {
            SaveConfigurationSection();
        }

        /// <summary>
        /// Writes the workspace layout under a root element named by ConfigSectionName, with no XML
        /// declaration. LoadConfigurationSection later finds this root by the same name and looks
        /// for a WorkspaceView child under it.
        /// </summary>
        private void SaveConfigurationSection()
        {
            var sb = new StringBuilder();

            var wrSettings = new XmlWriterSettings();
            wrSettings.OmitXmlDeclaration = true;
            var wr = XmlWriter.Create(sb, wrSettings);
            wr.WriteStartElement(ConfigSectionName);

            _ws.SaveConfigToXml(wr);

            wr.WriteEndElement();
            
            // Closing flushes any buffered output into the StringBuilder, so it must come before
            // the builder is read.
            wr.Close();

            _projectSystem.SetConfigSection(sb.ToString());
        }

        /// <summary>
        /// Parses the saved section, re-registers every collected view without showing it, then
        /// hands the WorkspaceView element to the workspace, which arranges the pages.
        /// </summary>
        private void LoadConfigurationSection()
        {
            string allConfig = _projectSystem.GetConfigSection(ConfigSectionName);
            var sr = new StringReader(allConfig);
            var xDoc = XDocument.Load(sr);

            // Restarting at zero gives each view the same GUID that LoadDefaultWindows gave it,
            // provided the collections are unchanged. The pages are registered before the saved
            // layout is applied.
            _currentDefaultGuidIndex = 0;
            foreach (var control in ToolAreaViews)
            {
                AddDefaultToolView(control, control.Text, false);
            }

            foreach (var control in ItemListViews)
            {
                AddDefaultItemListView(control, control.Text, false);
            }

            foreach (var control in ItemPropertyViews)
            {
                AddDefaultItemPropertyView(control, control.Text, false);
            }

            foreach (var control in CenterAreaViews)
            {
                AddDefaultCenterView(control, control.Text, false);
            }

            var configSection = xDoc.Element(ConfigSectionName);
            var workspaceViewSection = configSection.Element(WorkspaceViewSectionName);

            // Serializes the element back to text so it can be given to the workspace as an
            // XmlReader.
            var strReader = new StringReader(workspaceViewSection.ToString());
            XmlReader xr = XmlReader.Create(strReader);
            // One Read moves the reader onto the WorkspaceView element before the workspace reads
            // it.
            xr.Read();

            _ws.LoadConfigFromXml(xr);

            // Marks the section clean after loading, so a restored layout does not count as an
            // unsaved change.
            _projectSystem.SignalConfigSectionIsClean(ConfigSectionName);
        }
        #endregion //Configuration logic
        
        /// <summary>
        /// The flag is set only after Show, so configuration changes raised while the window first
        /// appears do not dirty the config section.
        /// </summary>
        public void DisplayMainWorkspace()
        {
            MainWorkspace.Show();
            _finishedShowingMainWorkspace = true;
        }

        /// <summary>
        /// Shows or hides the device-program and calibration-parameter menu items together.
        /// </summary>
        private void ToggleHiddenFeatures(bool isEnabled)
        {
            _deviceProgramMenuItem.Visible = isEnabled;
            _calParamsMenuItem.Visible = isEnabled;
        }

        public enum ToolTypes
        {
            HardSoftIronCalibration,
            FilterTuningTool,
            CalibrationParameters,
            OlderDeviceProgrammer
        }

        /// <summary>
        /// Application.Run blocks, running the message loop until the main form closes.
        /// </summary>
        public void StartProcessingUiEvents()
        {
            Application.Run((Form)MainWorkspace);
        }

        /// <summary>
        /// Each call creates a KryptonManager and sets its global palette mode from the theme
        /// table. Only the Custom mode also gets a palette built on the SparkleOrange base, with
        /// the four shades applied to button tracking, control backgrounds, grid backgrounds, and
        /// normal and selected data cells.
        /// </summary>
        private void SyncTheme()
        {
            PaletteModeManager mode = _themeMappings[Theme];
            var manager = new KryptonManager();
            manager.GlobalPaletteMode = mode;
            if (mode == PaletteModeManager.Custom)
            {
                var palette = new KryptonPalette();
                palette.BasePaletteMode = PaletteMode.SparkleOrange;
                palette.ButtonStyles.ButtonCommon.StateTracking.Back.Color1 = MainColor;
                palette.ButtonStyles.ButtonCommon.StateTracking.Back.Color2 = MainColorDarker;

                palette.ControlStyles.ControlCommon.StateCommon.Back.Color1 = MainColor;
                palette.ControlStyles.ControlCommon.StateCommon.Back.Color2 = MainColor;

                palette.GridStyles.GridCommon.StateCommon.Background.Color1 = MainColor;
                palette.GridStyles.GridCommon.StateCommon.Background.Color2 = MainColor;
                palette.GridStyles.GridCommon.StateCommon.DataCell.Back.Color1 = MainColorLightest;
                palette.GridStyles.GridCommon.StateSelected.DataCell.Back.Color1 = MainColorLittleLighter;

                manager.GlobalPalette = palette;
            }
        }

        /// <summary>
        /// Maps each of the eight themes to a Krypton palette mode. Only Custom maps to the mode
        /// that SyncTheme fills with a hand-built palette.
        /// </summary>
        private void InitializeTheme()
        {
            _themeMappings[WindowTheme.OfficeBlack] = PaletteModeManager.Office2010Black;
            _themeMappings[WindowTheme.OfficeSilver] = PaletteModeManager.Office2010Silver;
            _themeMappings[WindowTheme.OfficeBlue] = PaletteModeManager.Office2010Blue;
            _themeMappings[WindowTheme.Default] = PaletteModeManager.ProfessionalOffice2003;
            _themeMappings[WindowTheme.CustomCfg] = PaletteModeManager.SparkleBlue;
            _themeMappings[WindowTheme.CustomCfg2] = PaletteModeManager.SparkleOrange;
            _themeMappings[WindowTheme.CustomCfg3] = PaletteModeManager.SparklePurple;
            _themeMappings[WindowTheme.Custom] = PaletteModeManager.Custom;
        }

        /// <summary>
        /// Handles only pages found in _graphPages; close requests for any other page are left
        /// unchanged. For a graph page it stops tracking the page, asks the workspace to remove and
        /// dispose it, and removes from the graphing system the graph whose Id equals the page's
        /// unique name parsed as a GUID.
        /// </summary>
        private void WsRequestClosePage(object sender, CloseRequestEventArgs e)
        {
            var closedPage = _graphPages.Where(x => x.UniqueName == e.UniqueName);

            if (closedPage.Count() > 0)
            {
                var page = closedPage.Single();
                _graphPages.Remove(page);

                e.CloseRequest = DockingCloseRequest.RemovePageAndDispose;

                var graphsToDispose = _graphingSystem.Graphs.Where(x => x.Id == Guid.Parse(e.UniqueName));

                if (graphsToDispose.Count() > 0)
                {
                    var graph = graphsToDispose.Single();
                    _graphingSystem.RemoveGraph(graph);
                }
            }
        }
    }
}
