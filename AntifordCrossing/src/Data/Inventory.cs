/*
 * Counts items by name for a mob. Any item not yet seen is created at zero on first read or
 * change, so unknown names read as 0. Deduct and Add adjust counts by an action's input costs and
 * by a random amount within each output's reward range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Indigo;
using Indigo.Core;
using System.Collections;

namespace Antiford_Crossing.Data
{
    public class Inventory
    {
        Dictionary<string, int> ItemQuantities;
        public Inventory(Inventory other) : this()
        {
            // Copies each count; the chained this() has already created the dictionary.
            foreach (var x in other.ItemQuantities)
                ItemQuantities[x.Key] = x.Value;
        }
        public Inventory()
        {
            ItemQuantities = new Dictionary<string, int>();
        }

        public IEnumerator<string> Items()
        {
            return ItemQuantities.Keys.GetEnumerator();
        }

        public float GetCostHeuristic(Supplier.Action action)
        {
            int cost = 0;
            foreach (var input in action.Inputs)
            {
                // Integer division counts how many times the input could be paid, e.g. 5 wheat at
                // cost 2 adds 2.
                cost += GetQuantity(input.Name) / input.Cost;
            }
            return cost;
        }

        public int GetQuantity(string item)
        {
            Ensure(item);
            return ItemQuantities[item];
        }
        public void Change(string item, int changeBy)
        {
            Ensure(item);
            // Nothing bounds the result, so a deduction can take a count below zero.
            ItemQuantities[item] += changeBy;
            FP.Log(item, "now equal to", ItemQuantities[item]);
        }

        private void Ensure(string item)
        {
            if (!ItemQuantities.ContainsKey(item))
                ItemQuantities[item] = 0;
        }

        public void Deduct(List<Supplier.Input> inputs)
        {
            foreach (var input in inputs)
            {
                Change(input.Name, -input.Cost);
            }
        }

        public void Add(List<Supplier.Output> outputs)
        {
            foreach (var output in outputs)
            {
                Supplier.Range reward = output.Reward;
                Change(output.Name, FP.Random.Int(reward.Min, reward.Max));
            }
        }
    }
}
