/*
 * Hosts an XNA drawing surface as a window page tied to a sensor and an attitude data stream.
 * Initialize starts a background thread that invalidates the control about every 30 ms until
 * Dispose clears the volatile _keepRunning flag; Draw and LoadContent have empty bodies. Setting
 * UniqueName, PageName, AssociatedSensor or AttitudeDataStream raises PropertyChanged. Assigning a
 * sensor also decides InvertOrientation and refreshes the page name from the sensor's name.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorteDex.Devices;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;
using TorteDex.SensorExplorer.Views;

namespace TorteDex.SensorExplorer.Graphics
{
    public class PanoramicView : DrawControl, IBasic3DView, IWindowPage, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Public Interface
        public string UniqueName
        {
            get { return _uniqueName; }
            set
            {
                _uniqueName = value;
                OnPropertyChanged("UniqueName");
            }
        }

        public Control DisplayableControl
        {
            get { return this; }
            // The control always presents itself, and any attempt to assign a control throws
            // NotSupportedException.
            set { throw new NotSupportedException(); }
        }

        public string PageName
        {
            get { return _pageName; }
            set
            {
                _pageName = value;
                OnPropertyChanged("PageName");
            }
        }

        public bool InvertOrientation { get; set; }

        public ExpressCardLocation LocationOfExpressCard { get; set; }

        public Sensor AssociatedSensor
        {
            get { return _associatedSensor; }
            set
            {
                // Assigning a different sensor clears any inversion set for the previous one;
                // reassigning the same sensor keeps the current setting unless the check below
                // turns it on.
                if (value != _associatedSensor)
                    InvertOrientation = false;
                _associatedSensor = value;
                // Only an express-card VnDevice with a reference frame recorded in
                // TorteDexDevicePackage turns inversion on; a null sensor or any other low-level
                // device leaves it as set above.
                VnDevice device = value == null ? null : value.LowLevelAccess as VnDevice;
                if (device != null && device.IsExpressCard && TorteDexDevicePackage.HasReferenceFrameSetForExpressCard(device))
                    InvertOrientation = true;
                OnPropertyChanged("AssociatedSensor");
                // Runs after the field is stored, so the page name uses the new sensor's Name.
                SyncDisplayName();
            }
        }

        public DataStream AttitudeDataStream
        {
            get { return _attitudeDataStream; }
            set
            {
                _attitudeDataStream = value;
                OnPropertyChanged("AttitudeDataStream");
            }
        }

        public ProjectionType Projection { get; set; }

        public string SourceName
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public DisplayedObject DisplayedObject { get; set; }

        public Attitude CurrentAttitude { get; set; }
        #endregion

        #region Private Members
        /// <summary>
        /// A new GUID per instance gives each view a distinct default unique name.
        /// </summary>
        private string _uniqueName = Guid.NewGuid().ToString();
        private string _pageName = "3D View";
        private Sensor _associatedSensor;
        private DataStream _attitudeDataStream;

        private SpriteBatch _spriteBatch;

        private Texture2D _coordFrame;

        private volatile bool _keepRunning = true;
        private Thread _drawThread;
        private bool _disposed;

        private readonly IHacks _hacks;
        private readonly ISensorSystem _sensorSystem;
        #endregion

        #region Constructors
        public PanoramicView(IHacks hacks, ISensorSystem sensorSystem)
        {
            _hacks = hacks;
            _sensorSystem = sensorSystem;
            CurrentAttitude = Attitude.NoRotation;
            Projection = ProjectionType.Perspective;
            DisplayedObject = DisplayedObject.CoordinateFrame;
            // Replaces the "3D View" field default with "Panoramic View" before any sensor is
            // assigned.
            SyncDisplayName();
        }
        #endregion

        #region Setters
        private void SyncDisplayName()
        {
            if (AssociatedSensor == null)
                PageName = "Panoramic View";
            else
                PageName = "Panoramic View - " + AssociatedSensor.Name;
        }
        #endregion

        #region Events
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Only drags that carry a DataStream get the move effect; all other drags are refused.
            if (drgevent.Data.GetDataPresent(typeof(DataStream)))
                drgevent.Effect = DragDropEffects.Move;
            else
                drgevent.Effect = DragDropEffects.None;
        }
        #endregion

        #region XNA Functions
        protected override void Initialize()
        {
            LoadContent();
            // The thread is a background thread, so it does not keep the process alive after the
            // window closes.
            _drawThread = new Thread(WorkerThread) { IsBackground = true };
            _drawThread.Start();
        }

        private void LoadContent()
        {
        }

        private void WorkerThread()
        {
            while (_keepRunning)
            {
                Invalidate();
                // Sleeping 30 ms limits redraw requests to roughly 33 per second.
                Thread.Sleep(30);
            }
        }

        protected override void Draw()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here without repeating the base disposal.
            if (_disposed)
                return;
            // Clearing the flag ends the worker loop after its current sleep; the thread is not
            // joined.
            _keepRunning = false;
            _disposed |= true;
            base.Dispose(disposing);
        }

        #endregion

        #region INotifyPropertyChanged Implementation
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


    }
}
