/*
 * Behaviour-tree composite for getting a wanted quantity of an item: it seeds the shared task data
 * with the inventory, supply database and target, then runs a selector that first checks HasItem
 * and otherwise falls to GetActionsYieldingItem.
 */
using System.Collections.Generic;
using Kodo;

using Antiford_Crossing.Data;

namespace Antiford_Crossing.Tasks
{
    public class ObtainItem : KodoComposite
    {
        private Inventory CurrentInv;
        private SupplyDb SupplyDb;

        private string Desire;
        private int DesireQuantity;

        public ObtainItem(Inventory currentInv, SupplyDb db,
            string desire, int desireQuantity)
        {
            this.CurrentInv = currentInv;
            this.SupplyDb = db;

            this.Desire = desire;
            this.DesireQuantity = desireQuantity;

            this.Add(new Selector(new HasItem(), new GetActionsYieldingItem()));
        }

        protected override void Init(KodoData data)
        {
            base.Init(data);

            // A fresh Inventory built from CurrentInv and an empty knownCosts list are stored on
            // every Init.
            data["inventory"] = new Inventory(this.CurrentInv);
            data["db"] = this.SupplyDb;
            data["desire"] = this.Desire;
            data["desireQuantity"] = this.DesireQuantity;
            data["knownCosts"] = new List<string>();
        }
    }
}
