/*
 * Owns the 3D attitude views and feeds them live attitude values. Initialize creates the main view
 * and subscribes to new data streams and to sensor list changes. Each new "Attitude" stream from a
 * VnDevice sensor is bound to a view already watching its source, or else to the default view for
 * the first such sensor, or else to a new pop-out view. Whenever a view's stream changes, a single
 * listener is registered again over the distinct streams of the created views, and its callback
 * routes each value to every view sharing that stream.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Graphics;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.Devices;
using System.Collections.Specialized;

namespace TorteDex.SensorExplorer.Graphics
{
    using Common = TorteDex.SensorExplorer.Model.Common;

	class GraphicsSystem : ISystemModule, IGraphicsSystem, INotifyPropertyChanged, IProgramOptionsProvider
	{
		/// <summary>
		/// _graphicsViews holds every view made by CreateNew3DView or CreateNewPanoramicView, but
		/// not the main view. These views have their streams listened to and receive the broadcast
		/// settings. _3dViews is the subset searched when binding sensors: the default view and the
		/// pop-out views.
		/// </summary>
		private readonly List<IBasic3DView> _graphicsViews = new List<IBasic3DView>();
		private readonly List<IBasic3DView> _3dViews = new List<IBasic3DView>();
		private readonly List<Sensor> _trackedVnSensors = new List<Sensor>();

		private GraphicsView _mainGraphicsView;
		
		public event PropertyChangedEventHandler PropertyChanged;
		private ISensorSystem _sensorSystem;
		private IDataSystem _dataSystem;
		private bool _isDataStreamListenerRegistered;
		private IHacks _hacks;
		private ILiveData _liveData;
        private IElementRepository _elementRepo;
        private IBasic3DView _default3DView;
        private bool _haveFoundFirstTorteDexSensor;
        private IWindowingSystem _windowingSystem;

		public void Initialize(ISeServiceProvider serviceBank)
		{
			_sensorSystem = serviceBank.RetrieveService<ISensorSystem>();
			_dataSystem = serviceBank.RetrieveService<IDataSystem>();
			_hacks = serviceBank.RetrieveService<IHacks>();
			_liveData = serviceBank.RetrieveService<ILiveData>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
            _windowingSystem = serviceBank.RetrieveService<IWindowingSystem>();

			_mainGraphicsView = new GraphicsView(_sensorSystem, _dataSystem);
            _elementRepo.RegisterElement(Common.ThreeDViewTypeId, _mainGraphicsView, null);
			((INotifyCollectionChanged)_dataSystem.DataStreams).CollectionChanged += DataStreamsCollectionChanged;
            _elementRepo.RegisterElementListChangedListener(Common.SensorTypeId, SensorElementListChanged);
		}

		public void Run()
		{
		}

		public void Stop()
		{
		}

		public void Deinitialize()
		{
		}

		public object[] GetAuxiliaryInterfaces()
		{
			return new object[] { this };
		}
		
		public Control MainGraphicsView { get { return _mainGraphicsView; } }

		#region Global graphics view settings

		public DisplayedObject ThreeDViewDisplayedObject
		{
			get { return _mainGraphicsView.DisplayedObject; }
			set
			{
				// The main view is set separately because it is not in _graphicsViews.
				_graphicsViews.ForEach(x => x.DisplayedObject = value);
				_mainGraphicsView.DisplayedObject = value;
				OnPropertyChanged("ThreeDViewDisplayedObject");
			}
		}

		public ProjectionType ThreeDViewProjection
		{
			get { return _mainGraphicsView.Projection; }
			set
			{
				_graphicsViews.ForEach(x => x.Projection = value);
				_mainGraphicsView.Projection = value;
				OnPropertyChanged("ThreeDViewProjection");
			}
		}

        public IBasic3DView CreateNew3DView()
        {
			GraphicsView gv = new GraphicsView(_sensorSystem, _dataSystem);
			// This subscription lets a later change to this view's attitude stream rebuild the
			// shared listener.
			gv.PropertyChanged += GraphicsViewPropertyChanged;
			_graphicsViews.Add(gv);
            _elementRepo.RegisterElement(Common.ThreeDViewTypeId, gv, null);
            return gv;
        }
        
        public IBasic3DView CreateNewPanoramicView()
        {
            PanoramicView gv = new PanoramicView(_hacks, _sensorSystem);
            gv.PropertyChanged += GraphicsViewPropertyChanged;
            _graphicsViews.Add(gv);
            _elementRepo.RegisterElement(Common.ThreeDViewTypeId, gv, null);
            return gv;
        }

		#endregion

		private void GraphicsViewPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "AttitudeDataStream")
				UpdateDataStreamListener();
		}

		private void DataStreamsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (DataStream ds in e.NewItems)
					{
						ProcessNewDataStream(ds);
					}
					break;
				// Removed streams are ignored. Reset, Replace and Move throw, so the collection
				// must change only by adds and removes.
				case NotifyCollectionChangedAction.Remove:
					return;
				default:
					throw new System.NotSupportedException();
			}
		}

        private void ProcessNewDataStream(DataStream dataStream)
        {
            //We are only interested in Attitude
            if (dataStream.Name != "Attitude")
                return;

            //We must only care about TorteDex sensors which are presently of type VnDevice
            Sensor sensor = _hacks.GetDeviceObjectForSourceId(dataStream.SourceId) as Sensor;
            // Source ids that map to no Sensor, and sensors whose low-level access object is not a
            // VnDevice, are skipped.
            if (sensor == null || !(sensor.LowLevelAccess is VnDevice))
                return;
            _trackedVnSensors.Add(sensor);

            //Find out which view is monitoring this sensor already. Should be 0 or 1
            var matchingViews = _3dViews.Where(x => x.AttitudeDataStream != null && x.AttitudeDataStream.SourceId == dataStream.SourceId);

            // A view already bound to this source id gets the new stream and sensor.
            if (matchingViews.Count() != 0)
            {
                foreach (IBasic3DView view in matchingViews)
                {
                    view.AssociatedSensor = sensor;
                    view.AttitudeDataStream = dataStream;
                }
            }
            else
            {
                // The first tracked sensor with no matching view goes to the default view, so
                // DisplayDefault3DView must have run before this point. The model prefix picks the
                // sensor type: a model starting with "VN-200" selects VN200, and an unmatched
                // model makes no call.
                if (!_haveFoundFirstTorteDexSensor)
                {
                    _haveFoundFirstTorteDexSensor = true;
                    _default3DView.AssociatedSensor = sensor;
                    if (sensor.Model.StartsWith("VN-100"))
                        (_default3DView as GraphicsView).SensorTypeDetermined(SensorType.VN100);
                    else if (sensor.Model.StartsWith("VN-200"))
                        (_default3DView as GraphicsView).SensorTypeDetermined(SensorType.VN200);
                    else if (sensor.Model.StartsWith("VN-300"))
                        (_default3DView as GraphicsView).SensorTypeDetermined(SensorType.VN300);
                    _default3DView.AttitudeDataStream = dataStream;
                }
                else
                {
                    //Create a new view and have it pop out
                    var newView = CreateNew3DView();
                    // Adding the view to _3dViews means a later stream from the same source
                    // rebinds this view instead of opening another one.
                    _3dViews.Add(newView);
                    newView.AssociatedSensor = sensor;
                    newView.AttitudeDataStream = dataStream;
                    _windowingSystem.DisplayNew3DView((IWindowPage)newView);
                }
            }
        }

        /// <summary>
        /// The default view is made through CreateNew3DView, so it is also listened to and receives
        /// the broadcast settings.
        /// </summary>
        public IWindowPage DisplayDefault3DView()
        {
            _default3DView = CreateNew3DView();
            _3dViews.Add(_default3DView);
            return _default3DView;
        }

		private void UpdateDataStreamListener()
		{
			// The old registration is removed first, so at most one registration made here is
			// active.
			if (_isDataStreamListenerRegistered)
			{
                _dataSystem.RemoveDataStreamListener(DataStreamListener, null);
				_isDataStreamListenerRegistered = false;
			}

			// A view with no stream adds null to this set.
			IEnumerable<DataStream> allDataStreamsInUse =
					_graphicsViews
					.Select(x => x.AttitudeDataStream)
					.Distinct();

            _dataSystem.AddDataStreamListener(DataStreamListener, null, allDataStreamsInUse);
			_isDataStreamListenerRegistered = true;
		}

        /// <summary>
        /// Any change to the sensor element list rebuilds the listener over the current streams.
        /// </summary>
        private void SensorElementListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDataStreamListener();
        }

		protected void DataStreamListener(object id, object[] values)
		{
			// While live data is paused, incoming values are dropped, not queued.
			if (_liveData.IsLiveDataPaused)
				return;
			
			//Maintain order for the data streams
			var dataStreams = 
					new List<DataStream>(
					_graphicsViews
					.Select(x => x.AttitudeDataStream)
					.Distinct());

			for (int i = 0; i < dataStreams.Count; ++i)
			{
				var matchingViews =
					_graphicsViews
					.Where(x => x.AttitudeDataStream == dataStreams[i]);

				//The values array may hold null entries, so only non-null attitudes are passed on
				Attitude att = (Attitude)values[i];
				if (att != null)
					foreach (IBasic3DView view in matchingViews)
						view.CurrentAttitude = (Attitude)values[i];
			}
		}

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }




        public ProgramOptionsItem GetProgramOptions()
        {
            // Supplies a "Graphics" options entry with null as its second argument.
            // UpdateProgramOptions ignores any edits.
            return new ProgramOptionsItem("Graphics", null);
        }

        public void UpdateProgramOptions(ProgramOptionsItem updatedProgramOptions)
        {
        }
	}
}
