using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.Devices;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using TorteDex.SensorExplorer.Model.Windowing;

namespace TorteDex.SensorExplorer.Model
{
    /// <summary>
    /// Holds the program's elements (sensors, data streams, data sets, graphs, maps...) by type id,
    /// with the UI properties each was registered with, and the one primary selected element.
    /// </summary>
    public interface IElementRepository
    {
        object PrimarySelectedElement { get; }
        event EventHandler<SingleValueEventArgs<object>> PrimarySelectedElementChanged;

        void RegisterElement(object typeId, object element, IUiProperties uiProperties = null);
        void UnregisterElement(object element);
        IList<object> RetrieveElementList(object typeId);
        IUiProperties RetrieveElementUiProperties(object element);
        void RegisterElementListChangedListener(object typeId, EventHandler<NotifyCollectionChangedEventArgs> listener);
        void UnregisterElementListChangedListener(object typeId, EventHandler<NotifyCollectionChangedEventArgs> listener);
        void RequestChangePrimarySelectedElement(object element);

        /// <summary>Holds list-changed notifications back until the matching PushNotifications.</summary>
        void DelayNotifications();
        void PushNotifications();
    }

    /// <summary>
    /// The bank of services (system interfaces) the system modules find each other through.
    /// </summary>
    public interface ISeServiceProvider
    {
        void RegisterService<T>(T service);

        /// <summary>Returns null (default) for a service nobody registered.</summary>
        T RetrieveService<T>();
    }

    public interface IHacks
    {
        object GetDeviceObjectForSourceId(string sourceId);
        object[] GetGraphicsViewForTorteDexSensor(VnDevice vnDevice);
    }

    public interface ISaveOpen
    {
        string AskUserForSaveLocation(string filter);
        string AskUserToOpenFile();
        string AskUserToOpenFile(string filter);
    }

    public interface IStatusBarNotify
    {
        bool DisplayProgressBar { get; set; }
        void SetProgressBarValue(double value);
        void UpdateStatusBar(string message);
    }

    public interface ISimplePlayback : INotifyPropertyChanged
    {
        PlaybackState State { get; }
        IDataSet LoadedPlaybackData { get; }
        DateTime CurrentPlaybackPosition { get; }
        event EventHandler PlayBackStarted;

        void LoadPlaybackData(IDataSet dataRecording);
        void Play();
        void Stop();
        void RequestChangePlaybackPosition(double locationAsPercentage);
    }

    public interface IProgramOptionsProvider
    {
        ProgramOptionsItem GetProgramOptions();
        void UpdateProgramOptions(ProgramOptionsItem updatedProgramOptions);
    }

    public interface IDataImportSystem
    {
        void PerformDataImport();
    }

    /// <summary>
    /// A function that derives new data streams from input data streams.
    /// </summary>
    public interface IBuiltInFunction
    {
        string Name { get; }
        string Description { get; }
        Control DetailsView { get; }
        ICollection<DataStream> InputDataStreams { get; }
        IObservableCollection<DataStream> OutputDataStreams { get; }

        void ClearInputDataStreams();
        void AddInputDataStream(DataStream ds);
        object[] ProcessNewData(object[] newData);
    }

    public interface IBasic3DView : IWindowPage
    {
        Sensor AssociatedSensor { get; set; }
        DataStream AttitudeDataStream { get; set; }
        Attitude CurrentAttitude { get; set; }
        DisplayedObject DisplayedObject { get; set; }
        ProjectionType Projection { get; set; }
        string SourceName { get; set; }
    }
}
