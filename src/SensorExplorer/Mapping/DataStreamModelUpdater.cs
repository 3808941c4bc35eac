/*
 * Implements IModel with Location and Attitude properties whose getters and setters each throw
 * NotImplementedException.
 */
using System;
using TorteDex.Gis;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.Navigation;

namespace TorteDex.SensorExplorer.Mapping
{
    class DataStreamModelUpdater : IModel
    {
        public Location Location { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        public Attitude Attitude { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
