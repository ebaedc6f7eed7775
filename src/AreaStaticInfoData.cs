/*
 * Static per-area records kept in a ScriptableObject asset. Each entry ties an area id to a
 * sprite, two names and a trophy requirement.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class AreaStaticInfo {
	public AreaId areaId;
	public Sprite areaSprite;
	public ObscuredString areaName;
	public ObscuredString areaTrueName;
    public ObscuredInt throphyRequired;
}

[Serializable]
public class AreaStaticInfoData : ScriptableObject {
	[SerializeField]
	public AreaStaticInfo[] areaStaticInfo;
}
