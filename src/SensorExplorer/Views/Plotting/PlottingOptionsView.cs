/*
 * The "Plotting" page of the program options: the colours every graph is drawn with.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.Plotting
{
    internal class PlottingOptionsView : UserControl
    {
        private readonly Button _background;
        private readonly Button _text;
        private readonly Button _border;

        public PlottingOptionsView()
        {
            _background = AddColorRow("Background colour:", 12);
            _text = AddColorRow("Text colour:", 44);
            _border = AddColorRow("Border colour:", 76);
        }

        public Color BackgroundColor
        {
            get { return _background.BackColor; }
            set { _background.BackColor = value; }
        }

        public Color TextColor
        {
            get { return _text.BackColor; }
            set { _text.BackColor = value; }
        }

        public Color BorderColor
        {
            get { return _border.BackColor; }
            set { _border.BackColor = value; }
        }

        private Button AddColorRow(string caption, int top)
        {
            var label = new KryptonLabel { Text = caption, Location = new Point(12, top + 4) };
            var button = new Button { Location = new Point(160, top), Size = new Size(60, 24), FlatStyle = FlatStyle.Flat };
            button.Click += (s, e) =>
                                {
                                    using (var dialog = new ColorDialog { Color = button.BackColor })
                                    {
                                        if (dialog.ShowDialog(this) == DialogResult.OK)
                                        {
                                            button.BackColor = dialog.Color;
                                        }
                                    }
                                };
            Controls.Add(label);
            Controls.Add(button);
            return button;
        }
    }
}
