/*
 * A window that runs a handler when one of the given key combinations is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Views.Workspace
{
    internal interface IKeyboardShortcuts
    {
        void RegisterKeyboardShortcuts(Dictionary<Keys, EventHandler> shortcuts);
    }
}
