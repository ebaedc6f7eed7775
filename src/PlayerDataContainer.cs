using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Crown chest state: the count of collected crowns, whether collecting is allowed, and whether its
/// timer may start.
/// </summary>
[System.Serializable]
public class PD_CrownChest
{
    #region FIELD
    public int crownCounter;
    public bool canCollectCrown;
    public bool canStartTimer;
    #endregion
}

[System.Serializable]
public class PD_ChestOwned
{
    #region FIELD
    public List<PD_OwnedChestInfo> allOwnedChest = new List<PD_OwnedChestInfo>();
    #endregion
}

/// <summary>
/// A chest held in a slot. timeStamp is stored as a string and is compared by whatever code parses
/// it.
/// </summary>
[System.Serializable]
public class PD_OwnedChestInfo
{


    #region FIELD
    //when did the chest earned
    public string timeStamp;

    //what type of chest is this
    public ChestRarity chestRarity;

    //from what arena
    public AreaId areaId;

    //what slot is it in?
    public ChestSlotId slotId;

    #endregion

    #region CONSTRUCTOR

    /// <summary>
    /// Full constructor of class PD_OwnedChestInfo for owned chests.
    /// </summary>
    /// <param name="timeStamp">current time when the info was made.</param>
    /// <param name="chestRarity">Level of rarity.</param>
    /// <param name="areaId">Of what arena this coming from.</param>
    /// <param name="slotId">In what chest inventory location.</param>
    public PD_OwnedChestInfo(string timeStamp, ChestRarity chestRarity, AreaId areaId, ChestSlotId slotId)
    {
        this.timeStamp = timeStamp;
        this.chestRarity = chestRarity;
        this.areaId = areaId;
        this.slotId = slotId;
    }

    /// <summary>
    /// Constructor without timestamp for pattern info like in chest displayer.
    /// </summary>
    /// <param name="chestRarity">Level of rarity.</param>
    /// <param name="areaId">Of what arena this coming from.</param>
    /// <param name="slotId">In what chest inventory location.</param>
    public PD_OwnedChestInfo(ChestRarity chestRarity, AreaId areaId, ChestSlotId slotId)
    {
        // timeStamp stays null for objects made with this constructor.
        this.chestRarity = chestRarity;
        this.areaId = areaId;
        this.slotId = slotId;
    }

    /// <summary>
    /// Constructor without timestamp and chest slot id.
    /// </summary>
    /// <param name="chestRarity">Level of rarity.</param>
    /// <param name="areaId">Of what arena this coming from.</param>
    public PD_OwnedChestInfo(ChestRarity chestRarity, AreaId areaId)
    {
        // slotId keeps the enum's default value.
        this.chestRarity = chestRarity;
        this.areaId = areaId;
    }
    #endregion
}
