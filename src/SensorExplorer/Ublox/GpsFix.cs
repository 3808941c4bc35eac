/*
 * Enumerates GPS fix kinds, from no fix through 2D and 3D fixes to time-only.
 */
namespace TorteDex.SensorExplorer.Ublox
{
    //***********************************
    internal enum GpsFix
    {
        NoFix,
        DeadReckoningOnly,
        TwoDFix,
        ThreeDFix,
        GpsAndDeadReckoningCombined,
        TimeOnlyFix
    }

}
