using System.Collections.Generic;

namespace QuestSys
{
    /// <summary>
    /// A building that takes items from its inventory (a fetch terminal), asked by its window.
    /// </summary>
    public interface IBuildingInventoryChecker
    {
        bool CheckInventory(Inventory inventory, out string messageKey, out List<ushort> tiers);
        void ProcessInventory(Inventory inventory, List<ushort> tiers);
        string GetRequiredItemTypeKey();
        string GetDefaultMessageKey();
        bool IsAvailable();
    }
}
