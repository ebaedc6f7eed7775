/*
 * Defines the entry classes and ScriptableObject catalogs for four shop sections: chests, gems,
 * gold and promotions. Each catalog asset holds a list of its entries, and each entry keeps its
 * prices and amounts in the anti-cheat library's obscured types. Gem prices are floats, while
 * chest, gold and promotion prices are integers.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// =======================================================================
// CHESTS (CHEST)
// =======================================================================
#region Chest Shop
[System.Serializable]
public class ShopChestInfo
{
    /// <summary>
    /// A chest offer is described by area and rarity together, and nothing here stops two entries
    /// from having the same pair.
    /// </summary>
    public AreaId           areaId;
    public ChestRarity      chestRarity;
    public ObscuredInt      price;
}

[System.Serializable]
public class ShopChestData : ScriptableObject
{
    public List<ShopChestInfo> ShopChest;
}
#endregion

// =======================================================================
// MONEY (GEMS)
// =======================================================================
#region Gem Shop
[System.Serializable]
public class ShopGemInfo
{
    /// <summary>
    /// Gem entries are the only currency entries with an id; gold entries have none.
    /// </summary>
    public ObscuredString       id;
    public Sprite               gemSprite;

    // base Data
    public ObscuredFloat        price;
    public ObscuredInt          gemReceive;
    public ObscuredInt          gemValuePerInstance;
    public ObscuredFloat        gemParticleSpawnRate;

    public ObscuredString       description;
}

[System.Serializable]
public class ShopGemData : ScriptableObject
{
    public List<ShopGemInfo> ShopGems;
}
#endregion

// =======================================================================
// MONEY (GOLD)
// =======================================================================
#region Gold Shop
[System.Serializable]
public class ShopGoldInfo
{
    public Sprite               goldSprite;

    public ObscuredInt          price;
    public ObscuredInt          goldReceive;
    public ObscuredInt          goldValuePerInstance;
    public ObscuredFloat        goldParticleSpawnRate;

    public ObscuredString       description;
}

[System.Serializable]
public class ShopGoldData : ScriptableObject
{
    public List<ShopGoldInfo> ShopGold;
}
#endregion

// =======================================================================
// PROMOTION (SHOP)
// =======================================================================
#region Shop Promotion
[System.Serializable]
public class ShopPromotionInfo
{
    public Sprite               promoItemSprite;

    /// <summary>
    /// Points to a shop item by its string id rather than by a direct object reference.
    /// </summary>
    public ObscuredString       shopItemId;
    public ObscuredInt          price;
    public ObscuredInt          offerPercentage; // out of 100%

    public ObscuredString       description;
}

[System.Serializable]
public class ShopPromotionData : ScriptableObject
{
    /// <summary>
    /// Promotions live in their own asset, separate from the chest, gem and gold catalogs above.
    /// </summary>
    public List<ShopPromotionInfo> ShopPromotions;
}
#endregion
