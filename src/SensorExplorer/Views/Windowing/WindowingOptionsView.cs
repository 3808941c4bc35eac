/*
 * The "Windows" page of the program options: the window theme.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.SensorExplorer.Model.Windowing;

namespace TorteDex.SensorExplorer.Views.Windowing
{
    internal class WindowingOptionsView : UserControl
    {
        private readonly ComboBox _theme;

        public WindowingOptionsView()
        {
            var label = new KryptonLabel { Text = "Theme:", Location = new Point(12, 15) };
            _theme = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 200 };
            // Lists every value of WindowTheme, so an added theme appears without changes here.
            foreach (WindowTheme theme in Enum.GetValues(typeof(WindowTheme)))
            {
                _theme.Items.Add(theme);
            }

            Controls.Add(label);
            Controls.Add(_theme);
        }

        public WindowTheme SelectedTheme
        {
            // Unboxing needs a selection: with none, SelectedItem is null and the cast throws, so
            // set SelectedTheme before reading it.
            get { return (WindowTheme)_theme.SelectedItem; }
            set { _theme.SelectedItem = value; }
        }
    }
}
