/*
 * Builds a tiered random reward from a task's XML and picks item ids from it. RewardFabric reads
 * the task's Rewards child: its consecutive p0, p1 and later attributes become weights keyed by
 * distance from a basic tier, and each element child with an id and a usable tier is added to a
 * RandomRewardWithTiers. GetRewardItemId turns the distance weights into one weight per tier
 * present, makes a weighted draw of a tier, then a uniform draw of an item inside it. When the
 * drawn tier is absent or yields an empty id, it falls back to any non-empty id.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuestSys
{
    public class RewardFabric
    {
        /// <summary>
        /// Returns the reward built from the first Rewards child, or null when the node has none.
        /// </summary>
        public static IReward GetRewardObject(XmlNode taskNode)
        {
            foreach (XmlNode rewardElement in taskNode.ChildNodes)
                if (rewardElement.Name == "Rewards")
                {
                      // Fewer than two children only logs a warning; the reward is still built.
                      if (rewardElement.ChildNodes.Count < 2)
                        Debug.LogWarning("only one reward element - not a RandomReward");

                     Dictionary<ushort, ushort> weights = new Dictionary<ushort, ushort>();
                        // Reads p0, p1, p2 and so on, and stops at the first missing index, so p0
                        // and p2 without p1 keep only p0. The key is the attribute's index, later
                        // used as a tier distance.
                        while (rewardElement.Attributes["p" + weights.Count] != null)
                            weights.Add((ushort)weights.Count, rewardElement.Attributes["p" + weights.Count].TryParseUshortAttribute());
                      RandomRewardWithTiers reward = new RandomRewardWithTiers(weights);
                    
                      foreach (XmlNode itemElement in rewardElement.ChildNodes)
                        {
                            // Skips text, comment and other non-element children.
                            if (itemElement.NodeType != XmlNodeType.Element)
                                continue;
                            // ushort.MaxValue is passed as the default and serves as the "no tier"
                            // marker, so such items are dropped by the check below.
                            ushort tier = itemElement.Attributes ["tier"].TryParseUshortAttribute (ushort.MaxValue);
                            string id = itemElement.Attributes ["id"].Value;
                            if (!String.IsNullOrEmpty (id) && tier < ushort.MaxValue)
                                reward.AddRewardItem (id, tier);
                        }
                    return reward;
                }
            return null;
        }
    }

    public class RandomRewardWithTiers : IReward
    {
        /// <summary>
        /// Tier to item ids, sorted so enumeration runs from the lowest tier up.
        /// </summary>
        private SortedDictionary<ushort, List<string>> RewardsWithTiers = new SortedDictionary<ushort, List<string>>();
        //for easy manipulation of probabilitites weights
        private Dictionary<ushort, ushort> probabilityWeights = new Dictionary<ushort, ushort>();

        public RandomRewardWithTiers(Dictionary<ushort, ushort> weights)
        {
            probabilityWeights = weights;
        }

        /// <summary>
        /// With no weights this is a uniform pick from basicRewardTier. Otherwise each tier present
        /// gets the weight for its distance from basicRewardTier, and one tier is drawn in
        /// proportion to those weights.
        /// </summary>
        public string GetRewardItemId(ushort basicRewardTier = 0)
        {
            //no weights
            if (probabilityWeights.Count == 0)
                return GetRandomItemIdOfTier(basicRewardTier);

            //build probabilities
            Dictionary<ushort, ushort> rewardTierProbabilities = new Dictionary<ushort, ushort>();
            ushort tierMissing;
            {
                foreach (KeyValuePair<ushort, List<string>> KVP in RewardsWithTiers) //перебираем все уровни предметов награды
                {
                    // Example: tiers 1, 2 and 3 with basic tier 1 give distances 0, 1 and 2; with
                    // p0=60, p1=30 and p2=10 the weights are 60, 30 and 10. A distance with no
                    // weight gives that tier zero chance.
                    tierMissing = (ushort)Mathf.Abs(KVP.Key - basicRewardTier);
                    if (!probabilityWeights.TryGetValue(tierMissing, out ushort probability))
                        probability = 0; //если нет, то нулю равно.
                    rewardTierProbabilities.Add(KVP.Key, probability);
                }
            }
            //weighted random choice
            var sumWeight = new SortedDictionary<ushort, ushort>();
            // Builds running sums per tier and returns the total. In the example, sumWeight holds
            // 1→60, 2→90 and 3→100, and all_weights is 100.
            ushort all_weights = rewardTierProbabilities.Aggregate((ushort)0, (ushort sum, KeyValuePair<ushort, ushort> kvp) => { sumWeight.Add(kvp.Key, (ushort)(sum + kvp.Value)); return (ushort)(sum + kvp.Value); });
            // The integer Range excludes its upper bound, so the draw is 0 to 99 in the example.
            int randomValue = UnityEngine.Random.Range(0, (int)all_weights);
            {
                // Picks the first tier whose running sum exceeds the draw: 75 picks tier 2 (sum
                // 90). If every weight is zero, the draw is 0, no sum exceeds it, and the default
                // key 0 is used.
                ushort chosenTier = sumWeight.FirstOrDefault((KeyValuePair<ushort, ushort> kvp) => kvp.Value > randomValue).Key;
                return GetRandomItemIdOfTier(chosenTier);
            }
        }

        /// <summary>
        /// Uniform pick of a tier present, then of an item in it. If that gives no id, it scans
        /// tiers from the lowest and returns the first non-empty id, else String.Empty.
        /// </summary>
        private string GetRandomItemId()
        {
            string choice = null;

            // Picks one of the tiers present at random.
            ushort randTier = RewardsWithTiers.Keys.ElementAt(UnityEngine.Random.Range(0, RewardsWithTiers.Count));
            if (RewardsWithTiers[randTier] != null && RewardsWithTiers[randTier].Count > 0)
            {
                int randFromTier = UnityEngine.Random.Range(0, RewardsWithTiers[randTier].Count);

                choice = RewardsWithTiers[randTier][randFromTier];
                if (!String.IsNullOrEmpty(choice))
                    return choice;
            }

            //hack на тот случай, если случайно выбран пустой список. в этом случае - будем брать ближайший по уровню не пустой первый попавшийся список. не пустой - и отлично.
            foreach (List<string> tierItems in RewardsWithTiers.Values)
                if (tierItems != null)
                    for (int j = 0; j < tierItems.Count; j++)
                    {
                        choice = tierItems[j];
                        if (!String.IsNullOrEmpty(choice))
                            return choice;
                    }

            return String.Empty;
        }

        /// <summary>
        /// Falls back to GetRandomItemId when the tier has no entry or the drawn id is empty.
        /// </summary>
        private string GetRandomItemIdOfTier(ushort tier)
        {
            if (!RewardsWithTiers.ContainsKey(tier))
                return GetRandomItemId();

            string choice = RewardsWithTiers[tier][UnityEngine.Random.Range(0, RewardsWithTiers[tier].Count)];
            return (!String.IsNullOrEmpty(choice)) ? choice : GetRandomItemId();
        }

        /// <summary>
        /// Creates the tier's list on first use. A repeated id is stored twice, which raises its
        /// odds within that tier.
        /// </summary>
        public void AddRewardItem(string id, ushort tier)
        {
            if (!RewardsWithTiers.ContainsKey(tier))
                RewardsWithTiers.Add(tier, new List<string>());

            RewardsWithTiers[tier].Add(id);
        }
    }
}
