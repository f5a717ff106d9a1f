/*
 * Supplier builds its name, controller and actions from "key: value" lines. Each "action:" line
 * starts a new action, and the in and out lines after it add to that action's costs and rewards,
 * as a fixed "Nx" amount or an "[min, max]x" range. SupplyDb loads its suppliers from the asset
 * path and finds them by output good or by name. Inventory works out costs against an action,
 * deducts inputs, and adds outputs drawn from their ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antiford_Crossing.Data;
using Indigo;
using Xunit;

namespace Tests
{
    public class SupplyTests
    {
        /// <summary>
        /// Bake lists flour both as an input and as an output, so both actions count as producing
        /// flour.
        /// </summary>
        static Supplier Mill() => new Supplier(new[] { "name: Mill", "controller: miller", "action: grind",
            "in: 2x wheat", "in: 3x fish", "out: 3x flour", "action: bake", "in: 1x flour", "out: [1, 4]x bread", "out: 1x flour" });

        [Fact]
        public void SupplierReadsScripts()
        {
            var mill = Mill();
            Assert.Equal("Mill", mill.Name);
            Assert.Equal(new[] { "grind", "bake" }, mill.GetActionsForOutput("flour").Select(a => a.Name));
            Assert.Empty(mill.GetActionsForOutput("wheat"));
            var grind = mill.Actions[0];
            Assert.Equal(3, grind.GetCostFor("fish"));
            var fixedAmount = grind.GetRewardFor("flour");
            Assert.Equal((3, 3), (fixedAmount.Min, fixedAmount.Max));
            var range = mill.Actions[1].GetRewardFor("bread");
            Assert.Equal((1, 4), (range.Min, range.Max));
            Assert.ThrowsAny<Exception>(() => grind.GetCostFor("bread"));
            Assert.ThrowsAny<Exception>(() => grind.GetRewardFor("wheat"));
            // An unknown key throws InvalidOperationException. An in or out line before any action
            // line also throws.
            Assert.Throws<InvalidOperationException>(() => new Supplier(new[] { "name: X", "colour: red" }));
            Assert.ThrowsAny<Exception>(() => new Supplier(new[] { "name: X", "in: 1x wheat" }));
            Assert.ThrowsAny<Exception>(() => new Supplier(new[] { "name: X", "out: 1x wheat" }));
        }

        [Fact]
        public void SupplyDbLooksUpByGoodAndName()
        {
            Library.AddPath("assets");
            var db = new SupplyDb();
            // The asset path must be added before the database is built. Cash comes from two
            // suppliers, sorted here so that their order does not matter.
            Assert.Equal(new[] { "Bank", "Farm" }, db.GetSuppliersForOutput("cash").Select(s => s.Name).OrderBy(n => n));
            Assert.Single(db.GetSuppliersForOutput("wine"));
            Assert.Empty(db.GetSuppliersForOutput("gold"));
            Assert.Equal("Farm", db.GetSupplierByName("Farm").Name);
            Assert.Null(db.GetSupplierByName("Nowhere"));
        }

        [Fact]
        public void InventoryCostsDeductsAndAdds()
        {
            var mill = Mill();
            var grind = mill.Actions[0];
            var inv = new Inventory();
            inv.Change("wheat", 5);
            inv.Change("fish", 7);
            Assert.Equal(4, inv.GetCostHeuristic(grind));
            // The copy takes its own quantities. Deducting 2 wheat and 3 fish and adding 3 flour
            // leaves 3, 4 and 3 in the copy, while the original keeps 5, 7 and 0.
            var copy = new Inventory(inv);
            copy.Deduct(grind.Inputs);
            copy.Add(grind.Outputs);
            Assert.Equal(new[] { 3, 4, 3 }, new[] { copy.GetQuantity("wheat"), copy.GetQuantity("fish"), copy.GetQuantity("flour") });
            Assert.Equal(new[] { 5, 7, 0 }, new[] { inv.GetQuantity("wheat"), inv.GetQuantity("fish"), inv.GetQuantity("flour") });
            var drawn = new HashSet<int>();
            // Each pass adds one bread draw and records how much was added. Over 200 draws, every
            // amount from 1 to 4 appears, so both ends of the range can be drawn.
            for (int i = 0, last = 0; i < 200; i++, last = inv.GetQuantity("bread"))
            {
                inv.Add(mill.Actions[1].Outputs);
                drawn.Add(inv.GetQuantity("bread") - last);
            }
            Assert.Equal(new[] { 1, 2, 3, 4 }, drawn.OrderBy(n => n));
        }
    }
}
