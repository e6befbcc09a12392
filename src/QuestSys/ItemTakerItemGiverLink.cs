/*
 * Connects a TaskItemTakerTerminal to the QuestRewardGiver that has the same task id. When the
 * taker reports valid items for a task, the giver drops one reward item per reported tier. The
 * taker is resolved in Start, and its task id is copied then. The giver is searched for lazily on
 * the first reward, and this component disables itself if no giver matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuestSys
{
    [RequireComponent(typeof(TaskItemTakerTerminal))]
    public class ItemTakerItemGiverLink : MonoBehaviour
    {
        [SerializeField] private string m_taskId;
        [SerializeField] TaskItemTakerTerminal Taker;
        [SerializeField] QuestRewardGiver Giver;

        void Start()
        {
            // This runs before subscribing because it also copies the task id that the giver
            // search needs later.
            GetTaker();

            Taker.OnTakeValidItems += GiveItemsOfTask;
        }

        void OnDestroy()
        {
            // Unsubscribing stops the taker from calling back into a destroyed component.
            if (Taker != null)
            {
                 Taker.OnTakeValidItems -= GiveItemsOfTask;
            }
        }

        /// <summary>
        /// Does nothing if no giver can be found. Otherwise it drops each computed item id, in the
        /// order of the tiers.
        /// </summary>
        private void GiveItemsOfTask(Task task, List<ushort> tiers)
        {
            if (!LinkExists())
            { return; }

            var items = CalculateReward(task, tiers);
            if (items != null)
            {
                foreach (var item in items)
                {
                    Giver.DropItem(item);
                }
            }
        }

        private IEnumerable<string> CalculateReward(Task task, List<ushort> tiers)
        {
            // Returns null when there are no tiers or the task has no reward, and the caller then
            // skips dropping.
            if (tiers == null || tiers.Count == 0) { return null; }
            if (task.Reward == null) { return null; }

            // One item id per tier, so tiers [1, 2] yield two ids. The sequence is lazy, so
            // GetRewardItemId runs while GiveItemsOfTask iterates it.
            return tiers.Select(task.Reward.GetRewardItemId);
        }

        private bool LinkExists()
        {
            return Taker != null && TryGetGiver();
        }

        private void GetTaker()
        {
            if (Taker == null)
            {
                // Falls back to the component on this object, which RequireComponent ensures is
                // present.
                Taker = GetComponent<TaskItemTakerTerminal>();
            }

            if (Taker != null)
            {
                m_taskId = Taker.GetTaskId();
            }
        }

        private bool TryGetGiver()
        {
            if (Giver == null)
            {
                // A giver assigned in the inspector is used as is. Otherwise the search covers
                // every child of the root, including inactive ones, and takes the first giver
                // whose task id equals m_taskId.
                Giver = transform.root.GetComponentsInChildren<QuestRewardGiver>(true).FirstOrDefault(o => o.GetTaskId() == m_taskId);
            }

            if (Giver == null)
            {
                Debug.LogError("No QuestRewardGiver found.");
                this.enabled = false;
                return false;
            }

            return true;
        }
    }
}
