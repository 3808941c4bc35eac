using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.SensorPackages.UdpPortSensors
{
	/// <summary> Widget for specifying a UDP port connection. </summary>
	public partial class UdpPortConnectionParameters : UserControl
    {
        public UdpPortConnectionParameters()
        {
            InitializeComponent();
            AddNewRow();
        }

        public string[] PacketFormatDefinition
        {
            get
            {
                List<string> packetDefinitionstrings = new List<string>();
                foreach (DataGridViewRow row in _dgPacketDefinition.Rows)
                {
                    packetDefinitionstrings.Add((string)row.Cells[2].Value);
                }
                
                return packetDefinitionstrings.ToArray();
            }
        }

        /// <summary>
        /// Handles adding a new row to the incoming packet data format.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments</param>
        private void BtnAddRowClick(object sender, EventArgs e)
        {
            AddNewRow();
        }

        /// <summary>
        /// Adds a new row to the packet format definition.
        /// </summary>
        private void AddNewRow()
        {
            _dgPacketDefinition.Rows.Add(new object[] { "double", "4", "unnamed" }); 
        }

        /// <summary>
        /// Handles removing the selected row in the incoming packet data format.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments</param>
        private void BtnRemoveRowClick(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = _dgPacketDefinition.SelectedRows;
            foreach (DataGridViewRow row in rows)
            {
                _dgPacketDefinition.Rows.Remove(row);
            }
        }
    }
}
