/*
 * Tuning assets for computer opponents. SO_AISettings holds the wait times and per-tick counts for
 * energy gain, card play and bullet distribution, and the delays for special readiness. It also
 * holds a name pool, a level and a deck. SO_AIStaticData groups these profiles into tiers, each
 * tagged with a minimum trophy value, next to a single random range value. Most numbers use
 * obscured types from the anti-cheat library.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class SO_AISettings: ScriptableObject
{
    [Header("AI Settings")]

    [Header("[Energy Gain]")]
    public TimeframeMMInt[] energyGainCountPerTick;
    public ObscuredFloat    energyGainWaitTime;

    [Header("[Play Card]")]
    public TimeframeFloat[] playCardWaitTime;

    [Header("[Distribute Bullet]")]
    public ObscuredInt      distributeBulletMinCountPerTick;
    public ObscuredInt      distributeBulletMaxCountPerTick;
    public TimeframeFloat[] distributeBulletWaitTime;

    [Header("[Distribute Special Bullet]")]
    public ObscuredInt      distributeSpecialBulletCountPerTick;
    public ObscuredFloat    distributeSpecialBulletWaitTime;

    [Header("[Check Special Ready]")]
    public ObscuredFloat    checkSpecialReadyWaitTime;
    /// <summary>
    /// These two values are the bounds of a delay range; how it is sampled is left to whatever
    /// reads this asset.
    /// </summary>
    public ObscuredFloat    specialReadyDelayMin;
    public ObscuredFloat    specialReadyDelayMax;

    [Header("[Battle Data]")]
    public string[]     aiNamePool;
    public ObscuredInt  aiLevel;
    public DeckInfo     aiDeck;
}

/// <summary>
/// A tier groups several AI profiles under one minimum trophy value.
/// </summary>
[Serializable]
public class AiProfilesPack
{
    public int minTrophyRange;
    public SO_AISettings[] aiSettings;
}

public class SO_AIStaticData : ScriptableObject
{
    public int aiTrophyRandomRange;
    public AiProfilesPack[] aiTiers;
}
