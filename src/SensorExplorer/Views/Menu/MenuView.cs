/*
 * The main menu. Each job item reports its MenuCommand through CommandRequested; before a menu
 * opens, MenuOpening lets the controller enable the items that can act now. The view itself runs
 * what its services offer directly: data import, print preview of the selected graph (enabled
 * while one is selected), the dynamic graphs (checked while shown) and the extra-features items.
 * The tool wizards that SeMain runs are items tagged with a Tool user action, which the workspace
 * reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Graphing;
using TorteDex.SensorExplorer.Model.Printing;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.User;
using TorteDex.SensorExplorer.Windowing;

namespace TorteDex.SensorExplorer.Views.Menu
{
    /// <summary>
    /// The class is not a control itself; the host places MenuStripControl. All menus and items are
    /// built once in the constructor and never removed, so afterwards only their Enabled, Checked
    /// and Visible states change.
    /// </summary>
    internal class MenuView
    {
        /// <summary>
        /// Holds one item per MenuCommand, filled by Item and read by SetEnabled.
        /// </summary>
        private readonly Dictionary<MenuCommand, ToolStripMenuItem> _items = new Dictionary<MenuCommand, ToolStripMenuItem>();
        /// <summary>
        /// Holds one item per DynamicGraphType value, so SyncDynamicGraphItems can set their check
        /// marks.
        /// </summary>
        private readonly Dictionary<DynamicGraphType, ToolStripMenuItem> _dynamicGraphItems = new Dictionary<DynamicGraphType, ToolStripMenuItem>();
        private readonly IPrintSystem _printSystem;
        private readonly IProgram _program;
        private readonly IGraphingSystem _graphingSystem;
        /// <summary>
        /// Kept so SyncPrintPreview can enable or disable it.
        /// </summary>
        private readonly ToolStripMenuItem _printPreview;

        public MenuView(IPrintSystem printSystem, IDataImportSystem dataImportSystem, IProgram program, IGraphingSystem graphingSystem)
        {
            _printSystem = printSystem;
            _program = program;
            _graphingSystem = graphingSystem;
            // The strip must exist before the first Menu call, because Menu adds each top-level
            // menu to it.
            MenuStripControl = new MenuStrip();

            // Menus appear on the strip in the order these calls run: File, Sensor, View, Data,
            // Tools, Help.
            var file = Menu("&File");
            Item(file, "&New Project", MenuCommand.NewProject);
            Item(file, "&Open Project...", MenuCommand.OpenProject, Keys.Control | Keys.O);
            Item(file, "&Save Project", MenuCommand.SaveProject, Keys.Control | Keys.S);
            Item(file, "Save Project &As...", MenuCommand.SaveProjectAs);
            file.DropDownItems.Add(new ToolStripSeparator());
            // This item has no MenuCommand. Its click calls the import system directly, so the
            // controller cannot enable or disable it through SetEnabled.
            file.DropDownItems.Add("&Import Data...", null, (s, e) => dataImportSystem.PerformDataImport());
            file.DropDownItems.Add(new ToolStripSeparator());
            // The selected printable object is read when the item is clicked, not when it is
            // built.
            _printPreview = new ToolStripMenuItem("&Print Preview of Selected Graph...", null, (s, e) => _printSystem.PrintPreview(_printSystem.SelectedPrintableObject));
            file.DropDownItems.Add(_printPreview);
            file.DropDownItems.Add(new ToolStripSeparator());
            Item(file, "E&xit", MenuCommand.Exit);

            var sensor = Menu("&Sensor");
            Item(sensor, "&Connect...", MenuCommand.ConnectSensor);
            Item(sensor, "&Disconnect", MenuCommand.DisconnectSensor);
            Item(sensor, "Disconnect &All", MenuCommand.DisconnectAllSensors);
            sensor.DropDownItems.Add(new ToolStripSeparator());
            Item(sensor, "&Save Sensor Configuration...", MenuCommand.SaveSensorConfiguration);
            Item(sensor, "&Load Sensor Configuration...", MenuCommand.LoadSensorConfiguration);
            sensor.DropDownItems.Add(new ToolStripSeparator());
            Item(sensor, "&Terminal", MenuCommand.SensorTerminal);

            var view = Menu("&View");
            Item(view, "New &Dynamic Graph", MenuCommand.NewDynamicGraph);
            var dynamicGraphs = new ToolStripMenuItem("Dynamic &Graphs");
            view.DropDownItems.Add(dynamicGraphs);
            // Items follow enum order, and each is labelled with the value's name as declared.
            foreach (DynamicGraphType type in Enum.GetValues(typeof(DynamicGraphType)))
            {
                // The copy keeps each click handler bound to its own type, even under compilers
                // where the foreach variable is shared by all iterations.
                var graphType = type;
                var item = new ToolStripMenuItem(type.ToString(), null, (s, e) => ToggleDynamicGraph(graphType));
                dynamicGraphs.DropDownItems.Add(item);
                _dynamicGraphItems[type] = item;
            }
            var sensorGraphs = new ToolStripMenuItem("&Sensor Graphs");
            view.DropDownItems.Add(sensorGraphs);
            Item(sensorGraphs, "Attitude", MenuCommand.AttitudeGraph);
            Item(sensorGraphs, "Acceleration", MenuCommand.AccelerationGraph);
            Item(sensorGraphs, "Acceleration (Linear NED)", MenuCommand.AccelerationLinearNedGraph);
            Item(sensorGraphs, "Magnetic", MenuCommand.MagneticGraph);
            Item(sensorGraphs, "Angular Rate", MenuCommand.AngularRateGraph);
            Item(sensorGraphs, "Uncompensated Angular Rate", MenuCommand.UncompensatedAngularRateGraph);
            Item(sensorGraphs, "Temperature", MenuCommand.TemperatureGraph);
            Item(sensorGraphs, "Pressure", MenuCommand.PressureGraph);
            Item(sensorGraphs, "Position", MenuCommand.PositionGraph);
            Item(sensorGraphs, "Attitude Uncertainty", MenuCommand.AttitudeUncertaintyGraph);
            Item(sensorGraphs, "Velocity", MenuCommand.VelocityGraph);
            view.DropDownItems.Add(new ToolStripSeparator());
            Item(view, "&3D View", MenuCommand.ThreeDView);
            Item(view, "&Panoramic View", MenuCommand.PanoramicView);
            Item(view, "Sensor on New &Map", MenuCommand.SensorOnNewMap);
            view.DropDownItems.Add(new ToolStripSeparator());
            Item(view, "GPS Status", MenuCommand.GpsStatus);
            Item(view, "GPS Status (Raw)", MenuCommand.GpsStatusRaw);
            Item(view, "INS Status", MenuCommand.InsStatus);
            Item(view, "GPS Compass Estimated Baseline", MenuCommand.GpsCompassEstimatedBaseline);
            // The View menu now has two DropDownOpening handlers: the one from Menu that raises
            // MenuOpening, and this one. This one sets the check marks from the graphs assigned at
            // the moment the menu opens.
            view.DropDownOpening += (s, e) => SyncDynamicGraphItems();

            var data = Menu("&Data");
            Item(data, "Start &Recording", MenuCommand.StartRecording);
            Item(data, "S&top Recording", MenuCommand.StopRecording);
            data.DropDownItems.Add(new ToolStripSeparator());
            Item(data, "&View Path on Earth", MenuCommand.ViewPathOnEarth);
            Item(data, "Play Path on &Earth", MenuCommand.PlaybackPathOnEarth);
            data.DropDownItems.Add(new ToolStripSeparator());
            Item(data, "Create &Derived Data Stream...", MenuCommand.CreateDerivedDataStream);
            Item(data, "Show Live Values of Selected Data &Stream", MenuCommand.ShowDataStreamLiveData);
            data.DropDownItems.Add(new ToolStripSeparator());
            Item(data, "Delete All Data Sets", MenuCommand.DeleteAllDataSets);

            var tools = Menu("&Tools");
            // Tool items get no click handler here; what they do rests on the UserActionEventArgs
            // in their Tag.
            ToolItem(tools, "Hard/Soft Iron Calibration &Wizard...", WindowingSystem.ToolTypes.HardSoftIronCalibration);
            ToolItem(tools, "&Filter Tuning Wizard...", WindowingSystem.ToolTypes.FilterTuningTool);
            // These two items are kept in properties so SyncExtraFeatures can show or hide them.
            CalibrationParametersMenuItem = ToolItem(tools, "Calibration &Parameters...", WindowingSystem.ToolTypes.CalibrationParameters);
            DeviceProgramMenuItem = ToolItem(tools, "Older &Device Programmer...", WindowingSystem.ToolTypes.OlderDeviceProgrammer);
            tools.DropDownItems.Add(new ToolStripSeparator());
            Item(tools, "&Hard/Soft Iron Calibration of Selected Sensor...", MenuCommand.HardSoftIronCalibration);
            Item(tools, "&2D Hard/Soft Iron Calibration...", MenuCommand.TwoDHardSoftIronCalibration);
            Item(tools, "&3D Hard/Soft Iron Calibration...", MenuCommand.ThreeDHardSoftIronCalibration);
            Item(tools, "3D Hard/Soft Iron Calibration (&New Method)...", MenuCommand.ThreeDHardSoftIronCalibrationNew);
            Item(tools, "Write &Last Computed HSI Parameters...", MenuCommand.WriteLastComputedHsiParameters);
            tools.DropDownItems.Add(new ToolStripSeparator());
            Item(tools, "&Terminal", MenuCommand.Terminal);
            Item(tools, "&CRC Calculator", MenuCommand.CrcCalculator);
            Item(tools, "&Dual Sensor Alignment Tool", MenuCommand.DualSensorAlignmentTool);
            tools.DropDownItems.Add(new ToolStripSeparator());
            Item(tools, "&Options...", MenuCommand.Options);

            var help = Menu("&Help");
            // F1 opens the help contents even while no menu is open.
            Item(help, "&Contents", MenuCommand.HelpContents, Keys.F1);
            Item(help, "Help &Supplement Files", MenuCommand.HelpSupplementFiles);
            help.DropDownItems.Add(new ToolStripSeparator());
            Item(help, "&About", MenuCommand.About);

            // The initial states come from the services as they are now, before any change event
            // has fired.
            SyncPrintPreview();
            SyncExtraFeatures();
            // Every property change re-syncs, whichever property changed. These handlers are never
            // removed, so each service holds a reference to this view for as long as the service
            // lives.
            _printSystem.PropertyChanged += (s, e) => SyncPrintPreview();
            _program.PropertyChanged += (s, e) => SyncExtraFeatures();
        }

        /// <summary>
        /// Raised when the user picks a job.
        /// </summary>
        public event EventHandler<SingleValueEventArgs<MenuCommand>> CommandRequested;

        /// <summary>
        /// Raised before a menu drops down.
        /// </summary>
        public event EventHandler MenuOpening;

        /// <summary>
        /// The strip that holds every top-level menu, created in the constructor.
        /// </summary>
        public MenuStrip MenuStripControl { get; private set; }

        /// <summary>
        /// The tools shown only while the program's extra features are enabled.
        /// </summary>
        public ToolStripMenuItem CalibrationParametersMenuItem { get; private set; }

        public ToolStripMenuItem DeviceProgramMenuItem { get; private set; }

        /// <summary>
        /// Throws KeyNotFoundException for a command without an item. The constructor gives each
        /// MenuCommand value an item.
        /// </summary>
        public void SetEnabled(MenuCommand command, bool isEnabled)
        {
            _items[command].Enabled = isEnabled;
        }

        /// <summary>
        /// Every top-level menu raises MenuOpening before it drops down, so the controller can set
        /// Enabled states right before the items are seen.
        /// </summary>
        private ToolStripMenuItem Menu(string text)
        {
            var menu = new ToolStripMenuItem(text);
            menu.DropDownOpening += (s, e) =>
                                        {
                                            // With no subscriber, the menu simply opens.
                                            if (MenuOpening != null)
                                            {
                                                MenuOpening(this, EventArgs.Empty);
                                            }
                                        };
            MenuStripControl.Items.Add(menu);
            return menu;
        }

        /// <summary>
        /// Keys.None leaves the item without a shortcut. The click handler captures the command
        /// passed in.
        /// </summary>
        private void Item(ToolStripMenuItem menu, string text, MenuCommand command, Keys shortcut = Keys.None)
        {
            var item = new ToolStripMenuItem(text) { ShortcutKeys = shortcut };
            item.Click += (s, e) =>
                              {
                                  if (CommandRequested != null)
                                  {
                                      CommandRequested(this, new SingleValueEventArgs<MenuCommand>(command));
                                  }
                              };
            menu.DropDownItems.Add(item);
            // This uses the indexer, so a second item for the same command would replace the first
            // in the lookup while both stay in the menu.
            _items[command] = item;
        }

        /// <summary>
        /// The method is static because it uses no view state. The item is returned for callers
        /// that must keep it.
        /// </summary>
        private static ToolStripMenuItem ToolItem(ToolStripMenuItem menu, string text, WindowingSystem.ToolTypes tool)
        {
            var item = new ToolStripMenuItem(text) { Tag = new UserActionEventArgs(UserActionType.Tool, tool) };
            menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// The decision comes from the graph system's current assignment, not from the item's check
        /// mark. The program is only asked to display or close the graph; the check mark updates
        /// the next time the View menu opens.
        /// </summary>
        private void ToggleDynamicGraph(DynamicGraphType type)
        {
            if (_graphingSystem.AssignedDynamicGraphTypes.Contains(type))
            {
                _program.RequestCloseAssignedDynamicGraph(type);
            }
            else
            {
                _program.RequestDisplayAssignedDynamicGraph(type);
            }
        }

        private void SyncDynamicGraphItems()
        {
            // The assignment is read once for each opening.
            var assigned = _graphingSystem.AssignedDynamicGraphTypes;
            foreach (var item in _dynamicGraphItems)
            {
                item.Value.Checked = assigned.Contains(item.Key);
            }
        }

        private void SyncPrintPreview()
        {
            // The item is enabled exactly while a printable object is selected.
            _printPreview.Enabled = _printSystem.SelectedPrintableObject != null;
        }

        private void SyncExtraFeatures()
        {
            // Both items follow one flag and are visible only while extra features are enabled.
            CalibrationParametersMenuItem.Visible = _program.IsExtraFeaturesEnabled;
            DeviceProgramMenuItem.Visible = _program.IsExtraFeaturesEnabled;
        }
    }
}
