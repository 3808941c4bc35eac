/*
 * A dialog that lets the user pick one of the given frequencies from a drop-down list,
 * preselecting the first and returning the choice as an int.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.Windows.Commands
{
    internal partial class SelectAsyncOutputFreq : KryptonForm
	{
        public int SelectedAsyncOutputFrequency
        {
            // Items are boxed ints, so the cast holds for any selected entry; with nothing
            // selected the unboxing throws.
            get { return (int)_comboBoxAsyncOutputFrequency.SelectedItem; }
            set { _comboBoxAsyncOutputFrequency.SelectedItem = value; }
        }

        public SelectAsyncOutputFreq(IEnumerable<int> availableFreq)
        {
            InitializeComponent();

            foreach (var freq in availableFreq)
                this._comboBoxAsyncOutputFrequency.Items.Add(freq);

            // Throws if availableFreq was empty, since index 0 then does not exist.
            _comboBoxAsyncOutputFrequency.SelectedIndex = 0;
        }
	}
}
