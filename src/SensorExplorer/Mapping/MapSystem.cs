/*
 * Creates and tracks Google Earth maps and cameras as a system module. Initialize fetches the
 * windowing, element-repository, data, sensor, naming and program services, and it must run before
 * the map and camera methods that use them; Run, Stop and Deinitialize do nothing. New maps and
 * static cameras get a default name that is unique among existing ones, are registered with the
 * element repository together with a properties object, and are kept in _maps or _cameras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.Gis;
using TorteDex.Gis.GoogleEarth;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Mapping;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Model.Systems;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Model.Windowing;
using TorteDex.SensorExplorer.UiProperties.Mapping;
using TorteDex.SensorExplorer.Views.ItemProperty.UiProperties;

namespace TorteDex.SensorExplorer.Mapping
{
    using Common = TorteDex.SensorExplorer.Model.Common;

    internal class MapSystem : IMapSystem, ISystemModule
    {
        #region Public Members

        public IObservableCollection<IMap> Maps
        {
            get { return _maps; }
        }

        #endregion

        #region Private Members

        private IWindowingSystem _windowingSystem;
        private IDataSystem _dataSystem;
        private ISensorSystem _sensorSystem;
        private IElementRepository _elementRepo;
        private INamingSystem _namingSystem;
        private IProgram _program;
        private readonly EnhancedObservableCollection<IMap> _maps = new EnhancedObservableCollection<IMap>(true, false);
        #endregion

        #region ISystemModule Interface
        public void Initialize(ISeServiceProvider serviceBank)
        {
            _windowingSystem = serviceBank.RetrieveService<IWindowingSystem>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
            _dataSystem = serviceBank.RetrieveService<IDataSystem>();
            _sensorSystem = serviceBank.RetrieveService<ISensorSystem>();
            _namingSystem = serviceBank.RetrieveService<INamingSystem>();
            _program = serviceBank.RetrieveService<IProgram>();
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
            // This module exposes no auxiliary interfaces, and the result is null rather than an
            // empty array.
            return null;
        }
        #endregion

        #region IMapSystem Interface
        #region Maps
        public IMap CreateNewMap()
        {
            SeMap rtn = new SeMap(this);
            // The default name is chosen against the names already in Maps, before the new map
            // joins the collection.
            rtn.Name = _namingSystem.NextDefaultItemName(Maps.Select(x => x.Name), "Map");
            // The map is handed to the windowing system before it is added to Maps.
            _windowingSystem.DisplayNewMap(rtn);
            // Adding the map and registering it both happen between delaying and pushing
            // notifications, so the change to Maps is announced once both steps are done.
            _maps.DelayNotificationsAndEnableModifying();
            _maps.Add(rtn);
            _elementRepo.RegisterElement(Common.MapTypeId, rtn, new MapProperties(rtn, this, _program));
            _maps.PushNotificationsAndDisableModifying();
            return rtn;
        }

        public IMap CreateNewMapAndWaitForLoad()
        {
            IMap map = CreateNewMap();
            // Pumps the message queue until the map reports that it has loaded, so the caller's
            // thread waits here while UI events still run; the method returns only after loading
            // completes.
            while (!map.IsMapLoaded)
                Application.DoEvents();
            return map;
        }
        #endregion

        #region Cameras
        private readonly List<ICamera> _cameras = new List<ICamera>();

        public ICamera CreateCameraLinkedToSensor(Sensor sensor)
        {
            DataStream[] datastreams = _sensorSystem.GetAllDataStreamsForSensor(sensor);
            // Streams are matched by the exact name "Attitude"; if several match, the first one is
            // used, and if none match, the camera gets a null attitude stream.
            var attitudeDses = datastreams.Where(x => x.Name == "Attitude");
            DataStream attitudeDs = null;
            if (attitudeDses.Count() > 0)
                attitudeDs = attitudeDses.First();
            // No location stream is passed, and this camera is not named, registered or added to
            // _cameras.
            return new DataStreamCamera(_dataSystem, attitudeDs, null);
        }

        public ICamera CreateStaticCamera(Location location)
        {
            GeCamera camera = new GeCamera();
            camera.Location = location;
            // Names are unique only among the cameras in _cameras, with "Camera" as the base name.
            camera.Name = _namingSystem.NextDefaultItemName(_cameras.Select(x => x.Name), "Camera");
            
            _elementRepo.RegisterElement(Common.CameraTypeId, camera, new GeCameraProperties(camera, this));
            
            _cameras.Add(camera);
            return camera;
        }

        public ICamera CreateStaticCamera(YawPitchRoll ypr)
        {
            throw new NotImplementedException();
        }

        public ICamera CreateStaticCamera(YawPitchRoll ypr, Location location)
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion
    }
}
