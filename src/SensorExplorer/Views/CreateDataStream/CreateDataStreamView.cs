/*
 * Builds a dialog with the built-in functions listed on the left and every data stream of the data
 * system as a checkable input on the right. Selecting a function sets SelectedBuiltInFunction and
 * swaps that function's description and details view into the right pane. On Create, the checked
 * rows are mapped back to data streams by position, and the function's inputs are cleared and
 * reassigned. The dialog closes with OK only if the function raises neither NotSupportedException
 * nor InvalidOperationException while taking them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.Views.CreateDataStream
{
    /// <summary>
    /// Creates a derived data stream: the user picks a built-in function and the data streams it
    /// takes as inputs. Closed with DialogResult.OK, SelectedBuiltInFunction holds the function with
    /// its inputs assigned.
    /// </summary>
    internal class CreateDataStreamView : KryptonForm
    {
        /// <summary>
        /// Row i of _functionList names _functions[i], because the names are added in the list's
        /// own order.
        /// </summary>
        private readonly List<IBuiltInFunction> _functions;
        /// <summary>
        /// This is a snapshot taken at construction, and the _inputList rows are added in the same
        /// order, so a checked index is also an index into this list. Streams added to the data
        /// system later do not appear here.
        /// </summary>
        private readonly List<DataStream> _dataStreams;
        private readonly ListBox _functionList = new ListBox { Dock = DockStyle.Left, Width = 150, IntegralHeight = false };
        private readonly KryptonWrapLabel _descriptionLabel = new KryptonWrapLabel { Dock = DockStyle.Top, AutoSize = false, Height = 48 };
        private readonly KryptonPanel _detailsPanel = new KryptonPanel { Dock = DockStyle.Top, Height = 60 };
        private readonly CheckedListBox _inputList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public CreateDataStreamView(List<IBuiltInFunction> functions, IHacks hacks)
        {
            _functions = functions;
            // ToList copies the enumeration, so the row-to-stream mapping stays fixed while the
            // dialog is open.
            _dataStreams = SeServiceProvider.GetInstance().RetrieveService<IDataSystem>().DataStreams.ToList();

            Text = "Create Data Stream";
            Size = new Size(620, 460);
            StartPosition = FormStartPosition.CenterScreen;

            foreach (var dataStream in _dataStreams)
            {
                // When the source id does not resolve to a Sensor, the row label falls back to the
                // raw SourceId, giving "<source id> - <stream name>".
                var sensor = hacks.GetDeviceObjectForSourceId(dataStream.SourceId) as Sensor;
                _inputList.Items.Add((sensor == null ? dataStream.SourceId : sensor.Name) + " - " + dataStream.Name);
            }

            var createButton = new KryptonButton { Text = "Create", Width = 90 };
            var cancelButton = new KryptonButton { Text = "Cancel", Width = 90 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            // With RightToLeft flow the first control added sits at the right edge, so Cancel
            // appears to the right of Create.
            buttons.Controls.AddRange(new Control[] { cancelButton, createButton });

            var right = new KryptonPanel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            // WinForms docks the last-added control first. So _descriptionLabel takes the top
            // edge, the details panel goes below it, then the caption, and _inputList, added
            // first, fills what remains.
            right.Controls.Add(_inputList);
            right.Controls.Add(new KryptonLabel { Text = "Input data streams:", Dock = DockStyle.Top, LabelStyle = LabelStyle.BoldControl });
            right.Controls.Add(_detailsPanel);
            right.Controls.Add(_descriptionLabel);

            Controls.Add(right);
            Controls.Add(_functionList);
            Controls.Add(buttons);

            // The handler is attached before the list is filled, so selecting index 0 at the end
            // of the constructor already sets SelectedBuiltInFunction and shows its details.
            _functionList.SelectedIndexChanged += FunctionListSelectedIndexChanged;
            createButton.Click += CreateButtonClick;
            cancelButton.Click += (s, e) =>
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                };

            foreach (var function in functions)
                _functionList.Items.Add(function.Name);
            // With no functions, nothing is selected and SelectedBuiltInFunction stays null, which
            // CreateButtonClick then refuses.
            if (_functionList.Items.Count > 0)
                _functionList.SelectedIndex = 0;
        }

        /// <summary>
        /// Set by the selection handler. After Cancel it still holds the last selected function,
        /// with no new inputs assigned.
        /// </summary>
        public IBuiltInFunction SelectedBuiltInFunction { get; set; }

        /// <summary>
        /// Controls.Clear detaches the previous function's DetailsView without disposing it, so
        /// that view can be shown again when its function is reselected.
        /// </summary>
        private void FunctionListSelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedBuiltInFunction = _functions[_functionList.SelectedIndex];
            _descriptionLabel.Text = SelectedBuiltInFunction.Description;
            _detailsPanel.Controls.Clear();
            SelectedBuiltInFunction.DetailsView.Dock = DockStyle.Fill;
            _detailsPanel.Controls.Add(SelectedBuiltInFunction.DetailsView);
        }

        private void CreateButtonClick(object sender, EventArgs e)
        {
            // CheckedIndices are positions in _inputList and match positions in _dataStreams. For
            // example, checking the first and third rows yields _dataStreams[0] and
            // _dataStreams[2], in ascending order.
            var inputs = _inputList.CheckedIndices.Cast<int>().Select(i => _dataStreams[i]).ToList();
            if (SelectedBuiltInFunction == null || inputs.Count == 0)
            {
                KryptonMessageBox.Show("Choose a function and at least one input data stream.", "Create Data Stream", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                // The inputs are cleared first, so pressing Create again after a refused attempt
                // does not append to the earlier inputs.
                SelectedBuiltInFunction.ClearInputDataStreams();
                foreach (var input in inputs)
                    SelectedBuiltInFunction.AddInputDataStream(input);
            }
            catch (Exception ex)
            {
                // Only these two exception types mean the function refused the inputs; any other
                // exception is rethrown. Inputs added before the refused one stay assigned until
                // the next attempt clears them.
                if (!(ex is NotSupportedException || ex is InvalidOperationException))
                    throw;
                KryptonMessageBox.Show("These data streams cannot be inputs of " + SelectedBuiltInFunction.Name + ". " + ex.Message, "Create Data Stream", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
