namespace TorteDex.SensorExplorer.Views.Data.Export
{
    /// <summary>
    /// Lets the user choose the sensor whose INS state, IMU and GPS data is exported.
    /// </summary>
    internal class InsStateImuGpeOptionsView : InsDebugOptionsView
    {
        public InsStateImuGpeOptionsView()
            : base("One sensor's INS state (attitude, position, velocity), IMU measurements and GPS position estimate side by side. Sensor:")
        {
        }
    }
}
