/*
 * A passive export dialog that raises SelectedOptionChanged when the list selection changes and
 * ExportRequested when Export is clicked, leaving the response to subscribers. A subscriber fills
 * the list through SetOptions. On each selection change it can read SelectedOption and pass it to
 * ShowOption, which swaps in that format's options and preview views. Cancel closes with
 * DialogResult.Cancel; Export sets no result itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// The export dialog: the formats on the left, the chosen format's options and preview on the
    /// right, Export and Cancel below.
    /// </summary>
    internal class DataExportWizardView : KryptonForm
    {
        private readonly ListBox _optionList = new ListBox { Dock = DockStyle.Left, Width = 160, IntegralHeight = false };
        /// <summary>
        /// The options take a fixed 250 px at the top, and the preview fills the rest below the
        /// caption.
        /// </summary>
        private readonly KryptonPanel _optionsPanel = new KryptonPanel { Dock = DockStyle.Top, Height = 250 };
        private readonly KryptonPanel _previewPanel = new KryptonPanel { Dock = DockStyle.Fill };
        private readonly KryptonButton _exportButton = new KryptonButton { Text = "Export...", Width = 90 };

        public DataExportWizardView()
        {
            Text = "Export Data";
            Size = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;

            var cancelButton = new KryptonButton { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancelButton);
            // RightToLeft flow puts Cancel at the right edge, with Export to its left.
            buttons.Controls.Add(_exportButton);

            var previewLabel = new KryptonLabel { Text = "Preview", Dock = DockStyle.Top, LabelStyle = LabelStyle.BoldControl };
            var right = new KryptonPanel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            // WinForms docks the last-added control first, so _optionsPanel takes the top, the
            // Preview caption sits beneath it, and _previewPanel fills the remainder.
            right.Controls.Add(_previewPanel);
            right.Controls.Add(previewLabel);
            right.Controls.Add(_optionsPanel);

            Controls.Add(right);
            Controls.Add(_optionList);
            Controls.Add(buttons);
            CancelButton = cancelButton;

            // Both events go through OnEvent, so having no subscriber does nothing instead of
            // failing.
            _optionList.SelectedIndexChanged += (s, e) => OnEvent(SelectedOptionChanged);
            _exportButton.Click += (s, e) => OnEvent(ExportRequested);
        }

        public event EventHandler SelectedOptionChanged;

        public event EventHandler ExportRequested;

        public DataExportViewOption SelectedOption
        {
            // Null when nothing is selected, for instance after SetOptions with an empty sequence.
            get { return _optionList.SelectedItem as DataExportViewOption; }
        }

        public void SetOptions(IEnumerable<DataExportViewOption> options)
        {
            _optionList.Items.Clear();
            foreach (var option in options)
                _optionList.Items.Add(option);
            // Selecting index 0 raises SelectedOptionChanged, so a subscriber attached before
            // SetOptions sees the first format at once.
            if (_optionList.Items.Count > 0)
                _optionList.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the option's options view and preview.
        /// </summary>
        public void ShowOption(DataExportViewOption option)
        {
            // Clear detaches the previous format's views without disposing them, so they keep
            // their state when that format is chosen again.
            _optionsPanel.Controls.Clear();
            _previewPanel.Controls.Clear();
            option.OptionsView.Dock = DockStyle.Fill;
            option.PreviewView.Dock = DockStyle.Fill;
            _optionsPanel.Controls.Add(option.OptionsView);
            _previewPanel.Controls.Add(option.PreviewView);
        }

        private void OnEvent(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
