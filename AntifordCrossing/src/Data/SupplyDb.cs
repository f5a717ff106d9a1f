/*
 * Loads every supplier script from the suppliers asset folder once, at construction, and indexes
 * each supplier under every output name its actions produce. Callers then look suppliers up by
 * output, getting all producers of an item, or by name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

using Indigo;
using Indigo.Inputs;
using Indigo.Graphics;

using Antiford_Crossing.Data;

namespace Antiford_Crossing.Data
{
    public class SupplyDb
    {
        private Dictionary<string, List<Supplier>> Lookup;
        private List<Supplier> AllSuppliers;

        private Dictionary<Supplier, Place> PlaceLookup;

        public SupplyDb()
        {
            this.Lookup = new Dictionary<string, List<Supplier>>();
            this.AllSuppliers = new List<Supplier>();
            this.PlaceLookup = new Dictionary<Supplier, Place>();

            this.PopulateSuppliers();
        }

        private void PopulateSuppliers()
        {
            // Each file becomes one Supplier; its text is split on the platform newline before
            // parsing.
            var files = Library.GetFilenames("suppliers", "*");
            foreach (var fileName in files)
            {
                string[] script = Regex.Split(Library.GetText(fileName), Environment.NewLine);
                var supplier = new Supplier(script);

                this.AllSuppliers.Add(supplier);

                foreach (var act in supplier.Actions)
                {
                    foreach (var output in act.Outputs)
                    {
                        List<Supplier> existingSuppliers = null;
                        // The list for an output is created the first time that name is seen; a
                        // supplier whose several actions yield the same output is listed under it
                        // only once.
                        if (!this.Lookup.TryGetValue(output.Name, out existingSuppliers))
                            existingSuppliers = this.Lookup[output.Name] = new List<Supplier>();
                        if (!existingSuppliers.Contains(supplier))
                            existingSuppliers.Add(supplier);
                    }
                }
            }
        }

        public IEnumerable<Supplier> GetSuppliersForOutput(string desiredOutput)
        {
            List<Supplier> suppliers = null;
            // An unknown output yields an empty sequence rather than throwing, and results come
            // lazily from the stored list.
            if (this.Lookup.TryGetValue(desiredOutput, out suppliers))
            {
                foreach (var supplier in suppliers)
                    yield return supplier;
            }

            yield break;
        }

        public Supplier GetSupplierByName(string name)
        {
            // Returns null when no supplier has that name; with duplicate names the first one
            // loaded wins.
            return this.AllSuppliers.FirstOrDefault(s => s.Name == name);
        }

        private static Regex Economy = new Regex(@"(.+)\s+=\s+(\d+)");
    }
}
