/*
 * Static chest configuration asset holding rarity weight tables per chest type and a list of chest
 * distributions. Each ChestDistribution describes one chest by area, rarity, type, unlock
 * duration, area name and sprite, and derives its card counts through G_FormulaOne.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class ChestStaticData : ScriptableObject
{
    [Header("Chest Settings")]
    [SerializeField] public ChestTypeRarityPack[] chanceSettings;

    [Header("Chest Distributions")]
    [SerializeField] public ChestDistribution[] chestDistributions;
}

[System.Serializable]
public class ChestDistribution
{
    public string chestName;
    [SerializeField] public AreaId area;
    public ChestRarity rarity;
    public ChestType chestType;

	//unlock time
	public ObscuredDouble unlockDuration;

    /// <summary>
    /// Reads the player level on every call, so the counts change as the player levels up.
    /// </summary>
    public int GetTotalCardNum()
    {
        return G_FormulaOne.GetTotalHeroCardReward(chestType, C_PlayerManager.Instance.PlayerLevel) + 
                                                G_FormulaOne.GetTotalConsCardReward(chestType, C_PlayerManager.Instance.PlayerLevel);
    }

    public int GetHeroCardNum()
    {
        return G_FormulaOne.GetTotalHeroCardReward(chestType, C_PlayerManager.Instance.PlayerLevel);
    }

    public int GetConsCardNum()
    {
        return G_FormulaOne.GetTotalConsCardReward(chestType, C_PlayerManager.Instance.PlayerLevel);
    }

    public ObscuredString areaName;

    public Sprite chestSprite;
}
