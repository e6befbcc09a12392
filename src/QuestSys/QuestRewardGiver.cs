/*
 * Throws a single item of the given id from a point above and ahead of this object, with a small
 * random push. Also exposes the configured task id.
 */
using UnityEngine;

namespace QuestSys
{ 
	public class QuestRewardGiver : MonoBehaviour, IRelatedToTask
	{
		[SerializeField] private string taskId;

		public void DropItem( string itemId )
		{
			// x is in [-0.25, 0.25] and z is in [0.25, 0.35], so the item always moves forward and
			// drifts sideways a little.
			Vector3 randomForce = new Vector3(Random.Range(-0.25f, 0.25f), 0, Random.Range(0.25f, 0.35f));
			Item newItem = new Item( itemId, 1 );
			Vector3 delta = new Vector3( 0, 0.5f, 0.5f );
			ItemModel.Throw( newItem, transform.position + delta, randomForce, null, false );
		}

        public string GetTaskId()
        {
            return taskId;
        }
    }
}
