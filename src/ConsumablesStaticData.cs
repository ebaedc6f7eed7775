/*
 * An asset holding a list of consumable definitions. Each entry has display data, type, area,
 * rarity and a numeric cooldown. It also has four optional stat lines, each gated by a bool and
 * stored as text, plus three generic float parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConsumableStaticInfo
{
    public string    consumableName;
    public string    description;
    public Sprite    consumableSprite;

    public ConsumableType    type;
    public AreaId            dimension;
    public ConsumableRarity  rarity;
    public float             cooldown;

    [Header("Activation")]
    public bool   isActivation;
    public string activation;

    [Header("Damage Power")]
    public bool   isDamagePower;
    public string damagePower;

    [Header("Area Of Effect")]
    public bool   isAreaOfEffect;
    public string areaOfEffect;

    /// <summary>
    /// The Cooldown header groups the duration flag and its text, which are separate from the
    /// numeric cooldown field above.
    /// </summary>
    [Header("Cooldown")]
    public bool   isDuration;
    public string duration;

    /// <summary>
    /// These have no fixed meaning here; whatever reads a consumable decides what they mean.
    /// </summary>
    [Header("Parameters")]
    public float variable1;
    public float variable2;
    public float variable3;
}

[Serializable]
public class ConsumablesStaticData : ScriptableObject
{
    public List<ConsumableStaticInfo> Consumables;
}
