/*
 * Carries a UserActionType value and a loosely typed argument object, both set by the constructor,
 * with an event.
 */
using System;

namespace TorteDex.SensorExplorer.User
{
    class UserActionEventArgs : EventArgs
    {
        public UserActionType Type { get; set; }

        public Object Args { get; set; }

        public UserActionEventArgs(UserActionType type, Object args)
        {
            this.Type = type;
            this.Args = args;
        }
    }
}
