/*
 * Shows a sensor's attitude as a rendered 3D model inside a window page, with short INS status
 * text laid over it. Once Initialize has set up rendering on the control handle, a background
 * thread invalidates the control about every 30 ms. Each Draw pushes the yaw, pitch and roll of
 * CurrentAttitude to _bsv, then renders and swaps buffers. Assigning AssociatedSensor subscribes
 * DataStreamListener to that sensor's InsStatus stream; the listener fills _displayText and stamps
 * the time, and Draw clears the text once it is over 5 seconds old. When the renderer reports
 * OpenGL 1.1 only, the text goes to a WinForms label instead of the scene.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TorteDex.Devices;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;
using TorteDex.SensorExplorer.Views;

#endregion

namespace TorteDex.SensorExplorer.Graphics
{
    /// <summary>
    /// The view is its own page content. PropertyChanged is raised for UniqueName, PageName,
    /// AssociatedSensor, SourceName and AttitudeDataStream, but not for the auto-properties.
    /// </summary>
    public class GraphicsView : DrawControl, IBasic3DView, IWindowPage, INotifyPropertyChanged
    {
        #region Private Member Variables

        
        /// <summary>
        /// Each instance starts with a fresh GUID string, so no two views share a UniqueName unless
        /// it is set.
        /// </summary>
        private string _uniqueName = Guid.NewGuid().ToString();
        private string _pageName = "3D View";
        /// <summary>
        /// Both DataStreamListener and Draw replace this array as a whole and never edit it in
        /// place. It starts empty, so there is nothing to show before the first status arrives.
        /// </summary>
        private string[] _displayText = new string[0];
        private Sensor _associatedSensor;
        private DateTime _displayTextLastUpdated;
        private string _sourceName;
        private DataStream _attitudeDataStream;
        private readonly ISensorSystem _sensorSystem;
        private readonly IDataSystem _dataSystem;
        /// <summary>
        /// Null until Initialize runs, so SensorTypeDetermined must not be called before then.
        /// </summary>
        private vnse.WBasicSensorView _bsv;
        private readonly vnse.GraphicsWindow _gw = new vnse.GraphicsWindow();

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructor

        public GraphicsView(ISensorSystem sensorSystem, IDataSystem dataSystem)
        {
            _sensorSystem = sensorSystem;
            _dataSystem = dataSystem;
            CurrentAttitude = Attitude.NoRotation;
            Projection = ProjectionType.Isometric;
            DisplayedObject = DisplayedObject.Gemstar;
            // Called last, so with no sensor and no source yet the page name is plain "3D View".
            SyncDisplayName();
        }

        #endregion

        #region Implementation of IWindowPage

        public string UniqueName
        {
            get { return _uniqueName; }
            set
            {
                _uniqueName = value;
                OnPropertyChanged("UniqueName");
            }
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

        public Control DisplayableControl
        {
            get
            {
                // The view itself is the page content; any attempt to replace it throws
                // NotSupportedException.
                return this;
            }
            /* ReSharper disable ValueParameterNotUsed */
            set { throw new NotSupportedException(); }
            /* ReSharper restore ValueParameterNotUsed */
        }

        #endregion


        #region Implementation of IBasic3DView

        public bool InvertOrientation { get; set; }

        public ExpressCardLocation LocationOfExpressCard { get; set; }

        public Sensor AssociatedSensor
        {
            get
            {
                return _associatedSensor;
            }
            set
            {
                // InvertOrientation is reset only when a different sensor is assigned, and is then
                // forced on for an express card with a reference frame set. Re-assigning the same
                // sensor keeps any earlier value unless that check turns it on.
                if (value != _associatedSensor)
                    InvertOrientation = false;
                _associatedSensor = value;
                var dev = value.LowLevelAccess as VnDevice;
                if (dev.IsExpressCard && TorteDexDevicePackage.HasReferenceFrameSetForExpressCard(dev))
                {
                    InvertOrientation = true;
                }
                OnPropertyChanged("AssociatedSensor");
                SyncDisplayName();

                // Only streams whose Source is this sensor are candidates. Of those, only the one
                // named InsStatus is subscribed, and only for models starting with VN-200 or
                // VN-300, so other models get no status text.
                var allCandidateStreams =
                   _dataSystem.DataStreams.Where(x => x.Source == _associatedSensor);                
                if (_associatedSensor.Model.StartsWith("VN-200"))
                {                    
                    var streams = allCandidateStreams.Where(x => x.Name == "InsStatus");
                    _dataSystem.AddDataStreamListener(DataStreamListener, 0, streams);
                }
                else if (_associatedSensor.Model.StartsWith("VN-300"))
                {
                    var streams = allCandidateStreams.Where(x => x.Name == "InsStatus");
                    _dataSystem.AddDataStreamListener(DataStreamListener, 0, streams);
                }
            }
        }

        /// <summary>
        /// Branches on the same model prefixes used when subscribing. newValues[0] is cast to
        /// InsStatus, which matches the only stream registered. Each call restarts the 5 second
        /// display window checked in Draw.
        /// </summary>
        void DataStreamListener(object listenId, object[] newValues)
        {                      
            if (_associatedSensor.Model.StartsWith("VN-200"))
            {
                var insStatus = (InsStatus) newValues[0];
                var modeStr = insStatus.Mode == InsStatus.InsMode.Aligning ? "Aligning" : insStatus.Mode.ToString();
                _displayText = new[] { string.Format("INS Mode: {0}", modeStr),
                    string.Format("GPS Fix: {0}", insStatus.GpsFix) };
                _displayTextLastUpdated = DateTime.Now;
            }
            else if (_associatedSensor.Model.StartsWith("VN-300"))
            {
                var insStatus = (InsStatus)newValues[0];
                var modeStr = insStatus.Mode == InsStatus.InsMode.Aligning ? "Aligning" : insStatus.Mode.ToString();
                // Four lines here against two for VN-200; the mode is shown as its byte value
                // followed by its name in parentheses.
                _displayText = new[] { string.Format("INS Mode: {0} ({1})", (byte) insStatus.Mode, modeStr),
                    string.Format("GPS Fix: {0}", insStatus.GpsFix),
                    string.Format("GPS Heading INS: {0}", insStatus.GpsHeadingIns),
                    string.Format("GPS Compass: {0}", insStatus.GpsCompass) };
                _displayTextLastUpdated = DateTime.Now;
            }           
        }

        public string SourceName
        {
            get
            {
                return _sourceName;
            }
            set
            {
                _sourceName = value;
                OnPropertyChanged("SourceName");
                SyncDisplayName();
            }
        }

        public DataStream AttitudeDataStream
        {
            get
            {
                return _attitudeDataStream;
            }
            set
            {
                _attitudeDataStream = value;
                OnPropertyChanged("AttitudeDataStream");
            }
        }

        public ProjectionType Projection { get; set; }

        public DisplayedObject DisplayedObject { get; set; }

        public void SensorTypeDetermined(int type)
        {
            _bsv.SensorTypeDetermined(type);
        }

        public Attitude CurrentAttitude { get; set; }

        #endregion


        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a subscriber that is removed between the null check
            // and the call from causing a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Sizing

        protected override void OnSizeChanged(EventArgs e)
        {
            // Before Initialize, size changes are dropped entirely, including the base call.
            // Afterwards the context is made current before resizing.
            if (!_isInitialized)
            {
                return;
            }
            _gw.MakeCurrent();
            _bsv.Resize(Size.Width, Size.Height);            
            base.OnSizeChanged(e);
        }

        #endregion

        private void SyncDisplayName()
        {
            // The sensor name takes precedence over SourceName. With no sensor and SourceName
            // "log", the page is "3D View - log"; once a sensor is set, SourceName is ignored.
            if (AssociatedSensor == null)
            {
                if (SourceName == null)
                {
                    PageName = "3D View";
                }
                else
                {
                    PageName = "3D View - " + SourceName;
                }
            }
            else
            {
                PageName = "3D View - " + AssociatedSensor.Name;
            }
        }

        #region Overrides

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Only drags carrying a DataStream are accepted, as a move; anything else is refused.
            if (drgevent.Data.GetDataPresent(typeof(DataStream)))
            {
                drgevent.Effect = DragDropEffects.Move;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        #endregion

        #region Graphics Control Stuffs

        protected override void Initialize()
        {
            _bsv = new vnse.WBasicSensorView("content/vn100rugged.fbx", 20, 16, 20);
            // The handle-based setup runs before _bsv.Initialize. _isInitialized is set only after
            // both, so earlier resizes are skipped.
            _gw.Initialize(Handle);
            _bsv.Initialize();
            _isInitialized = true;

            // The label exists only in the OpenGL 1.1 case, and Draw checks the same condition
            // before touching it. It starts hidden and is sized to its text in Draw.
            if (vnse.WBasicSensorView.IsOnlyOpenGlV11())
            {
                _backupLabel = new Label
                {
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    Font = new Font("Microsoft Sans Serif", 16, FontStyle.Regular, GraphicsUnit.Point, 0),
                    Size = new Size(200, 75),
                    Visible = false
                };
                Controls.Add(_backupLabel);
            }

            // Started last, after everything Draw uses is in place. As a background thread, it
            // does not keep the process alive.
            _drawThread = new Thread(WorkerThread) { IsBackground = true };
            _drawThread.Start();
        }

        private void LoadContent()
        {
        }

        private Thread _drawThread;
        /// <summary>
        /// Volatile, so the worker thread sees Dispose clearing it.
        /// </summary>
        private volatile bool _keepRunning = true;

        private void WorkerThread()
        {
            // The loop ends within about one 30 ms sleep after Dispose clears _keepRunning; the
            // thread is not joined.
            while (_keepRunning)
            {
                Invalidate();
                Thread.Sleep(30);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The base class reports whether graphics setup worked. On failure the user gets a
            // message box and control creation carries on.
            if (!GraphicsSystemInitializedSuccessfully)
            {
                KryptonMessageBox.Show("Sensor Explorer is unable to find a suitable graphics card or graphics system. " +
                    "Please make sure your system is compatible with the requirements listed in the Help file under " +
                    "section Introduction -> System Requirements.", "No Suitable Graphics Found", 
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        protected override void Draw()
        {
            var attitude = CurrentAttitude;
            var ypr = attitude.AsYpr;

            // Example: with text stamped at t = 10 s, a Draw at 14 s keeps it and one at 15.1 s
            // empties it. Before any update, the default stamp makes the elapsed time huge, so the
            // text stays empty.
            var elapsed = DateTime.Now - _displayTextLastUpdated;
            if (elapsed.TotalSeconds > 5)
            {
                // show text for only 5 seconds
                _displayText = new string[0];
            }

            // The three angles are cast to float for the renderer.
            _bsv.SetRotation((float)ypr.Yaw, (float)ypr.Pitch, (float)ypr.Roll);
            if (vnse.WBasicSensorView.IsOnlyOpenGlV11())
            {
                // The label is visible only while there is text. Its text is rewritten only for 2
                // or 4 lines, the counts the listener produces, so expired text is simply hidden
                // with its old contents.
                _backupLabel.Visible = _displayText.Length > 0;
                if (_displayText.Length == 2)
                {
                    _backupLabel.Text = string.Format("{0}\r\n{1}", _displayText[0], _displayText[1]);
                }
                else if (_displayText.Length == 4)
                {
                    _backupLabel.Text = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}",
                        _displayText[0], _displayText[1], _displayText[2], _displayText[3]);
                }
                _backupLabel.Size = _backupLabel.PreferredSize;
            }
            else
            {
                _bsv.DisplayText(_displayText);
            }
            // Context first, render, then swap: the same make-current-first order that
            // OnSizeChanged follows.
            _gw.MakeCurrent();
            _bsv.Render();
            _gw.SwapBuffers();
        }
        #endregion

        #region IDisposable

        private bool _disposed;

        /// <summary>
        /// Later calls return at once. The first call stops the draw loop before the base disposes
        /// the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _keepRunning = false;
            _disposed = true;
            base.Dispose(disposing);
        }

        #endregion

        #region Legacy 90's Sprite Stuffs
        private Microsoft.Xna.Framework.Graphics.SpriteBatch _spriteBatch;
        private Microsoft.Xna.Framework.Graphics.Texture2D _coordFrame;
        /// <summary>
        /// Set by Initialize; OnSizeChanged ignores resizes until it is true.
        /// </summary>
        protected bool _isInitialized;
        private Label _backupLabel;
        #endregion
    }
}
