using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Views.CreateDataStream
{
    /// <summary>
    /// Shows the current value of a data stream, one row per component (X, Y, Z; yaw, pitch, roll ...).
    /// </summary>
    internal class VectorViewOld : KryptonPanel
    {
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(12) };
        private KryptonLabel[] _valueLabels = new KryptonLabel[0];

        public VectorViewOld()
        {
            Size = new Size(320, 200);
            Controls.Add(_table);
        }

        /// <summary>
        /// Lays out a row for each component, named and in the units given.
        /// </summary>
        public void SetComponents(string[] componentNames, string units)
        {
            _table.Controls.Clear();
            _valueLabels = new KryptonLabel[componentNames.Length];
            var font = new Font(Font.FontFamily, 14f);
            for (int i = 0; i < componentNames.Length; i++)
            {
                _valueLabels[i] = new KryptonLabel { Text = "-", Font = font };
                _table.Controls.Add(new KryptonLabel { Text = componentNames[i].Length == 0 ? "Value" : componentNames[i], Font = font });
                _table.Controls.Add(_valueLabels[i]);
            }
            if (!string.IsNullOrEmpty(units) && units != "n/a")
                _table.Controls.Add(new KryptonLabel { Text = "Units: " + units });
        }

        public void ShowValues(string[] values)
        {
            for (int i = 0; i < values.Length && i < _valueLabels.Length; i++)
                _valueLabels[i].Text = values[i];
        }
    }
}
