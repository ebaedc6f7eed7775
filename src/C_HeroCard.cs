/*
 * Describes heroes at several stages: CardInfo and DeckInfo list a deck by hero id and level,
 * PlayerAssets gathers one battle participant's deck, consumables and settings, and HeroCard and
 * UnitBattleInfo carry a hero's level and stats. HeroStats holds the four double stats those two
 * share.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class CardInfo {
    public HeroId heroId;
    public ObscuredInt level;
}

[Serializable]
public class DeckInfo {
    public CardInfo[] cards;
}

[Serializable]
public class PlayerAssets {
    public ObscuredString playerName;
    public ControlPanelType controlType;
    public ObscuredInt playerId;
    public ObscuredInt playerLevel;
    public ObscuredInt playerTrophy;
    public DeckInfo playerDeck;
    public List<ConsumablesInfo> consumableInfos;
    public PlayerBattleSettings playerBattleSettings;
    public SO_AISettings aiSettings;
}

[Serializable]
public class HeroCard {
    public HeroId heroId;
    public HeroType type;
    public ObscuredInt level;
    /// <summary>
    /// Plain int, unlike the other numbers here; the ObscuredInt argument converts on assignment.
    /// </summary>
    public int energyCost;
    /// <summary>
    /// Every constructor with stats overwrites this default, so passing null leaves stats null;
    /// only the parameterless one keeps the fresh instance.
    /// </summary>
    public HeroStats stats = new HeroStats();

    public HeroCard(HeroId id, HeroType heroType, ObscuredInt energy, ObscuredInt heroLevel, HeroStats heroStat) {
        this.energyCost = energy;
        this.heroId = id;
        this.type = heroType;
        this.level = heroLevel;
        this.stats = heroStat;
    }

    /// <summary>
    /// energyCost stays 0 with this overload.
    /// </summary>
    public HeroCard(HeroId id, HeroType heroType, ObscuredInt heroLevel, HeroStats heroStat) {
        this.heroId = id;
        this.type = heroType;
        this.level = heroLevel;
        this.stats = heroStat;
    }

    public HeroCard() { }
}

[Serializable]
public class UnitBattleInfo {
    public HeroId heroId;
    public ObscuredInt level;
    public HeroStats stats = new HeroStats();
}

[Serializable]
public class HeroStats {
    public ObscuredDouble health;
    public ObscuredDouble maxHealth;
    public ObscuredDouble damage;
    public ObscuredDouble speed;
}
