/*
 * The main window. Its layout has four docked areas around a center: the item list (project) over
 * the item properties on the left, the center pages (graph area, 3D views, maps, other views) and
 * the tool area below them. Pages are registered by unique name and then shown in one area at a
 * time; each area shows its pages as tabs, and the graph area tiles its graph pages. A page that
 * the user closes is offered to RequestClosePage first: RemovePageAndDispose disposes it,
 * anything else only hides it. Menu and tool strip items whose Tag is a UserActionEventArgs are
 * reported through UserAction. The layout (window bounds, splitters, which page is in which area)
 * is written to and read from a WorkspaceView XML element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using ComponentFactory.Krypton.Docking;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Controllers.Windowing;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.User;

namespace TorteDex.SensorExplorer.Views.Workspace
{
    /// <summary>
    /// Main form, serving both interfaces itself, so the windowing system and the shortcut
    /// registrants work with this one form.
    /// </summary>
    internal class WorkspaceView : KryptonForm, IWorkspaceView, IKeyboardShortcuts
    {
        /// <summary>
        /// Where a page is shown. The names are written to the layout XML and parsed back, so a
        /// saved name no longer matching a member is skipped on load. GraphArea and Window have no
        /// TabControl; the other four have one each.
        /// </summary>
        private enum Area
        {
            ToolArea,
            ItemListArea,
            PropertyArea,
            GraphArea,
            CenterArea,
            Window
        }

        private const string PageElementName = "Page";

        /// <summary>
        /// Every registered page by UniqueName, shown or hidden. A page leaves it in ClosePage, or
        /// when RegisterPage puts another page under its name. Hidden pages stay here with no
        /// parent.
        /// </summary>
        private readonly Dictionary<string, KryptonPage> _pages = new Dictionary<string, KryptonPage>();
        /// <summary>
        /// A key registered again replaces its earlier handler.
        /// </summary>
        private readonly Dictionary<Keys, EventHandler> _shortcuts = new Dictionary<Keys, EventHandler>();
        /// <summary>
        /// One TabControl per tabbed area, filled by NewTabArea.
        /// </summary>
        private readonly Dictionary<Area, TabControl> _tabAreas = new Dictionary<Area, TabControl>();
        private readonly SplitContainer _mainSplit;
        private readonly SplitContainer _leftSplit;
        private readonly SplitContainer _centerSplit;
        /// <summary>
        /// Grid of tiled graph pages, living on _graphTab. That tab holds no page of its own, so
        /// Detach never removes it.
        /// </summary>
        private readonly TableLayoutPanel _graphArea;
        private readonly TabPage _graphTab;
        private readonly ToolStripStatusLabel _statusLabel;
        private readonly ToolStripProgressBar _progressBar;
        /// <summary>
        /// Tab context menu; Tag holds the UniqueName of the page it was opened for.
        /// </summary>
        private readonly ContextMenuStrip _tabMenu;
        private string _mainTitle = string.Empty;
        private string _loadedProjectFile;
        private bool _indicateUnsaved;
        /// <summary>
        /// Set while a whole layout is applied, so WindowConfigurationChanged is not raised for
        /// each of its steps.
        /// </summary>
        private bool _isChangingLayout;

        public WorkspaceView()
        {
            Size = new Size(1280, 800);
            StartPosition = FormStartPosition.CenterScreen;

            _tabMenu = new ContextMenuStrip();
            // Close takes the same path as a middle click on a tab or closing a page's window.
            _tabMenu.Items.Add("Close", null, (s, e) => RequestPageClose(_tabMenu.Tag as string));

            // _leftSplit stacks the item list over the properties; _centerSplit stacks the center
            // tabs over the tool area; _mainSplit puts the left column beside them.
            _leftSplit = NewSplit(Orientation.Horizontal);
            _leftSplit.Panel1.Controls.Add(NewTabArea(Area.ItemListArea));
            _leftSplit.Panel2.Controls.Add(NewTabArea(Area.PropertyArea));

            _centerSplit = NewSplit(Orientation.Horizontal);
            var center = NewTabArea(Area.CenterArea);
            _centerSplit.Panel1.Controls.Add(center);
            _centerSplit.Panel2.Controls.Add(NewTabArea(Area.ToolArea));

            _graphArea = new TableLayoutPanel { Dock = DockStyle.Fill };
            // The Graphs tab is the center area's first tab; graph-area pages go into its grid
            // rather than into tabs of their own.
            _graphTab = new TabPage("Graphs");
            _graphTab.Controls.Add(_graphArea);
            center.TabPages.Add(_graphTab);

            _mainSplit = NewSplit(Orientation.Vertical);
            _mainSplit.Panel1.Controls.Add(_leftSplit);
            _mainSplit.Panel2.Controls.Add(_centerSplit);

            _statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            _progressBar = new ToolStripProgressBar { Visible = false, Minimum = 0, Maximum = 100 };
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(_statusLabel);
            statusStrip.Items.Add(_progressBar);

            // The status strip is added after the fill-docked split, so it docks to the bottom
            // first and the split takes what remains.
            Controls.Add(_mainSplit);
            Controls.Add(statusStrip);

            // Applies the default size and splitters; _pages is still empty here, so no page
            // moves.
            LoadDefaultOrganization();
            // ResizeEnd fires once after a move or resize ends, not at each step of it.
            ResizeEnd += (s, e) => OnWindowConfigurationChanged();
        }

        public event EventHandler WindowConfigurationChanged;

        public event EventHandler<CloseRequestEventArgs> RequestClosePage;

        public event EventHandler<SingleValueEventArgs<KryptonPage>> SelectedPageChanged;

        /// <summary>
        /// Raised when a menu or tool strip item tagged with a user action is clicked.
        /// </summary>
        public event EventHandler<UserActionEventArgs> UserAction;

        #region Title and status line

        public string MainTitle
        {
            get { return _mainTitle; }
            set
            {
                _mainTitle = value;
                SyncTitle();
            }
        }

        public string LoadedProjectFile
        {
            get { return _loadedProjectFile; }
            set
            {
                _loadedProjectFile = value;
                SyncTitle();
            }
        }

        public bool IndicateUnsaved
        {
            get { return _indicateUnsaved; }
            set
            {
                _indicateUnsaved = value;
                SyncTitle();
            }
        }

        public string StatusLine
        {
            get { return _statusLabel.Text; }
            set { _statusLabel.Text = value; }
        }

        public bool DisplayStatusBar
        {
            // Shows or hides only the progress bar; the status text stays visible.
            get { return _progressBar.Visible; }
            set { _progressBar.Visible = value; }
        }

        /// <summary>
        /// Sets the progress bar, in percent (0 to 100).
        /// </summary>
        public void SetProgressBarValue(double value)
        {
            // Clamped so any value fits the bar's 0–100 range, and the cast truncates: 150 gives
            // 100, −3 gives 0, 42.9 gives 42.
            _progressBar.Value = (int)Math.Max(0, Math.Min(100, value));
        }

        /// <summary>
        /// Example: MainTitle "App", project file "data\run1.proj", unsaved gives "App - run1 *";
        /// with no project file, only "App" and the mark remain.
        /// </summary>
        private void SyncTitle()
        {
            string title = _mainTitle;
            if (!string.IsNullOrEmpty(_loadedProjectFile))
            {
                title += " - " + Path.GetFileNameWithoutExtension(_loadedProjectFile);
            }
            Text = _indicateUnsaved ? title + " *" : title;
        }

        #endregion

        #region Menu, tool strips and keyboard shortcuts

        public void AddMainMenuStrip(MenuStrip menuStrip)
        {
            // SendToBack makes the strip dock before the controls already on the form, so it sits
            // above every top-docked strip added earlier.
            menuStrip.Dock = DockStyle.Top;
            Controls.Add(menuStrip);
            menuStrip.SendToBack();
            MainMenuStrip = menuStrip;
            // Only items present now are hooked; items added later raise no UserAction.
            HookUserActions(menuStrip.Items);
        }

        public void AddToolStrip(ToolStrip toolStrip)
        {
            toolStrip.Dock = DockStyle.Top;
            Controls.Add(toolStrip);
            toolStrip.SendToBack();
            HookUserActions(toolStrip.Items);
        }

        public void RegisterKeyboardShortcuts(Dictionary<Keys, EventHandler> shortcuts)
        {
            foreach (var shortcut in shortcuts)
            {
                _shortcuts[shortcut.Key] = shortcut.Value;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The form's own key handling, menu shortcuts included, goes first; a registered
            // shortcut runs only for keys nothing else took. keyData includes modifiers, so Ctrl+S
            // must be registered as Keys.Control | Keys.S.
            if (base.ProcessCmdKey(ref msg, keyData))
            {
                return true;
            }

            EventHandler handler;
            if (!_shortcuts.TryGetValue(keyData, out handler))
            {
                return false;
            }

            handler(this, EventArgs.Empty);
            return true;
        }

        private void HookUserActions(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Tag is UserActionEventArgs)
                {
                    // The Tag is read from the clicked item at click time, not when hooking.
                    item.Click += (s, e) => OnUserAction((UserActionEventArgs)((ToolStripItem)s).Tag);
                }

                var dropDownItem = item as ToolStripDropDownItem;
                if (dropDownItem != null)
                {
                    // Recurses so that nested menu entries are hooked too.
                    HookUserActions(dropDownItem.DropDownItems);
                }
            }
        }

        private void OnUserAction(UserActionEventArgs e)
        {
            if (UserAction != null)
            {
                UserAction(this, e);
            }
        }

        #endregion

        #region Pages

        public void RegisterPage(KryptonPage page)
        {
            KryptonPage old;
            // A different page under an existing name is taken out of its area and replaced;
            // registering the same page again only rewires its handlers. Registering never shows a
            // page.
            if (_pages.TryGetValue(page.UniqueName, out old) && old != page)
            {
                Detach(old);
            }

            _pages[page.UniqueName] = page;
            page.Dock = DockStyle.Fill;
            // Removing before adding keeps a page registered twice from getting two handlers.
            page.TextChanged -= PageTextChanged;
            page.TextChanged += PageTextChanged;
            page.Enter -= PageEnter;
            page.Enter += PageEnter;
        }

        public void ClosePage(string uniqueName)
        {
            KryptonPage page;
            if (!_pages.TryGetValue(uniqueName, out page))
            {
                return;
            }

            _pages.Remove(uniqueName);
            Detach(page);
            // Disposed here, unlike the hiding done by Detach; a later Display call with this name
            // finds nothing and does nothing.
            page.Dispose();
            OnWindowConfigurationChanged();
        }

        /// <summary>
        /// A new graph opens as its own center tab; DisplayPageInGraphArea tiles it instead.
        /// </summary>
        public void DisplayNewGraph(string uniqueName)
        {
            DisplayPage(uniqueName, Area.CenterArea);
        }

        public void DisplayPageInToolArea(string uniqueName)
        {
            DisplayPage(uniqueName, Area.ToolArea);
        }

        public void DisplayPageInItemListArea(string uniqueName)
        {
            DisplayPage(uniqueName, Area.ItemListArea);
        }

        public void DisplayPageInPropertyArea(string uniqueName)
        {
            DisplayPage(uniqueName, Area.PropertyArea);
        }

        public void DisplayPageInGraphArea(string uniqueName)
        {
            DisplayPage(uniqueName, Area.GraphArea);
        }

        public void DisplayPageInCenterArea(string uniqueName)
        {
            DisplayPage(uniqueName, Area.CenterArea);
        }

        public void DisplayNewWindow(KryptonPage page)
        {
            RegisterPage(page);
            DisplayPage(page.UniqueName, Area.Window);
        }

        /// <summary>
        /// Unknown names are ignored. The page is first detached from its current place, so it is
        /// shown in one place at a time; showing it again in the same area rebuilds its tab at the
        /// end.
        /// </summary>
        private void DisplayPage(string uniqueName, Area area)
        {
            KryptonPage page;
            if (!_pages.TryGetValue(uniqueName, out page))
            {
                return;
            }

            Detach(page);

            switch (area)
            {
                case Area.GraphArea:
                    _graphArea.Controls.Add(page);
                    LayoutGraphArea();
                    // Brings the Graphs tab to the front so the newly tiled page is visible.
                    _tabAreas[Area.CenterArea].SelectedTab = _graphTab;
                    break;

                case Area.Window:
                    // A page with an empty client size gets a 400×300 window.
                    var window = new Form
                                     {
                                         Text = page.Text,
                                         ClientSize = page.ClientSize.IsEmpty ? new Size(400, 300) : page.ClientSize,
                                         StartPosition = FormStartPosition.CenterParent,
                                         ShowInTaskbar = false
                                     };
                    window.Controls.Add(page);
                    window.FormClosing += WindowFormClosing;
                    // Showing with this form as owner keeps the window in front of the form and
                    // closes it with the form.
                    window.Show(this);
                    break;

                default:
                    // Each page gets a new TabPage titled with its text; PageTextChanged keeps
                    // that title current.
                    var tab = new TabPage(page.Text);
                    tab.Controls.Add(page);
                    var tabs = _tabAreas[area];
                    tabs.TabPages.Add(tab);
                    tabs.SelectedTab = tab;
                    break;
            }

            OnWindowConfigurationChanged();
        }

        /// <summary>
        /// Takes a page out of the area showing it; it stays registered.
        /// </summary>
        private void Detach(KryptonPage page)
        {
            Control parent = page.Parent;
            if (parent == null)
            {
                return;
            }

            // Taken out first, so that disposing the wrapping TabPage or closing the window below
            // does not dispose the page as well.
            parent.Controls.Remove(page);

            // The wrapping TabPage exists only for this page, so it is removed from its area and
            // disposed.
            var tab = parent as TabPage;
            if (tab != null)
            {
                tab.Parent.Controls.Remove(tab);
                tab.Dispose();
            }
            else if (parent == _graphArea)
            {
                // Retiles the remaining graphs.
                LayoutGraphArea();
            }
            else if (parent is Form)
            {
                var window = (Form)parent;
                // Unhooked first, so that closing the window here is not taken for the user
                // closing the page.
                window.FormClosing -= WindowFormClosing;
                window.Close();
            }
        }

        private void LayoutGraphArea()
        {
            int count = _graphArea.Controls.Count;
            // Near-square grid. Example: 5 pages give ceil(√5) = 3 columns and ceil(5 / 3) = 2
            // rows; no pages still give a 1×1 grid.
            int columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(count)));
            int rows = Math.Max(1, (int)Math.Ceiling(count / (double)columns));

            // Suspended so the grid is arranged once, after all styles and positions have changed.
            _graphArea.SuspendLayout();
            _graphArea.ColumnStyles.Clear();
            _graphArea.RowStyles.Clear();
            _graphArea.ColumnCount = columns;
            _graphArea.RowCount = rows;
            for (int i = 0; i < columns; i++)
            {
                _graphArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / columns));
            }
            for (int i = 0; i < rows; i++)
            {
                _graphArea.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / rows));
            }
            for (int i = 0; i < count; i++)
            {
                // Filled row by row: with 3 columns, the fourth page (i = 3) lands at column 0,
                // row 1.
                _graphArea.SetCellPosition(_graphArea.Controls[i], new TableLayoutPanelCellPosition(i % columns, i / columns));
            }
            _graphArea.ResumeLayout();
        }

        private void RequestPageClose(string uniqueName)
        {
            KryptonPage page;
            if (uniqueName == null || !_pages.TryGetValue(uniqueName, out page))
            {
                return;
            }

            // Starts at None, so with no listener the page is only hidden.
            var e = new CloseRequestEventArgs(uniqueName, DockingCloseRequest.None);
            if (RequestClosePage != null)
            {
                RequestClosePage(this, e);
            }

            // Only RemovePageAndDispose disposes the page. Any other answer hides it, keeping it
            // registered so it can be shown again.
            if (e.CloseRequest == DockingCloseRequest.RemovePageAndDispose)
            {
                ClosePage(uniqueName);
            }
            else
            {
                Detach(page);
                OnWindowConfigurationChanged();
            }
        }

        /// <summary>
        /// The pages the user closed are hidden, not disposed: the workspace disposes them with itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only pages with no parent are disposed here; pages in the tab areas or the graph
                // grid are descendants of the form and are disposed by base.Dispose.
                foreach (var page in _pages.Values.Where(p => p.Parent == null).ToList())
                {
                    page.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void WindowFormClosing(object sender, FormClosingEventArgs e)
        {
            var window = (Form)sender;
            // Unhooked so this runs once for this window.
            window.FormClosing -= WindowFormClosing;
            var page = window.Controls.OfType<KryptonPage>().FirstOrDefault();
            if (page != null)
            {
                // Taken out before the closing window disposes its controls, then offered as a
                // close request; with no parent left, it is either disposed by ClosePage or kept
                // hidden.
                window.Controls.Remove(page);
                RequestPageClose(page.UniqueName);
            }
        }

        private void PageTextChanged(object sender, EventArgs e)
        {
            var page = (Control)sender;
            // Only tabs and windows have a title to follow; a page in the graph grid has none.
            if (page.Parent is TabPage || page.Parent is Form)
            {
                page.Parent.Text = page.Text;
            }
        }

        private void PageEnter(object sender, EventArgs e)
        {
            // Focus entering a page reports it as selected, which also covers tiled graphs and
            // windows that have no tab.
            OnSelectedPageChanged((KryptonPage)sender);
        }

        private void TabsSelectedIndexChanged(object sender, EventArgs e)
        {
            var tab = ((TabControl)sender).SelectedTab;
            if (tab == null)
            {
                return;
            }

            // The Graphs tab holds the grid, not a page, so selecting it reports nothing.
            var page = tab.Controls.OfType<KryptonPage>().FirstOrDefault();
            if (page != null)
            {
                OnSelectedPageChanged(page);
            }
        }

        private void TabsMouseUp(object sender, MouseEventArgs e)
        {
            var tabs = (TabControl)sender;
            for (int i = 0; i < tabs.TabCount; i++)
            {
                // Matches the pointer against each tab header; a release over the body of the
                // control matches none and does nothing.
                if (!tabs.GetTabRect(i).Contains(e.Location))
                {
                    continue;
                }

                var page = tabs.TabPages[i].Controls.OfType<KryptonPage>().FirstOrDefault();
                if (page == null)
                {
                    // The Graphs tab has no page, so it can be neither closed nor given the menu.
                    return;
                }

                // The middle button closes at once; the right button opens the menu, remembering
                // the page by name; the left button does nothing here.
                if (e.Button == MouseButtons.Middle)
                {
                    RequestPageClose(page.UniqueName);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    _tabMenu.Tag = page.UniqueName;
                    _tabMenu.Show(tabs, e.Location);
                }
                return;
            }
        }

        private void OnSelectedPageChanged(KryptonPage page)
        {
            if (SelectedPageChanged != null)
            {
                SelectedPageChanged(this, new SingleValueEventArgs<KryptonPage>(page));
            }
        }

        #endregion

        #region Layout

        public void LoadDefaultOrganization()
        {
            // Suppresses WindowConfigurationChanged while every page is taken down; the reset
            // raises no event at all.
            _isChangingLayout = true;

            foreach (var page in _pages.Values.ToList())
            {
                // a shown 3D view goes back to the center area: no layout names it (its name is new
                // each run), and a view left out of sight is never disposed, so its draw thread would outlive Exit
                bool isShownView = page is WindowPage && page.Parent != null;
                Detach(page);
                if (isShownView)
                {
                    DisplayPage(page.UniqueName, Area.CenterArea);
                }
            }

            // Resized only in the normal state, so a maximized or minimized window keeps its
            // state.
            if (WindowState == FormWindowState.Normal)
            {
                Size = new Size(1280, 800);
            }
            // Defaults: a 260-pixel left column, the item list over two fifths of its height, and
            // about 190 pixels below the center for the tool area; SetSplitter clamps each.
            SetSplitter(_mainSplit, 260);
            SetSplitter(_leftSplit, (_leftSplit.Height * 2) / 5);
            SetSplitter(_centerSplit, _centerSplit.Height - 190);

            _isChangingLayout = false;
        }

        public void SaveConfigToXml(XmlWriter writer)
        {
            // RestoreBounds is the normal-state rectangle of a maximized or minimized window, so a
            // reload gets back the size the window had before.
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;

            writer.WriteStartElement("WorkspaceView");
            // Example: Bounds="100,50,1280,800".
            writer.WriteAttributeString("Bounds", string.Join(",", bounds.X, bounds.Y, bounds.Width, bounds.Height));
            // bool.ToString gives "True" or "False"; the loader compares with bool.TrueString.
            writer.WriteAttributeString("Maximized", (WindowState == FormWindowState.Maximized).ToString());
            writer.WriteAttributeString("MainSplit", _mainSplit.SplitterDistance.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("LeftSplit", _leftSplit.SplitterDistance.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("CenterSplit", _centerSplit.SplitterDistance.ToString(CultureInfo.InvariantCulture));

            // Grid pages come first, in grid order, and are never marked selected.
            foreach (Control page in _graphArea.Controls)
            {
                WritePage(writer, (KryptonPage)page, Area.GraphArea, false);
            }

            foreach (var area in _tabAreas)
            {
                foreach (TabPage tab in area.Value.TabPages)
                {
                    // The Graphs tab holds the grid, not a page, so it is not written.
                    var page = tab.Controls.OfType<KryptonPage>().FirstOrDefault();
                    if (page != null)
                    {
                        WritePage(writer, page, area.Key, area.Value.SelectedTab == tab);
                    }
                }
            }

            writer.WriteEndElement();
        }

        public void LoadConfigFromXml(XmlReader reader)
        {
            // Reads the whole WorkspaceView element, so the reader must be on it; afterwards the
            // reader is past it.
            var section = (XElement)XNode.ReadFrom(reader);

            // Resets first. Pages the layout doesn't name stay hidden, apart from shown 3D views,
            // which the reset moves to the center area; attributes missing from the layout keep
            // their default values.
            LoadDefaultOrganization();
            // Set after the reset because LoadDefaultOrganization clears the flag when it ends.
            _isChangingLayout = true;

            string[] bounds = ((string)section.Attribute("Bounds") ?? string.Empty).Split(',');
            // Applied only with exactly four parts; a part that is not an integer makes int.Parse
            // throw.
            if (bounds.Length == 4)
            {
                var numbers = bounds.Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                // Switched to the normal state before the bounds are set, and maximized afterwards
                // only if the layout says so.
                WindowState = FormWindowState.Normal;
                Bounds = new Rectangle(numbers[0], numbers[1], numbers[2], numbers[3]);
            }
            if ((string)section.Attribute("Maximized") == bool.TrueString)
            {
                WindowState = FormWindowState.Maximized;
            }
            // A missing attribute casts to null, and SetSplitter then leaves that splitter at its
            // default.
            SetSplitter(_mainSplit, (int?)section.Attribute("MainSplit"));
            SetSplitter(_leftSplit, (int?)section.Attribute("LeftSplit"));
            SetSplitter(_centerSplit, (int?)section.Attribute("CenterSplit"));

            // Selection is applied after all pages are placed, because DisplayPage selects each
            // tab it adds.
            var selected = new List<string>();
            // Pages are shown in file order, so tabs come back in their saved order; entries
            // without a name or with an unknown area are skipped, and names not registered are
            // ignored by DisplayPage.
            foreach (var pageElement in section.Elements(PageElementName))
            {
                string uniqueName = (string)pageElement.Attribute("Name");
                Area area;
                if (uniqueName == null || !Enum.TryParse((string)pageElement.Attribute("Area"), out area))
                {
                    continue;
                }

                DisplayPage(uniqueName, area);
                if ((bool?)pageElement.Attribute("Selected") == true)
                {
                    selected.Add(uniqueName);
                }
            }

            // Only names still registered, and only pages inside a tab; grid and window pages have
            // no tab to select.
            foreach (var uniqueName in selected.Where(_pages.ContainsKey))
            {
                var tab = _pages[uniqueName].Parent as TabPage;
                if (tab != null)
                {
                    ((TabControl)tab.Parent).SelectedTab = tab;
                }
            }

            _isChangingLayout = false;
        }

        private static void WritePage(XmlWriter writer, KryptonPage page, Area area, bool isSelected)
        {
            writer.WriteStartElement(PageElementName);
            writer.WriteAttributeString("Name", page.UniqueName);
            writer.WriteAttributeString("Area", area.ToString());
            // Lowercase, as XML booleans, which the (bool?) cast reads back on load.
            writer.WriteAttributeString("Selected", isSelected ? "true" : "false");
            writer.WriteEndElement();
        }

        private static void SetSplitter(SplitContainer split, int? distance)
        {
            if (!distance.HasValue)
            {
                return;
            }

            // Clamps into the room the split has now. Example: a vertical split 1000 wide, with
            // Panel2MinSize 25 and a 4-pixel splitter, allows at most 971, so a saved 1200 becomes
            // 971. When no valid distance fits, nothing changes.
            int length = split.Orientation == Orientation.Vertical ? split.Width : split.Height;
            int max = length - split.Panel2MinSize - split.SplitterWidth;
            if (max > split.Panel1MinSize)
            {
                split.SplitterDistance = Math.Max(split.Panel1MinSize, Math.Min(max, distance.Value));
            }
        }

        private SplitContainer NewSplit(Orientation orientation)
        {
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = orientation };
            // Every splitter move counts as a configuration change, except while a layout is
            // applied.
            split.SplitterMoved += (s, e) => OnWindowConfigurationChanged();
            return split;
        }

        private TabControl NewTabArea(Area area)
        {
            var tabs = new TabControl { Dock = DockStyle.Fill };
            // All tab areas share these handlers; the sender tells which area raised the event.
            tabs.SelectedIndexChanged += TabsSelectedIndexChanged;
            tabs.MouseUp += TabsMouseUp;
            _tabAreas[area] = tabs;
            return tabs;
        }

        private void OnWindowConfigurationChanged()
        {
            // Silent while a layout is applied, so listeners are not called for each step of
            // applying it.
            if (!_isChangingLayout && WindowConfigurationChanged != null)
            {
                WindowConfigurationChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
