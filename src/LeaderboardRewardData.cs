/*
 * An asset listing leaderboard rewards. Each has an id, a reward type, a sprite, a description and
 * an amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LeaderboardRewardInfo
{
	public string rewardId;
	public RewardType rewardType;
	public Sprite rewardSprite;
	public string rewardDescription;
	public int rewardAmount;
}

[Serializable]
public class LeaderboardRewardData : ScriptableObject
{
	public List<LeaderboardRewardInfo> leaderboardRewards;
}
