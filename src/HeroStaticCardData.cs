/*
 * An asset of static hero card definitions. Each card holds its identity, rarity, type, art,
 * descriptions, base stats, home area, energy cost and special gain rate. The asset also holds a
 * special gain table per hero type and the maximum hero level. Costs and rates use anti-cheat
 * obscured ints, so the plain values are not kept in memory.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class HeroStaticCardInfo
{
    public string       name;
    public HeroId       heroId;

    public HeroRarity   rarity;
    public HeroType     heroType;

    public Sprite       heroSprite;
    public Sprite       energyFrame;

    /// <summary>
    /// TextArea gives these description strings a multi-line box in the inspector.
    /// </summary>
    [TextArea]
    public string       heroDes;
    [TextArea]
    public string       atkDes;
    [TextArea]
    public string       supDes;

    public HeroStats    baseStats;

    public AreaId       belongToDimension;

    public ObscuredInt   energyCost;
    public ObscuredInt   specialGainRate;
}

[Serializable]
public class HeroSpecialGainInfo
{
    public HeroType    heroType;
    public ObscuredInt specialGainRate;
}

[Serializable]
public class HeroStaticCardData : ScriptableObject
{
    [SerializeField]
    public HeroSpecialGainInfo[] heroSpecialGainInfo;

    [SerializeField]
    public ObscuredInt heroMaxLevel;

    [SerializeField]
    public HeroStaticCardInfo[] heroStaticCardInfo;

}
