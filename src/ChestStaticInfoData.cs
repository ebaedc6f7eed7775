/*
 * An asset of chest records. Each record pairs a rarity and an area with an unlock duration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ChestStaticInfo
{
	public ChestRarity chestRarity;
    public AreaId areaId;
    public double unlockDuration;
}

[Serializable]
public class ChestStaticInfoData : ScriptableObject
{
	[SerializeField]
	public ChestStaticInfo[] chestStaticInfo;
}
