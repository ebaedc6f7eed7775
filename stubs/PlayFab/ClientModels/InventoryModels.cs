// Stand-in for the PlayFab.ClientModels inventory types (PlayFab Unity SDK).
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public int? RemainingUses;
    }

    public class GetUserInventoryRequest : PlayFabRequestCommon
    {
    }

    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
    }

    public class ConsumeItemRequest : PlayFabRequestCommon
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    public class ConsumeItemResult : PlayFabResultCommon
    {
    }
}
