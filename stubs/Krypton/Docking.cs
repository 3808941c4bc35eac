// Stand-in for the Krypton Docking close request: what the owner of a docked page asks to be
// done with it when the user closes it.
using System;

namespace ComponentFactory.Krypton.Docking
{
    public enum DockingCloseRequest
    {
        None,
        RemovePageAndDispose
    }

    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(string uniqueName, DockingCloseRequest closeRequest)
        {
            UniqueName = uniqueName;
            CloseRequest = closeRequest;
        }

        public string UniqueName { get; private set; }

        public DockingCloseRequest CloseRequest { get; set; }
    }
}
