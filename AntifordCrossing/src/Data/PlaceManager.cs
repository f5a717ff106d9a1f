/*
 * Hooks each place entity into the town as it is added. Places with a matching map file get their
 * own BuildingWorld, the place's world is registered with the town under its name, and a supplier
 * of the same name is linked to the place.
 */
using Indigo;
using Indigo.Core;

namespace Antiford_Crossing.Data
{
    public class PlaceManager : EntityManager<Place>
    {
        TownWorld Town;
        Supplier Supplier;

        public override void Added()
        {
            base.Added();
            Town = World as TownWorld;
        }

        public override void EntityAdded(Place e)
        {
            base.EntityAdded(e);
            if (!string.IsNullOrWhiteSpace(e.Name) && Library.FileExists(string.Format("maps/{0}.oel", e.Name)))
            {
                e.myWorld = new BuildingWorld(e.Name, Town);
            }
            Supplier supplier = Town.SupplyDatabase.GetSupplierByName(e.Name);
            // Registered even when no map file exists, in which case myWorld keeps whatever value
            // it already had.
            Town.SetWorldName(e.Name, e.myWorld);
            if (supplier == null)
            {
                FP.Log(e.Name, "not found");
            }
            else
            {
                FP.Log(e.Name, "found");
                supplier.Place = e;
                Supplier = supplier;
            }
        }
    }
}
