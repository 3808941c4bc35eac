/*
 * Map whose renames are checked against every map in the owning MapSystem: a name already in use
 * throws ArgumentException before the base class applies the change.
 */
using System;
using System.Linq;
using TorteDex.Gis.GoogleEarth;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.Mapping
{
    internal class SeMap : GeMap
    {
        private readonly MapSystem _mapSystem;

        public SeMap(MapSystem mapSystem)
        {
            _mapSystem = mapSystem;
        }

        protected override void BeforePropertyChangedName(string value)
        {
            // ensure that the UiProperty grid does not use a duplicate name.
            if (_mapSystem.Maps.Select(x => x.Name).Contains(value))
                throw new ArgumentException();
            // Once this map is in Maps, its own current name is in the list as well, so assigning
            // that same name again also throws.
            base.BeforePropertyChangedName(value);
        }
    }
}
