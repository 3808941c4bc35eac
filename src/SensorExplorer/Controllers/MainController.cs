/*
 * Turns workspace user actions into sensor commands. Ws_Action looks up a handler by action type
 * in a dictionary filled at construction. The SensorCmd handler casts the event argument to
 * CmdTypes, and a Reset command resets Sensor, waits, then asks subscribers to reread every sensor
 * property. If that reread throws, the user is alerted and subscribers are asked to clear the
 * shown properties instead. Sensor must be set before a reset command arrives, and both events run
 * synchronously on the caller's thread.
 */
using System;
using TorteDex.Devices;
using TorteDex.SensorExplorer.User;
using TorteDex.SensorExplorer.Views.Workspace;

namespace TorteDex.SensorExplorer.Controllers
{
    //****************************************************************************
    internal class MainController
    {
        public const int Vn100FwVerReferenceFrameRotationWasIntroduced = 4;

        private readonly System.Collections.Generic.List<System.Windows.Forms.Form> _forms =
            new System.Collections.Generic.List<System.Windows.Forms.Form>();

        /// <summary>
        /// Maps each action type to one handler; assigning by key replaces any earlier handler for
        /// the same type.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<UserActionType, Action<UserActionEventArgs>>
            _userActionEventHandlers = new System.Collections.Generic.Dictionary<UserActionType, Action<UserActionEventArgs>>();

        private readonly System.Collections.Generic.List<System.Windows.Forms.ToolStripMenuItem>
            _v1d1FeaturesMenuItems =
                new System.Collections.Generic.List<System.Windows.Forms.ToolStripMenuItem>();

        private WorkspaceView _ws;

        public MainController(WorkspaceView mainWs)
        {
            _ws = mainWs;
            _ws.UserAction += Ws_Action;

            InitializeUserActionEventHandlers();

            CreateViews();
        }

        public Vn100 Sensor { get; set; }

        public event EventHandler RequestToReadAllSensorProperties;
        public event EventHandler RequestToClearAllSensorProperties;

        private void OnRequestToReadAllSensorProperties()
        {
            if (RequestToReadAllSensorProperties != null)
                RequestToReadAllSensorProperties(this, EventArgs.Empty);
        }

        private void OnRequestToClearAllSensorProperties()
        {
            if (RequestToClearAllSensorProperties != null)
                RequestToClearAllSensorProperties(this, EventArgs.Empty);
        }

        private void InitializeUserActionEventHandlers()
        {
            // The cast needs e.Args to hold a CmdTypes value; otherwise it throws
            // InvalidCastException.
            _userActionEventHandlers[UserActionType.SensorCmd] =
                e => ProcessCommandAction((CmdTypes)e.Args);
        }

        private void CreateViews()
        {            
            _forms.Add(_ws);
        }

        /// <summary>
        /// Shows or hides every collected menu item; with an empty list this does nothing.
        /// </summary>
        public void ToggleVer1d1Features(bool isEnabled) {
                                                             _v1d1FeaturesMenuItems.ForEach(
                                                                 x => x.Visible = isEnabled);
                                                         }

        private void Command_Reset()
        {
            // Throws NullReferenceException if Sensor was never set, and exceptions from Reset are
            // not caught here.
            Sensor.Reset(false);
            // Blocks the calling thread for 500 ms so the device has time after the reset before
            // it is queried again.
            System.Threading.Thread.Sleep(500);

            try
            {
                // Subscribers run synchronously inside this try, so any exception they throw lands
                // in the catch below.
                OnRequestToReadAllSensorProperties();
            }
            catch (Exception)
            {
                ErrorSystem.ErrorSystem.AlertUser("Connect Error",
                    "After resetting the device, Sensor Explorer is unable to communicate with the device. This is most likely caused by the device's current baudrate not being saved to non-volatile memory. After reset, the device would start communicating at its previously saved baudrate.");                    
                // Clears the displayed values so nothing read before the reset stays on screen.
                OnRequestToClearAllSensorProperties();
            }
        }

        private static void AlertUser(string message, string title)
        {
            ComponentFactory.Krypton.Toolkit.KryptonMessageBox.Show(
                message, title, System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        private void Ws_Action(object sender, UserActionEventArgs e)
        {
            // Action types with no registered handler are ignored.
            if (!_userActionEventHandlers.ContainsKey(e.Type))
                return;

            _userActionEventHandlers[e.Type](e);
        }

        private void ProcessCommandAction(CmdTypes type)
        {
            switch (type)
            {
                case CmdTypes.Reset:
                    Command_Reset();
                    break;
            }
        }

        private enum CmdTypes { Reset, RestoreFactorySettings };
    }
}
