namespace TorteDex.SensorExplorer.Model
{
    /// <summary>
    /// The type ids under which the program's elements are kept in the element repository.
    /// </summary>
    public static class Common
    {
        public const string SensorTypeId = "Sensor";
        public const string DataStreamTypeId = "DataStream";
        public const string DataSetTypeId = "DataSet";
        public const string DevicePackageTypeId = "DevicePackage";
        public const string GraphTypeId = "Graph";
        public const string PlotTypeId = "Plot";
        public const string MapTypeId = "Map";
        public const string CameraTypeId = "Camera";
        public const string ThreeDViewTypeId = "ThreeDView";
    }
}
