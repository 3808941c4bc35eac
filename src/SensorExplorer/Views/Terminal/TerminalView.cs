/*
 * Shows a sensor terminal: a sensor picker, a read-only display of the exchanged lines, a command
 * line and a list of saved custom commands. AppendLines may run on any thread, so it only queues
 * lines under a lock. A 100 ms UI timer drains the queue, sorts each batch by time stamp and keeps
 * the display within MaxDisplayedChars. Every way of sending (Enter, either Send button, or a
 * double click on a custom command) only raises SendCommandRequested. After each edit, the custom
 * command list is reloaded from ICustomTerminalCommands with the edited command selected again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Tools.Terminal;

namespace TorteDex.SensorExplorer.Views.Terminal
{
    /// <summary>
    /// The terminal: the lines sent to (&gt;&gt;) and received from (&lt;&lt;) a sensor, a command line,
    /// and the user's saved custom commands, which it edits through ICustomTerminalCommands.
    /// </summary>
    public class TerminalView : UserControl
    {
        /// <summary>
        /// Upper bound on the characters the display holds. When an append would pass it, the
        /// oldest text is cut so that about half the limit remains, counting the new text.
        /// </summary>
        private const int MaxDisplayedChars = 50000;

        /// <summary>
        /// Store of the saved custom commands. The list box is rebuilt from it after each change
        /// rather than edited item by item.
        /// </summary>
        private readonly ICustomTerminalCommands _customTerminalCommands;
        /// <summary>
        /// Holds Sensor objects; SelectedSensor casts the selected item back, so any other item
        /// reads as null.
        /// </summary>
        private readonly KryptonComboBox _sensors = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(60, 6), Width = 200 };
        private readonly KryptonButton _btnClear = new KryptonButton { Text = "Clear", Location = new Point(270, 5), Size = new Size(70, 23) };
        // 10 pt: under Mono a text box lays out 9 pt text about ten times slower, too slow for the fastest outputs
        private readonly KryptonTextBox _display = new KryptonTextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 10), Dock = DockStyle.Fill };
        /// <summary>
        /// The command line, whose text is also the starting command of a new custom command.
        /// </summary>
        private readonly KryptonTextBox _command = new KryptonTextBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Holds CustomCommand objects in the order the store returns them; with IntegralHeight
        /// off, the list fills its panel exactly instead of snapping to whole rows.
        /// </summary>
        private readonly ListBox _customCommands = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        /// <summary>
        /// Lines waiting for the next tick, each paired with the time stamp it was appended with.
        /// It is guarded by locking the list itself, because AppendLines may run on any thread.
        /// </summary>
        private readonly List<Tuple<DateTime, string>> _pendingLines = new List<Tuple<DateTime, string>>();
        /// <summary>
        /// A Windows Forms timer, so FlushPendingLines runs on the UI thread, and at most one batch
        /// reaches the display every 100 ms.
        /// </summary>
        private readonly Timer _flushTimer = new Timer { Interval = 100 };

        public TerminalView(ICustomTerminalCommands customTerminalCommands)
        {
            _customTerminalCommands = customTerminalCommands;

            var top = new KryptonPanel { Dock = DockStyle.Top, Height = 34 };
            top.Controls.Add(new KryptonLabel { Text = "Sensor", Location = new Point(6, 9) });
            top.Controls.Add(_sensors);
            top.Controls.Add(_btnClear);

            var btnSend = new KryptonButton { Text = "Send", Dock = DockStyle.Right, Width = 70 };
            var bottom = new KryptonPanel { Dock = DockStyle.Bottom, Height = 26 };
            // Added before the Send button so that the fill-docked text box takes the width the
            // right-docked button leaves.
            bottom.Controls.Add(_command);
            bottom.Controls.Add(btnSend);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 62 };
            var right = new KryptonPanel { Dock = DockStyle.Right, Width = 200 };
            right.Controls.Add(_customCommands);
            right.Controls.Add(buttons);
            right.Controls.Add(new KryptonLabel { Text = "Custom Commands", Dock = DockStyle.Top });
            AddButton(buttons, "Send", SendCustomCommandClick);
            AddButton(buttons, "Add", AddCustomCommandClick);
            AddButton(buttons, "Edit", EditCustomCommandClick);
            AddButton(buttons, "Delete", DeleteCustomCommandClick);
            AddButton(buttons, "Up", (s, e) => MoveCustomCommand(true));
            AddButton(buttons, "Down", (s, e) => MoveCustomCommand(false));

            // Docked controls are laid out from the last added back to the first, so the top,
            // bottom and right panels are placed before the fill-docked display takes the rest;
            // the right panel is filled in the same order.
            Controls.Add(_display);
            Controls.Add(right);
            Controls.Add(bottom);
            Controls.Add(top);

            // The view forwards the choice without acting on it; listeners read SelectedSensor.
            _sensors.SelectedIndexChanged += (s, e) => SelectedSensorChanged?.Invoke(this, EventArgs.Empty);
            // Clears only what is shown; lines still queued appear on the next tick.
            _btnClear.Click += (s, e) => _display.Clear();
            btnSend.Click += (s, e) => SendCommandLine();
            _command.KeyDown += CommandKeyDown;
            // A double click sends like the custom Send button and does nothing when no item is
            // selected.
            _customCommands.DoubleClick += SendCustomCommandClick;
            _flushTimer.Tick += (s, e) => FlushPendingLines();
            // Ticks until Dispose disposes the timer.
            _flushTimer.Start();

            // Fills the list once at start, with no selection requested.
            ListCustomCommands();
        }

        public event EventHandler SelectedSensorChanged;

        /// <summary>Raised with the text the user asks to send.</summary>
        public event EventHandler<SingleValueEventArgs<string>> SendCommandRequested;

        /// <summary>
        /// Null when nothing is selected; setting a different sensor raises SelectedSensorChanged
        /// through the combo box.
        /// </summary>
        public Sensor SelectedSensor
        {
            get { return _sensors.SelectedItem as Sensor; }
            set { _sensors.SelectedItem = value; }
        }

        /// <summary>The sensors the user can pick; the selection is kept when still listed.</summary>
        public void SetSensors(IEnumerable<Sensor> sensors)
        {
            // Saved before Clear, which drops the selection; it is restored only if the new list
            // contains the same item.
            var selected = _sensors.SelectedItem;
            _sensors.Items.Clear();
            _sensors.Items.AddRange(sensors.Cast<object>().ToArray());
            if (selected != null && _sensors.Items.Contains(selected))
                _sensors.SelectedItem = selected;
        }

        /// <summary>
        /// Adds lines to the display, in the order of their time stamps (a reply may be reported
        /// before the command it answers); may be called from any thread.
        /// </summary>
        public void AppendLines(DateTime timeStamp, IEnumerable<string> lines)
        {
            // Only queues: the lines are stamped and shown on a later tick, so this method touches
            // no control and may be called off the UI thread.
            lock (_pendingLines)
                _pendingLines.AddRange(lines.Select(x => Tuple.Create(timeStamp, x)));
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not a child control, so the base Dispose would not reach it.
            if (disposing)
                _flushTimer.Dispose();
            base.Dispose(disposing);
        }

        private void FlushPendingLines()
        {
            string text;
            // The whole batch is taken and the queue emptied inside the lock; the display is
            // updated outside it, so AppendLines never waits on text layout.
            lock (_pendingLines)
            {
                if (_pendingLines.Count == 0)
                    return;
                // OrderBy is a stable sort, so lines sharing a time stamp keep the order in which
                // they were queued. Sorting covers only this tick's batch, not lines already
                // shown. Example: a reply stamped t+5 ms, queued before its command stamped t, is
                // written after it.
                text = string.Join(Environment.NewLine, _pendingLines.OrderBy(x => x.Item1).Select(x => x.Item2)) + Environment.NewLine;
                _pendingLines.Clear();
            }
            // Example: for a 60,000-character batch, the first line break at or after index 10,000
            // is found and only what follows it is kept, giving whole lines and at most 50,000
            // characters. Because the batch ends with a line break, one is always found.
            if (text.Length > MaxDisplayedChars)
            {
                // the display keeps no more than that: older lines are left out, so that one tick's work stays bounded
                text = text.Substring(text.IndexOf('\n', text.Length - MaxDisplayedChars) + 1);
            }
            // Example: the display holds 45,000 characters and 10,000 arrive. 55,000 passes the
            // limit, so 55,000 − 25,000 = 30,000 are cut from the front, leaving 15,000 plus the
            // new 10,000. Math.Min caps the cut at the whole display when the new text alone
            // passes half the limit.
            if (_display.TextLength + text.Length > MaxDisplayedChars)
            {
                // the oldest text is cut away in place: setting Text lays out the whole text anew (seconds under Mono)
                _display.Select(0, Math.Min(_display.TextLength, _display.TextLength + text.Length - MaxDisplayedChars / 2));
                _display.SelectedText = string.Empty;
            }
            _display.AppendText(text);
        }

        private void CommandKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            // Keeps the Enter key press from reaching the text box once the line is sent.
            e.SuppressKeyPress = true;
            SendCommandLine();
        }

        private void SendCommandLine()
        {
            // An empty line sends nothing; text made only of spaces is still sent.
            if (_command.Text.Length == 0)
                return;
            SendCommandRequested?.Invoke(this, new SingleValueEventArgs<string>(_command.Text));
            // Cleared even when no handler is attached.
            _command.Clear();
        }

        #region Custom commands

        /// <summary>
        /// Buttons flow into the panel in the order added: Send, Add, Edit, Delete, Up, Down.
        /// </summary>
        private static void AddButton(Control parent, string text, EventHandler click)
        {
            var button = new KryptonButton { Text = text, Size = new Size(60, 24) };
            button.Click += click;
            parent.Controls.Add(button);
        }

        /// <summary>
        /// Rebuilds the whole list in the store's order and selects the command whose Id equals
        /// selectedId.
        /// </summary>
        private void ListCustomCommands(Guid? selectedId = null)
        {
            _customCommands.Items.Clear();
            foreach (var customCommand in _customTerminalCommands.GetCustomCommands())
            {
                _customCommands.Items.Add(customCommand);
                if (customCommand.Id == selectedId)
                    _customCommands.SelectedItem = customCommand;
            }
        }

        private CustomCommand SelectedCustomCommand
        {
            get { return _customCommands.SelectedItem as CustomCommand; }
        }

        private void SendCustomCommandClick(object sender, EventArgs e)
        {
            if (SelectedCustomCommand != null)
                SendCommandRequested?.Invoke(this, new SingleValueEventArgs<string>(SelectedCustomCommand.CommandToSend));
        }

        private void AddCustomCommandClick(object sender, EventArgs e)
        {
            // Starts from the command line's text, so a typed command can be saved as it is; the
            // dialog may change both fields.
            var customCommand = new CustomCommand { Name = "New Command", CommandToSend = _command.Text };
            // Cancelling discards the new object; only OK hands it to the store.
            if (!EditCustomCommand(customCommand, "Add Custom Command"))
                return;
            _customTerminalCommands.AddCustomCommand(customCommand);
            // Reloads with the new command selected again, found by its Id.
            ListCustomCommands(customCommand.Id);
        }

        private void EditCustomCommandClick(object sender, EventArgs e)
        {
            // The dialog writes into this same object before the store is told through
            // UpdateCustomCommand.
            var customCommand = SelectedCustomCommand;
            if (customCommand == null || !EditCustomCommand(customCommand, "Edit Custom Command"))
                return;
            _customTerminalCommands.UpdateCustomCommand(customCommand);
            ListCustomCommands(customCommand.Id);
        }

        private void DeleteCustomCommandClick(object sender, EventArgs e)
        {
            if (SelectedCustomCommand == null)
                return;
            _customTerminalCommands.DeleteCustomCommand(SelectedCustomCommand);
            ListCustomCommands();
        }

        private void MoveCustomCommand(bool up)
        {
            var customCommand = SelectedCustomCommand;
            int index = _customCommands.SelectedIndex;
            // The first item cannot move up and the last cannot move down, so the store is not
            // called then. Example: with 3 items, Down on index 2 returns here.
            if (customCommand == null || (up && index == 0) || (!up && index == _customCommands.Items.Count - 1))
                return;
            if (up)
                _customTerminalCommands.MoveCustomCommandUpInList(customCommand);
            else
                _customTerminalCommands.MoveCustomCommandDownInList(customCommand);
            // Reselecting by Id keeps the moved command selected, so repeated clicks keep moving
            // it.
            ListCustomCommands(customCommand.Id);
        }

        /// <summary>Lets the user change the command's name and text; false if cancelled.</summary>
        private bool EditCustomCommand(CustomCommand customCommand, string title)
        {
            var name = new TextBox { Text = customCommand.Name, Location = new Point(90, 12), Width = 250 };
            var command = new TextBox { Text = customCommand.CommandToSend, Location = new Point(90, 42), Width = 250 };
            var ok = new KryptonButton { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, 76), Size = new Size(80, 25) };
            var cancel = new KryptonButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(260, 76), Size = new Size(80, 25) };
            // AcceptButton and CancelButton make Enter and Escape end the dialog; each button's
            // DialogResult closes it when clicked.
            using (var form = new KryptonForm { Text = title, ClientSize = new Size(352, 112), FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterParent, AcceptButton = ok, CancelButton = cancel })
            {
                var panel = new KryptonPanel { Dock = DockStyle.Fill };
                panel.Controls.Add(new KryptonLabel { Text = "Name", Location = new Point(12, 15) });
                panel.Controls.Add(name);
                panel.Controls.Add(new KryptonLabel { Text = "Command", Location = new Point(12, 45) });
                panel.Controls.Add(command);
                panel.Controls.Add(ok);
                panel.Controls.Add(cancel);
                form.Controls.Add(panel);
                if (form.ShowDialog(this) != DialogResult.OK)
                    return false;
            }
            // Written only after OK, so a cancelled dialog leaves the command as it was.
            customCommand.Name = name.Text;
            customCommand.CommandToSend = command.Text;
            return true;
        }

        #endregion
    }
}
