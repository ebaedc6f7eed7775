/*
 * Serializable data for one game event and for the rewards it grants.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class GameEvent
{
    public ObscuredString id;
    public ObscuredString name;
    public ObscuredString description;
    public Sprite sprite;
    public SO_AISettings[] aiSettings;
    public EventRewardItem[] reward;

    /// <summary>
    /// The plain strings are stored into the ObscuredString fields through implicit conversion.
    /// </summary>
    public GameEvent(string id, string name, string description)
    {
        this.id = id;
        this.name = name;
        this.description = description;
    }
}

[System.Serializable]
public class EventRewardItem
{
    public string description;
    public EventRewardType rewardType;
    public ObscuredInt tier;
    public ObscuredInt amount;
    public Sprite sprite;
    public ChestRarity chestRarity;
    public HeroId heroId;

    /// <summary>
    /// Always builds a CARD reward for the given hero and derives the card count from the tier.
    /// Tiers 0 to 4 give 30, 45, 60, 75 and 90, adding 15 per tier, so tier 2 gives 60. Any other
    /// tier gives 0.
    /// </summary>
    public EventRewardItem(int tier, HeroId heroId)
    {
        this.tier = tier;
        this.heroId = heroId;
        rewardType = EventRewardType.CARD;
        sprite = D_AllStaticDatas.GetHeroCardInfo(heroId).heroSprite;
        switch (tier)
        {
            case 0:
                amount = 30;
                break;
            case 1:
                amount = 45;
                break;
            case 2:
                amount = 60;
                break;
            case 3:
                amount = 75;
                break;
            case 4:
                amount = 90;
                break;
            default:
                amount = 0;
                break;
        }
    }
}
