/*
 * An asset of upgrade cost entries, each keyed by a hero rarity and a level.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroStaticUpgradeInfo
{
    public HeroRarity   rarity;
    public int          cost;
    public int          level;
}

[Serializable]
public class HeroStaticUpgradeData : ScriptableObject
{
    [SerializeField]
    public HeroStaticUpgradeInfo[] heroStaticUpgradeInfo;
}
