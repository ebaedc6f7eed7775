// Stand-in for the PlayFab.ClientModels inventory types (PlayFab Unity SDK).
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public int? RemainingUses;
    }

    public class GetUserInventoryRequest
    {
    }

    /// <summary>
    /// The SDK result also has VirtualCurrency balances, absent here.
    /// </summary>
    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
    }

    public class ConsumeItemRequest
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    public class ConsumeItemResult
    {
    }
}
