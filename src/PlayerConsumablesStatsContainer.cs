/*
 * Serializable consumable inventory: a list of per-type amount and unlock entries, plus the
 * currently selected type, which starts as NO_CONSUMABLE.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PD_Consumables
{
    #region FIELD

    public List<ConsumablesInfo> consumablesList = new List<ConsumablesInfo>();

    public ConsumableType currentConsumable = ConsumableType.NO_CONSUMABLE;

    #endregion

    #region METHOD

    /// <summary>
    /// Scans in order for the first entry of the type; if none exists it appends a locked entry
    /// with amount 0. It never returns null, and later calls find the added entry instead of adding
    /// another.
    /// </summary>
    public ConsumablesInfo GetInfo( ConsumableType consumableId )
    {
        foreach ( ConsumablesInfo info in consumablesList )
        {
            if ( info.consumableType == consumableId )
            {
                return info;
            }
        }

        //still not yet assigned to consumablesList -> create new
        ConsumablesInfo consumable = new ConsumablesInfo(consumableId, 0, false);
        consumablesList.Add(consumable);
        return consumable;
    }
    #endregion
}

[System.Serializable]
public class ConsumablesInfo
{
    public ConsumableType consumableType;
    public int consumableAmount;
    public bool consumableUnlock;

    public ConsumablesInfo ( ConsumableType type, int amount, bool unlocked )
    {
        consumableType = type;
        consumableAmount = amount;
        consumableUnlock = unlocked;
    }
}
