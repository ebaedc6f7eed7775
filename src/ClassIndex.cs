/*
 * Serializable data holders: rarity-to-value pairs, grouped per chest type, and consumable setup
 * parameters, where two subclasses add fields to three generic floats. The numbers use the
 * anti-cheat library's obscured types, which keep values encoded in memory.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroRaritySet
{
    public HeroRarityIntPack[] packs;
}

public class ConsumableRaritySet
{
    public ConsumableRarityIntPack[] packs;
}

[System.Serializable]
public class ChestTypeRarityPack
{
    public ChestType chestType;
    public HeroRarityIntPack[] heroPack;
    public ConsumableRarityIntPack[] consumablePack;
}

[System.Serializable]
public class HeroRarityIntPack
{
    public HeroRarity heroRarity;
    /// <summary>
    /// This is read and written like an int but is kept encoded in memory.
    /// </summary>
    public ObscuredInt value;
}

[System.Serializable]
public class ConsumableRarityIntPack
{
    public ConsumableRarity consRarity;
    public ObscuredInt value;
}

[System.Serializable]
public class UndyingHeroInitInfo : ConsumableInitInfo
{
    public List<HeroId> allHeroesInHand;
    public ObscuredInt platformId;
    public ObscuredInt[] heroId;
    public ObscuredInt[] heroLevel;
}

[System.Serializable]
public class CallingCardInitInfo : ConsumableInitInfo
{
    public CallingUnitType unitType;
}

[System.Serializable]
public class ConsumableInitInfo
{
    public ObscuredFloat var1;
    public ObscuredFloat var2;
    public ObscuredFloat var3;
}
