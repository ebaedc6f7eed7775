/*
 * Declares the serializable containers for a player's saved state: name, gold, gems, trophies and
 * experience counters, plus the owned heroes, the deck as a list of hero ids, owned chests, a
 * crown chest and consumables. Each collection sits in its own small wrapper class holding a
 * single array.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

#region Deck Collection

[Serializable]
public class HeroesPack {
    public HeroId[] heroes;
}
[Serializable]
public class HeroCollectionData {
    public PD_HeroData[] heroCollections;
}
#endregion

#region Chest Collection
[Serializable]
public class ChestCollectionData {
    public PD_OwnedChestInfo[] chestCollections;
}
#endregion

#region Consumable Collection
[Serializable]
public class ConsumablesCollectionData {
    public ConsumablesInfo[] consumablesCollections;
}
#endregion

#region PlayerData
[Serializable]
public class PlayerDataContainer {
    public ObscuredString playerName;
    public ObscuredInt playerGold;
    public ObscuredInt playerGems;
    public ObscuredInt playerTrophies;
    public ObscuredInt playerExperience;
    public HeroCollectionData heroCollection;
    public HeroesPack playerDeck;
    public ChestCollectionData chestCollection;
    public PD_CrownChest crownChest;
    public ConsumablesCollectionData consumableCollection;
}
#endregion
