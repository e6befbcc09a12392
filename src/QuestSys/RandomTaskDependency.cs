/*
 * A quest completion condition whose required category is drawn at random from a set of
 * categories, each mapping tiers to item ids. Init draws the category into Value on the host, or
 * when no MultiplayerManager exists. Reset draws it again, and clients receive it through
 * IDependencyValueSet.SetValue. RequiredCategoryContainsItemType then reports whether an item id
 * belongs to the current category and at which tier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuestSys
{
    public class RandomTaskDependency : TaskDependency, IDependencyValueSet
    {
        private SortedList<string, Dictionary<ushort, List<string>>> ValuesOfRandomCategoriesAndTiers;

        /// <summary>
        /// RequiredItems maps a category name to tier to item ids. The base starts with an empty
        /// Value until Init or SetValue sets it.
        /// </summary>
        public RandomTaskDependency(DependencyType type, SortedList<string, Dictionary<ushort, List<string>>> RequiredItems) : 
            base(type, string.Empty)
        {
            ValuesOfRandomCategoriesAndTiers = RequiredItems;
            Init();
        }

        public void Init()
        {
            if (MultiplayerManager.instance && !MultiplayerManager.instance.isHost) //на клиенте не знаем ключ и поэтому ничего не инициализируем
            return;

            // Uniform draw over the category names; the chosen key becomes Value, which type and
            // value matching compare against.
            int randInt = Random.Range(0, ValuesOfRandomCategoriesAndTiers.Count);
            Value = ValuesOfRandomCategoriesAndTiers.ElementAt(randInt).Key;
        }


        /// <summary>
        /// Searches only the current category and returns the first tier that lists itemType.
        /// ushort.MaxValue means no match.
        /// </summary>
        public bool RequiredCategoryContainsItemType(string itemType, out ushort tier)
        {
            foreach (KeyValuePair<ushort, List<string>> itemsOfTier in ValuesOfRandomCategoriesAndTiers[Value])
                foreach (string itemId in itemsOfTier.Value)
                    if (itemType == itemId)
                    {
                        tier = itemsOfTier.Key;
                        return true;
                    }
                    
            tier = ushort.MaxValue;
            return false;
        }

        public override void Reset()
        {
            base.Reset();
            // Draws a new category after the base clears the counter.
            Init();
        }

        /// <summary>
        /// Lets a client store the category chosen on the host.
        /// </summary>
        void IDependencyValueSet.SetValue(string value)
        {
            Value = value;
        }
    }
}
