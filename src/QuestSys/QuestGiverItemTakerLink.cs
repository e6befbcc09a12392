/*
 * Forwards item-taking events from the sibling TaskItemTakerTerminal to every QuestGiverTerminal
 * serving the same quest. At Start it collects those givers by matching quest id. It then makes
 * them display ItemTakenKey whenever valid items are taken, and TaskCompleteKey when the last
 * valid items are taken.
 */
using System.Linq;
using UnityEngine;

namespace QuestSys
{
    [RequireComponent(typeof(TaskItemTakerTerminal))]
    public class QuestGiverItemTakerLink : MonoBehaviour
    {
        [SerializeField] private string ItemTakenKey;
        [SerializeField] private string TaskCompleteKey;

        private Terminal[] giverTerminals;

        private void Start()
        {
            TaskItemTakerTerminal itemTakenTerminal = GetComponent<TaskItemTakerTerminal>();

            string questId = ((IRelatedToQuest)itemTakenTerminal).GetQuestId();
            QuestGiverTerminal[] allQuestGivers = FindObjectsOfType<QuestGiverTerminal>();

            // The matching runs only once, so quest givers that appear after Start are not
            // included.
            giverTerminals = FindObjectsOfType<QuestGiverTerminal>().Where(t => ((IRelatedToQuest)t).GetQuestId() == questId).ToArray();

            itemTakenTerminal.OnTakeValidItems += (Task, List) => SayAll(ItemTakenKey);
            itemTakenTerminal.OnTakeLastValidItems += (Task, List) => SayAll(TaskCompleteKey);
        }

        private void SayAll(string key)
        {
            foreach (var questGiver in giverTerminals)
            {
                questGiver.DisplayMessage(key);
            }
        }
    }
}
