/*
 * Gives each Door added to this world a reference to the TownWorld.
 */
using Indigo;
using Indigo.Core;

namespace Antiford_Crossing.Data
{
    public class DoorManager : EntityManager<Door>
    {
        public override void EntityAdded(Door e)
        {
            e.overWorld = World as TownWorld;
        }
    }
}
