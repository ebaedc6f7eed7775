/*
 * Plain data that pairs a reward sprite with its count.
 */
using UnityEngine;

public class OpenChestRewardPack
{
    public Sprite rewardSprite;
    public int rewardCount;
}
