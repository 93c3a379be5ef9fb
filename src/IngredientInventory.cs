/*
 * Counts ingredients by id and checks whether the gold and ingredients a commodity asks for are on
 * hand.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MilkTea
{
    public class IngredientInventory
    {
        public Dictionary<int, int> inventory = new();

        public void AddIngredient(int id, int count = 1)
        {
            if (inventory.ContainsKey(id))
            {
                inventory[id] += count;
            }
            else
            {
                inventory.Add(id, count);
            }
        }

        public void UseIngredient(int id, int count)
        {
            // The indexer throws KeyNotFoundException for an absent id and nothing keeps the count
            // from going below zero, so callers test Enough first.
            inventory[id] -= count;
        }
        
        /// <summary>
        /// An absent id returns false even when the requested count is 0.
        /// </summary>
        public bool Enough(int id, int count)
        {
            if (inventory.TryGetValue(id, out int value))
            {
                if (value >= count)
                    return true;
                else
                    return false;
            }

            return false;
        }
        
        public bool EnoughAll(CommodityData data)
        {
            if (MonoSingleton<GameManager>.Instance.Statistics.golds < data.unlockGold)
            {
                return false;
            }

            if (data.unlockMaterial != null)
            {
                foreach (var kvp in data.unlockMaterial)
                {
                    var id = kvp.Item1;
                    var count = kvp.Item2;
                    // Entries with id 0 or below are skipped; e.g. requirements (3, 2) and (0, 5)
                    // with 2 of id 3 in stock pass.
                    if (id > 0)
                    {
                        if (Enough(id, count))
                            continue;
                        else
                            return false;
                    }
                }
            }

            return true;
        }
    }
}
