/*
 * Loads the game's fixed data tables from Resources into static fields, once, and offers static
 * lookups over them. InitializeStaticData fills every field and builds a HeroId-keyed dictionary
 * for hero cards. Many getters call it lazily, but others read the fields directly and so need it
 * to have run first. Most lookups scan an asset's list in order and return the first match,
 * falling back to null, 0, -1 or black. Translation getters only build I2 localization keys from
 * enum names and fixed terms. A hard-coded 180-step chest rarity cycle, experience and level
 * arithmetic, and trophy-based AI tier picking sit alongside, plus a small serializable pair of
 * leaderboard reward ids.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Purely static: every field and method is shared process-wide, so there is one cache for the
/// whole game and nothing to construct.
/// </summary>
public class D_AllStaticDatas
{
    /// <summary>
    /// Set only as the final step of InitializeStaticData, so a load that throws partway leaves it
    /// false and the next lazy call runs the whole load again with a fresh dictionary.
    /// </summary>
    private static bool _initialized;

    /// <summary>
    /// Index over _loadedCardData built at load; GetHeroDataTranslation, GetHeroesInfoByDimension
    /// and UnitSpecialGainRate ignore it and scan the array instead.
    /// </summary>
    private static Dictionary<HeroId, HeroStaticCardInfo> _heroDataDict;
    private static LeaderboardRewardData _leaderboardRewardData;
    private static ShopGemData _shopGemData;
    private static ShopGoldData _shopGoldData;
    private static ShopChestData _shopChestData;
    private static ShopPromotionData _shopPromotionData;
    private static UnitLoadPathData _unitPrefabLoadPathData;
    private static ConsumablesStaticData _consumableStaticData;
    private static SO_ConsumableLoadPathData _consumablePrefabLoadPathData;
    private static AreaStaticInfoData _areaData;
    private static ChestStaticData _loadedChestData;
    private static ColorCodePairingData _colorCodePairingData;
    private static SO_CallingUnitLoadPathData _callingUnitLoadPathData;
    private static SO_AreaAssetsLoadPathData _areaAssetsLoadPathData;
    private static SO_TutorialDataLoadPathData _tutorialDataLoadPathData;
    private static SO_PlayerExpData _playerExpStaticData;
    private static SO_AIStaticData _aiStaticData;
    private static HeroStaticCardData _loadedCardData;
    private static SO_StarShinerPrefabData _starShinerPrefabData;
    private static MatchHintStaticData _matchmakingHintsData;

    /// <summary>
    /// Backed by _shopResetTime, which starts at 60 and is never reassigned in this class.
    /// </summary>
    public static int ShopCardResetTime { get { return _shopResetTime; } }

    public static void InitializeStaticData()
    {
        // Makes repeated calls cheap no-ops, which is what lets each getter call this
        // unconditionally before touching the fields.
        if (_initialized)
            return;

        // Paths are relative to a Resources folder; Resources.Load yields null when nothing of
        // that type is found there, and the hero loop below would then fail.
        _loadedCardData = Resources.Load<HeroStaticCardData>("99_StaticDatas/HeroStaticCardData");
        _heroDataDict = new Dictionary<HeroId, HeroStaticCardInfo>();

        foreach (HeroStaticCardInfo heroInfo in _loadedCardData.heroStaticCardInfo)
        {
            // Dictionary.Add throws on a repeated heroId, so each hero id must appear once in the
            // card data or initialization aborts here.
            _heroDataDict.Add(heroInfo.heroId, heroInfo);
        }

        _leaderboardRewardData = Resources.Load<LeaderboardRewardData>("99_StaticDatas/LeaderboardRewardStaticData");
        _shopGemData = Resources.Load<ShopGemData>("99_StaticDatas/ShopGemsData");
        _shopGoldData = Resources.Load<ShopGoldData>("99_StaticDatas/ShopGoldData");
        _shopChestData = Resources.Load<ShopChestData>("99_StaticDatas/ShopChestData");
        _shopPromotionData = Resources.Load<ShopPromotionData>("99_StaticDatas/ShopPromotionalData");
        _loadedChestData = Resources.Load<ChestStaticData>("99_StaticDatas/ChestStaticData");
        _consumableStaticData = Resources.Load<ConsumablesStaticData>("99_StaticDatas/ConsumablesStaticData");
        _areaData = Resources.Load<AreaStaticInfoData>("99_StaticDatas/AreaStaticInfo");
        _unitPrefabLoadPathData = Resources.Load<UnitLoadPathData>("99_StaticDatas/UnitPrefabLoadPathData");
        _consumablePrefabLoadPathData = Resources.Load<SO_ConsumableLoadPathData>("99_StaticDatas/ConsumablePrefabLoadPathData");
        _colorCodePairingData = Resources.Load<ColorCodePairingData>("99_StaticDatas/ColorCodePairingData");
        _callingUnitLoadPathData = Resources.Load<SO_CallingUnitLoadPathData>("99_StaticDatas/CallingUnitLoadPathData");
        _tutorialDataLoadPathData = Resources.Load<SO_TutorialDataLoadPathData>("99_StaticDatas/TutorialDataLoadPathData");
        _areaAssetsLoadPathData = Resources.Load<SO_AreaAssetsLoadPathData>("99_StaticDatas/AreaAssetsLoadPathData");
        _playerExpStaticData = Resources.Load<SO_PlayerExpData>("99_StaticDatas/PlayerExpStaticData");
        _aiStaticData = Resources.Load<SO_AIStaticData>("99_StaticDatas/AIStaticData");
        _starShinerPrefabData = Resources.Load<SO_StarShinerPrefabData>("99_StaticDatas/StarShinerPrefabData");
        _matchmakingHintsData = Resources.Load<MatchHintStaticData>("99_StaticDatas/MatchHintStaticData");

        // Set only after every load has run, so a getter never sees the flag true with fields
        // still unassigned.
        _initialized = true;
    }

    #region Leaderboard Rewards Datas Getter
    /// <summary>
    /// Does not initialize on its own; InitializeStaticData must already have run. Returns the
    /// asset's own list, so caller edits change it for everyone.
    /// </summary>
    public static List<LeaderboardRewardInfo> GetAllLeaderboardRewardData()
    {
        return _leaderboardRewardData.leaderboardRewards;
    }

    /// <summary>
    /// Linear search by exact, case-sensitive string match; the first entry with that rewardId
    /// wins, and no match logs a warning and yields null.
    /// </summary>
    public static LeaderboardRewardInfo GetLeaderboardRewardInfo(string _id)
    {
        for (int i = 0; i < _leaderboardRewardData.leaderboardRewards.Count; i++)
        {
            if (_leaderboardRewardData.leaderboardRewards[i].rewardId == _id)
                return _leaderboardRewardData.leaderboardRewards[i];
        }

        Debug.LogWarning("No id of this leaderboard reward found...");
        return null;
    }
    #endregion

    #region Hero Datas Getter
    /// <summary>
    /// Dictionary lookup, so a missing id gives null rather than an exception.
    /// </summary>
    public static HeroStaticCardInfo GetHeroCardInfo(HeroId heroId)
    {
        if (!_initialized)
            InitializeStaticData();

        if (_heroDataDict.ContainsKey(heroId))
            return _heroDataDict[heroId];

        return null;
    }

    /// <summary>
    /// Returns the first entry whose type matches, or null when none does.
    /// </summary>
    public static ConsumableStaticInfo GetConsumableStaticInfo(ConsumableType consumableId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (ConsumableStaticInfo consumableInfo in _consumableStaticData.Consumables)
        {
            if (consumableInfo.type == consumableId)
            {
                return consumableInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Needs prior initialization, since it reads _consumableStaticData directly.
    /// </summary>
    public static List<ConsumableStaticInfo> GetAllConsumablesInfo()
    {
        return _consumableStaticData.Consumables;
    }

    /// <summary>
    /// Counts dictionary entries, which equals the card array length because duplicate ids cannot
    /// get past Add.
    /// </summary>
    public static int AllStaticHeroCount()
    {
        if (!_initialized)
            InitializeStaticData();

        return _heroDataDict.Count;
    }

    /// <summary>
    /// Hands back the cached dictionary itself, not a copy, so any caller that adds or removes
    /// entries changes every later hero lookup.
    /// </summary>
    public static Dictionary<HeroId, HeroStaticCardInfo> GetAllHeroCardInfo()
    {
        if (!_initialized)
            InitializeStaticData();

        return _heroDataDict;
    }

    /// <summary>
    /// First entry whose unitId matches wins; null when the hero has no load path entry.
    /// </summary>
    public static string GetUnitPrefabLoadPath(HeroId unitId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (UnitLoadPath loadPath in _unitPrefabLoadPathData.unitLoadPaths)
        {
            if (unitId == loadPath.unitId)
            {
                return loadPath.assetLoadPath;
            }
        }

        return null;
    }

    /// <summary>
    /// whatData selects the term: 0 name, 1 description, 2 attack text, 3 defence text; any other
    /// value falls to the default label and gives the name. The loop only confirms the hero exists
    /// in the card data, then builds a key such as "Hero/&lt;HeroId name&gt;/AtkDesc" for whatData
    /// 2; an unknown hero returns null without querying localization.
    /// </summary>
    public static string GetHeroDataTranslation(HeroId whichHeroId, int whatData)
    {
        if (!_initialized)
            InitializeStaticData();

        string term;

        switch (whatData) // Name=0, Desc=1, AtkDesc=2, DefDesc=3
        {
            default:
            case 0:
                term = "HeroName";
                break;

            case 1:
                term = "HeroDesc";
                break;

            case 2:
                term = "AtkDesc";
                break;

            case 3:
                term = "DefDesc";
                break;
        }

        foreach (HeroStaticCardInfo data in _loadedCardData.heroStaticCardInfo)
        {
            if (whichHeroId == data.heroId)
            {
                return I2.Loc.ScriptLocalization.Get("Hero/" + whichHeroId + "/" + term);
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the card asset directly, so InitializeStaticData must have run first.
    /// </summary>
    public static int GetHeroMaxLevel()
    {
        return _loadedCardData.heroMaxLevel;
    }
    #endregion

    #region Consumable Datas Getter

    /// <summary>
    /// Shares its search with GetConsumableCardPrefabLoadPath over the same list; this one returns
    /// the in-world object prefab path of the first matching entry.
    /// </summary>
    public static string GetConsumableObjectPrefabLoadPath(ConsumableType consumableId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (ConsumableLoadPath loadPath in _consumablePrefabLoadPathData.consumableLoadPaths)
        {
            if (consumableId == loadPath.consumableId)
            {
                return loadPath.objectPrefabLoadPath;
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as the object path getter, but returns the card prefab path field.
    /// </summary>
    public static string GetConsumableCardPrefabLoadPath(ConsumableType consumableId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (ConsumableLoadPath loadPath in _consumablePrefabLoadPathData.consumableLoadPaths)
        {
            if (consumableId == loadPath.consumableId)
            {
                return loadPath.cardPrefabLoadPath;
            }
        }

        return null;
    }

    /// <summary>
    /// whatData 0 to 5 picks Name, Desc, Activation, DmgPow, AoE or Cooldown; any other value gives
    /// Name. For whatData 5 the key is "Consumables/&lt;ConsumableType name&gt;/Cooldown", produced
    /// only if that type exists in the consumable list; otherwise null.
    /// </summary>
    public static string GetConsumableDataTranslation(ConsumableType consumableId, int whatData)
    {
        if (!_initialized)
            InitializeStaticData();

        string term;

        switch (whatData) // Name=0, Desc=1, Activation=2, DmgPow=3, AoE=4, Cooldown=5
        {
            default:
            case 0:
                term = "Name";
                break;

            case 1:
                term = "Desc";
                break;

            case 2:
                term = "Activation";
                break;

            case 3:
                term = "DmgPow";
                break;

            case 4:
                term = "AoE";
                break;

            case 5:
                term = "Cooldown";
                break;
        }

        foreach (ConsumableStaticInfo data in _consumableStaticData.Consumables)
        {
            if (data.type == consumableId)
            {
                return I2.Loc.ScriptLocalization.Get("Consumables/" + consumableId + "/" + term);
            }
        }

        return null;
    }
    #endregion

    #region Shops Datas Getter

    /// <summary>
    /// Read through ShopCardResetTime; defined here beside the shop getters but initialized when
    /// the type loads, independent of InitializeStaticData.
    /// </summary>
    private static int _shopResetTime = 60;

    /// <summary>
    /// The four shop getters return the assets' own lists without initializing;
    /// InitializeStaticData must already have run.
    /// </summary>
    public static List<ShopGemInfo> GetAllShopGemData()
    {
        return _shopGemData.ShopGems;
    }

    public static List<ShopGoldInfo> GetAllShopGoldData()
    {
        return _shopGoldData.ShopGold;
    }

    public static List<ShopChestInfo> GetAllShopChestData()
    {
        return _shopChestData.ShopChest;
    }

    public static List<ShopPromotionInfo> GetAllShopPromotionData()
    {
        return _shopPromotionData.ShopPromotions;
    }
    #endregion

    #region Chests Datas Getter
    /// <summary>
    /// Matches on both rarity and area. A missing pair returns 0.0, which callers cannot tell apart
    /// from a real zero duration.
    /// </summary>
    public static double GetThisChestUnlockDura(ChestRarity chestRarity, AreaId chestArea)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (ChestDistribution data in _loadedChestData.chestDistributions)
        {
            if (chestRarity == data.rarity && chestArea == data.area)
            {
                return data.unlockDuration;
            }
        }

        return 0.0;
    }

    /// <summary>
    /// Same rarity-and-area match as the unlock duration getter, returning the whole entry or null.
    /// </summary>
    public static ChestDistribution GetThisChestStaticData(ChestRarity chestRarity, AreaId areaId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (ChestDistribution data in _loadedChestData.chestDistributions)
        {
            if (chestRarity == data.rarity && areaId == data.area)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the asset object itself and does not initialize.
    /// </summary>
    public static ChestStaticData GetAllChestStaticData()
    {
        return _loadedChestData;
    }

    /// <summary>
    /// First entry matching both rarity and area supplies the sprite; null if none matches.
    /// </summary>
    public static Sprite GetChestSprite(ChestRarity rarity, AreaId areaId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (ChestDistribution data in _loadedChestData.chestDistributions)
        {
            if (rarity == data.rarity && areaId == data.area)
            {
                return data.chestSprite;
            }
        }

        return null;
    }

    /// <summary>
    /// Every pack whose chestType matches is searched in turn for the hero rarity; -1 means no pack
    /// of that type lists it. Does not initialize first.
    /// </summary>
    public static int GetHeroChestRarityChance(ChestType type, HeroRarity rarity)
    {
        foreach (ChestTypeRarityPack pack in _loadedChestData.chanceSettings)
        {
            if (type == pack.chestType)
            {
                foreach (HeroRarityIntPack rPack in pack.heroPack)
                {
                    if (rarity == rPack.heroRarity)
                    {
                        return rPack.value;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Same nested search as the hero version but over consumable rarity packs; -1 when nothing
    /// matches.
    /// </summary>
    public static int GetConsChestRarityChance(ChestType type, ConsumableRarity rarity)
    {
        foreach (ChestTypeRarityPack pack in _loadedChestData.chanceSettings)
        {
            if (type == pack.chestType)
            {
                foreach (ConsumableRarityIntPack rPack in pack.consumablePack)
                {
                    if (rarity == rPack.consRarity)
                    {
                        return rPack.value;
                    }
                }
            }
        }

        return -1;
    }
    #endregion

    #region Dimension Datas Getter
    private static List<HeroId> _dimensionHeroes_One;
    private static List<HeroId> _dimensionHeroes_Two;
    private static List<HeroId> _dimensionHeroes_Three;

    /// <summary>
    /// Inclusive of lower dimensions: a hero is kept when its belongToDimension lies from 0 up to
    /// and including the given one, so asking for a higher dimension also returns every earlier
    /// one. A non-null rarity adds an exact rarity match. A new list is built on each call.
    /// </summary>
    public static List<HeroStaticCardInfo> GetHeroesInfoByDimension(AreaId dimension, HeroRarity? rarity = null)
    {
        if (!_initialized)
            InitializeStaticData();

        List<HeroStaticCardInfo> allHeroCardInfo = new List<HeroStaticCardInfo>();

        foreach (HeroStaticCardInfo data in _loadedCardData.heroStaticCardInfo)
        {
            if (rarity == null)
            {
                if (data.belongToDimension >= 0 && data.belongToDimension <= dimension)
                {
                    allHeroCardInfo.Add(data);
                }
            }
            else
            {
                if (data.belongToDimension >= 0 && data.belongToDimension <= dimension && data.rarity == rarity.Value)
                {
                    allHeroCardInfo.Add(data);
                }
            }
            
        }

        return allHeroCardInfo;
    }

    /// <summary>
    /// Same cumulative filter as the hero version but without the lower bound of 0, and without
    /// lazy initialization.
    /// </summary>
    public static List<ConsumableStaticInfo> GetConsInfoByDimension(AreaId dimension, ConsumableRarity? rarity = null)
    {
        List<ConsumableStaticInfo> allConsInfo = new List<ConsumableStaticInfo>();

        foreach (ConsumableStaticInfo data in _consumableStaticData.Consumables)
        {
            if (rarity == null)
            {
                if (data.dimension <= dimension)
                {
                    allConsInfo.Add(data);
                }
            }
            else
            {
                if (data.dimension <= dimension && data.rarity == rarity.Value)
                {
                    allConsInfo.Add(data);
                }
            }
        }

        return allConsInfo;
    }
    #endregion

    #region Chest Datas Getter
    /// <summary>
    /// Fixed 180-step rarity sequence read by position; the trailing ordinals count from 1 while
    /// the index counts from 0, so cycle 0 is the 1st entry (COMMON) and cycle 5 is the 6th (EPIC).
    /// </summary>
    private static ChestRarity[] _chestCycle = new ChestRarity[]
    {
        ChestRarity.COMMON,     //1st
        ChestRarity.COMMON,     //2nd
        ChestRarity.RARE,       //3rd
        ChestRarity.COMMON,     //4th
        ChestRarity.COMMON,     //5th
        ChestRarity.EPIC,       //6th
        ChestRarity.COMMON,     //7th
        ChestRarity.RARE,       //8th
        ChestRarity.COMMON,     //9th
        ChestRarity.COMMON,     //10th
        ChestRarity.COMMON,     //11th
        ChestRarity.RARE,       //12th
        ChestRarity.COMMON,     //13th
        ChestRarity.COMMON,     //14th
        ChestRarity.COMMON,     //15th
        ChestRarity.RARE,       //16th
        ChestRarity.COMMON,     //17th
        ChestRarity.COMMON,     //18th
        ChestRarity.COMMON,     //19th
        ChestRarity.COMMON,     //20th
        ChestRarity.COMMON,     //21th
        ChestRarity.COMMON,     //22th
        ChestRarity.RARE,       //23th
        ChestRarity.EPIC,       //24th
        ChestRarity.COMMON,     //25th
        ChestRarity.COMMON,     //26th
        ChestRarity.COMMON,     //27th
        ChestRarity.RARE,       //28th
        ChestRarity.COMMON,     //29th
        ChestRarity.COMMON,     //30th
        ChestRarity.COMMON,     //31th
        ChestRarity.RARE,       //32th
        ChestRarity.COMMON,     //33th
        ChestRarity.COMMON,     //34th
        ChestRarity.COMMON,     //35th
        ChestRarity.COMMON,     //36th
        ChestRarity.COMMON,     //37th
        ChestRarity.COMMON,     //38th
        ChestRarity.RARE,       //39th
        ChestRarity.COMMON,     //40th
        ChestRarity.COMMON,     //41th
        ChestRarity.COMMON,     //42th
        ChestRarity.RARE,       //43th
        ChestRarity.COMMON,     //44th
        ChestRarity.EPIC,       //45th
        ChestRarity.COMMON,     //46th
        ChestRarity.COMMON,     //47th
        ChestRarity.RARE,       //48th
        ChestRarity.COMMON,     //49th
        ChestRarity.COMMON,     //50th
        ChestRarity.COMMON,     //51th
        ChestRarity.RARE,       //52th
        ChestRarity.COMMON,     //53th
        ChestRarity.COMMON,     //54th
        ChestRarity.COMMON,     //55th
        ChestRarity.RARE,       //56th
        ChestRarity.COMMON,     //57th
        ChestRarity.COMMON,     //58th
        ChestRarity.COMMON,     //59th
        ChestRarity.COMMON,     //60th
        ChestRarity.COMMON,     //61th
        ChestRarity.COMMON,     //62th
        ChestRarity.RARE,       //63th
        ChestRarity.COMMON,     //64th
        ChestRarity.COMMON,     //65th
        ChestRarity.COMMON,     //66th
        ChestRarity.COMMON,     //67th
        ChestRarity.RARE,       //68th
        ChestRarity.EPIC,       //69th
        ChestRarity.COMMON,     //70th
        ChestRarity.COMMON,     //71th
        ChestRarity.RARE,       //72th
        ChestRarity.COMMON,     //73th
        ChestRarity.COMMON,     //74th
        ChestRarity.COMMON,     //75th
        ChestRarity.COMMON,     //76th
        ChestRarity.COMMON,     //77th
        ChestRarity.COMMON,     //78th
        ChestRarity.COMMON,     //79th
        ChestRarity.RARE,       //80th
        ChestRarity.COMMON,     //81th
        ChestRarity.COMMON,     //82th
        ChestRarity.RARE,       //83th
        ChestRarity.COMMON,     //84th
        ChestRarity.COMMON,     //85th
        ChestRarity.EPIC,       //86th
        ChestRarity.COMMON,     //87th
        ChestRarity.RARE,       //88th
        ChestRarity.COMMON,     //89th
        ChestRarity.COMMON,     //90th
        ChestRarity.COMMON,     //91th
        ChestRarity.RARE,       //92th
        ChestRarity.COMMON,     //93th
        ChestRarity.COMMON,     //94th
        ChestRarity.RARE,       //95th
        ChestRarity.COMMON,     //96th
        ChestRarity.COMMON,     //97th
        ChestRarity.COMMON,     //98th
        ChestRarity.COMMON,     //99th
        ChestRarity.COMMON,     //100th
        ChestRarity.COMMON,     //101th
        ChestRarity.COMMON,     //102th
        ChestRarity.RARE,       //103th
        ChestRarity.COMMON,     //104th
        ChestRarity.COMMON,     //105th
        ChestRarity.COMMON,     //106th
        ChestRarity.EPIC,       //107th
        ChestRarity.RARE,       //108th
        ChestRarity.COMMON,     //109th
        ChestRarity.COMMON,     //110th
        ChestRarity.COMMON,     //111th
        ChestRarity.RARE,       //112th
        ChestRarity.COMMON,     //113th
        ChestRarity.COMMON,     //114th
        ChestRarity.COMMON,     //115th
        ChestRarity.COMMON,     //116th
        ChestRarity.RARE,       //117th
        ChestRarity.COMMON,     //118th
        ChestRarity.COMMON,     //119th
        ChestRarity.COMMON,     //120th
        ChestRarity.COMMON,     //121th
        ChestRarity.COMMON,     //122th
        ChestRarity.RARE,       //123th
        ChestRarity.COMMON,     //124th
        ChestRarity.COMMON,     //125th
        ChestRarity.COMMON,     //126th
        ChestRarity.COMMON,     //127th
        ChestRarity.RARE,       //128th
        ChestRarity.COMMON,     //129th
        ChestRarity.EPIC,       //130th
        ChestRarity.COMMON,     //131th
        ChestRarity.RARE,       //132th
        ChestRarity.COMMON,     //133th
        ChestRarity.COMMON,     //134th
        ChestRarity.COMMON,     //135th
        ChestRarity.COMMON,     //136th
        ChestRarity.COMMON,     //137th
        ChestRarity.COMMON,     //138th
        ChestRarity.RARE,       //139th
        ChestRarity.COMMON,     //140th
        ChestRarity.COMMON,     //141th
        ChestRarity.COMMON,     //142th
        ChestRarity.RARE,       //143th
        ChestRarity.COMMON,     //144th
        ChestRarity.EPIC,       //145th
        ChestRarity.COMMON,     //146th
        ChestRarity.COMMON,     //147th
        ChestRarity.RARE,       //148th
        ChestRarity.COMMON,     //149th
        ChestRarity.COMMON,     //150th
        ChestRarity.COMMON,     //151th
        ChestRarity.RARE,       //152th
        ChestRarity.COMMON,     //153th
        ChestRarity.COMMON,     //154th
        ChestRarity.COMMON,     //155th
        ChestRarity.RARE,       //156th
        ChestRarity.COMMON,     //157th
        ChestRarity.COMMON,     //158th
        ChestRarity.COMMON,     //159th
        ChestRarity.COMMON,     //160th
        ChestRarity.COMMON,     //161th
        ChestRarity.COMMON,     //162th
        ChestRarity.RARE,       //163th
        ChestRarity.EPIC,       //164th
        ChestRarity.COMMON,     //165th
        ChestRarity.COMMON,     //166th
        ChestRarity.COMMON,     //167th
        ChestRarity.RARE,       //168th
        ChestRarity.COMMON,     //169th
        ChestRarity.COMMON,     //170th
        ChestRarity.COMMON,     //171th
        ChestRarity.RARE,       //172th
        ChestRarity.COMMON,     //173th
        ChestRarity.COMMON,     //174th
        ChestRarity.COMMON,     //175th
        ChestRarity.COMMON,     //176th
        ChestRarity.COMMON,     //177th
        ChestRarity.COMMON,     //178th
        ChestRarity.COMMON,     //179th
        ChestRarity.RARE        //180th
    };

    /// <summary>
    /// whichData 0 gives "Name"; any other value gives "AreaName". AREA_NOAREA yields an empty path
    /// and returns null. The two special chest areas use only the area name and ignore rarity.
    /// Every other area, including unlisted ones through the default label, appends the rarity:
    /// DIMENSION_2 with RARE and whichData 0 becomes "Chest/Data/DIMENSION_2/RARE/Name". The key is
    /// built only if some chest distribution uses that area.
    /// </summary>
    public static string GetChestDataTranslation(AreaId whichDimension, ChestRarity whichRarity = ChestRarity.COMMON, int whichData = 1)
    {
        if (!_initialized)
            InitializeStaticData();

        string term;

        switch (whichData)
        {
            case 0:
                term = "Name";
                break;

            default:
            case 1:
                term = "AreaName";
                break;
        }

        string path;

        switch (whichDimension)
        {
            case AreaId.AREA_NOAREA:
                path = string.Empty;
                break;

            case AreaId.AREA_CROWCHEST:
            case AreaId.AREA_FREECHEST:
                path = whichDimension.ToString();
                break;
            
            default:
            case AreaId.DIMENSION_1:
            case AreaId.DIMENSION_2:
            case AreaId.DIMENSION_3:
            case AreaId.DIMENSION_4:
            case AreaId.DIMENSION_5:
                path = whichDimension.ToString() + "/" + whichRarity.ToString();
                break;
        }


        if (string.IsNullOrEmpty(path))
            return null;

        foreach (ChestDistribution data in _loadedChestData.chestDistributions)
        {
            if (data.area == whichDimension)
            {
                return I2.Loc.ScriptLocalization.Get("Chest/Data/" + path + "/" + term);
            }
        }

        return null;
    }

    /// <summary>
    /// Indexes the array directly, so cycle must be from 0 to GetChestRarityOfCycleCount() - 1;
    /// anything outside throws. Callers wrap or clamp the count themselves.
    /// </summary>
    public static ChestRarity GetChestRarityOfCycle(int cycle)
    {
        return _chestCycle[cycle];
    }

    public static int GetChestRarityOfCycleCount()
    {
        return _chestCycle.Length;
    }
    #endregion

    #region Area Datas Getter
    /// <summary>
    /// First area whose areaId matches, or null. Reads _areaData without initializing.
    /// </summary>
    public static AreaStaticInfo GetAreaInfo(AreaId id)
    {
        foreach (AreaStaticInfo data in _areaData.areaStaticInfo)
        {
            if (id == data.areaId)
            {
                return data;
            }
        }

        return null;
    }

    public static AreaStaticInfo[] GetAllAreaInfo()
    {
        return _areaData.areaStaticInfo;
    }

    /// <summary>
    /// Walks areas in array order and keeps the last one whose throphyRequired is at most
    /// trophyCount, stopping at the first it falls short of, so the array must be sorted by rising
    /// threshold. With thresholds 0, 400 and 1000, 500 trophies stop at the third entry and return
    /// the second entry's areaId.
    /// </summary>
    public static AreaId GetPlayerCurrentDimension(int trophyCount)
    {
        if (!_initialized)
            InitializeStaticData();

        AreaId curDim = AreaId.DIMENSION_0;

        int length = _areaData.areaStaticInfo.Length;
        for (int i = 0; i < length; i++)
        {
            if(trophyCount < _areaData.areaStaticInfo[i].throphyRequired)
            {
                break;
            }

            curDim = _areaData.areaStaticInfo[i].areaId;
        }

        // DIMENSION_0 here means no area qualified or the qualifying one is DIMENSION_0; either
        // way the player is reported in DIMENSION_1, so this never returns DIMENSION_0.
        if (curDim == AreaId.DIMENSION_0)
        {
            curDim = AreaId.DIMENSION_1;
        }

        return curDim;
    }

    /// <summary>
    /// whichData 1 gives "Number"; 0 or any other value gives "TrueName". The key
    /// "Dimension/&lt;AreaId name&gt;/&lt;term&gt;" is built only when the area appears in the area
    /// data, else null.
    /// </summary>
    public static string GetAreaDataTranslation(AreaId whichArea, int whichData)
    {
        if (!_initialized)
            InitializeStaticData();

        string term;

        switch (whichData)
        {
            default:
            case 0:
                term = "TrueName";
                break;

            case 1:
                term = "Number";
                break;
        }

        foreach (AreaStaticInfo data in _areaData.areaStaticInfo)
        {
            if (whichArea == data.areaId)
            {
                return I2.Loc.ScriptLocalization.Get("Dimension/" + whichArea.ToString() + "/" + term);
            }
        }

        return null;
    }
    #endregion

    #region <Global Color Codes>

    /// <summary>
    /// First pairing for the hero type supplies the color; an unpaired type gets Color.black. None
    /// of these color getters initialize first.
    /// </summary>
    public static Color GetColorByHeroType(HeroType type)
    {
        foreach (ColorCodePairingData.HeroTypePairColorCode pairing in _colorCodePairingData.heroTypePairingData)
        {
            if (pairing.unitType == type)
            {
                return pairing.color;
            }
        }

        return Color.black;
    }

    /// <summary>
    /// Same pairing search as the color getter, returning that entry's platform glow sprite or
    /// null.
    /// </summary>
    public static Sprite GetPlatformGlowSpriteByHeroType(HeroType type)
    {
        foreach (ColorCodePairingData.HeroTypePairColorCode pairing in _colorCodePairingData.heroTypePairingData)
        {
            if (pairing.unitType == type)
            {
                return pairing.platformGlowSprite;
            }
        }

        return null;
    }

    /// <summary>
    /// Same pairing search again, returning the overtime ammo sprite or null.
    /// </summary>
    public static Sprite GetOvertimeDoubleSpecialAmmoSpriteByHeroType(HeroType type)
    {
        foreach (ColorCodePairingData.HeroTypePairColorCode pairing in _colorCodePairingData.heroTypePairingData)
        {
            if (pairing.unitType == type)
            {
                return pairing.overtimeDoubleSpecialAmmo;
            }
        }

        return null;
    }

    #endregion

    #region <Hero Load Path Gets>

    /// <summary>
    /// First entry whose unitType matches supplies the path; null when the type is not listed.
    /// </summary>
    public static string GetCallingUnitPrefabLoadPath(CallingUnitType unitId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (CallingUnitLoadPath loadPath in _callingUnitLoadPathData.loadPathData)
        {
            if (unitId == loadPath.unitType)
            {
                return loadPath.loadPath;
            }
        }

        return null;
    }

    #endregion

    #region <Area Assets Load Path Gets>

    /// <summary>
    /// Returns the first matching entry, or null as the no-match result, so callers must check for
    /// a value before using it.
    /// </summary>
    public static AreaAssetsLoadPath? GetAreaAssetsLoadPath(AreaId areaId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach(AreaAssetsLoadPath loadPath in _areaAssetsLoadPathData.loadPathData)
        {
            if(areaId == loadPath.areaId)
            {
                return loadPath;
            }
        }

        return null;
    }

    #endregion

    #region <Tutorial Data Asset Load Path Gets>

    /// <summary>
    /// Matches on the entry's tutorialIndex field, not its position in the list; null when no entry
    /// carries that index.
    /// </summary>
    public static string GetTutorialDataLoadPath(int tutorialId)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (TutorialDataLoadPath loadPath in _tutorialDataLoadPathData.loadPathData)
        {
            if(tutorialId == loadPath.tutorialIndex)
            {
                return loadPath.loadPath;
            }
        }

        return null;
    }

    #endregion

    #region <AI Combat Static Datas>

    /// <summary>
    /// Reads the AI asset directly; InitializeStaticData must have run first.
    /// </summary>
    public static int GetAiTrophyRandomRange()
    {
        return _aiStaticData.aiTrophyRandomRange;
    }

    /// <summary>
    /// Picks the highest tier whose successor's minTrophyRange is above playerTrophy, then a
    /// uniform random profile within it, since Random.Range with ints excludes the upper bound.
    /// With tier minimums 0, 300 and 800, 500 trophies fail 500 &lt; 300, pass 500 &lt; 800, and
    /// draw from tier 1; 900 trophies reach the last round and draw from tier 2. Tier 0's own
    /// minimum is never checked, so low trophy counts still get tier 0. An empty tier array skips
    /// the loop and returns null.
    /// </summary>
    public static SO_AISettings GetRandomAiProfile(int playerTrophy)
    {
        int aiUpperLength = _aiStaticData.aiTiers.Length;
        int round = 0;

        while(round != aiUpperLength)
        {
            round++;

            if(round == aiUpperLength)
            {
                return _aiStaticData.aiTiers[round - 1].aiSettings[Random.Range(0, _aiStaticData.aiTiers[round - 1].aiSettings.Length)];
            }

            if (playerTrophy < _aiStaticData.aiTiers[round].minTrophyRange)
            {
                return _aiStaticData.aiTiers[round - 1].aiSettings[Random.Range(0, _aiStaticData.aiTiers[round - 1].aiSettings.Length)];
            }
        }

        return null;
    }

    #endregion

    /// <summary>
    /// Returns the asset's hint array itself, so changes by callers persist for later calls.
    /// </summary>
    public static HintData[] GetMatchMakeHints()
    {
        if (!_initialized)
            InitializeStaticData();

        return _matchmakingHintsData.hints;
    }

    #region Misc
    /// <summary>
    /// Overwritten with the last level passed to UnitSpecialGainRate on every call, so it always
    /// reflects the most recent call.
    /// </summary>
    public static int heroLevel;
    #endregion


    /// <summary>
    /// Starts from the hero's stored rate, cast to int, and subtracts up to three points by level
    /// band; the result never goes below 0. Levels 10 and under lose nothing. Reads the card array
    /// directly, so initialization must already have happened.
    /// </summary>
    public static int UnitSpecialGainRate(HeroId _heroId, int _heroLevel)
    {
        int levelcheck = 0;
        int levelcheck2 = 0;
        int additive = 0;
        heroLevel = _heroLevel;

        // Levels 11 and 21 each take one point off on top of the band deduction below, so level 21
        // loses one from here plus one from its band.
        if (_heroLevel == 11 || _heroLevel == 21)
        {
            levelcheck = 1;
        }

        for (int i = 0; i < _loadedCardData.heroStaticCardInfo.Length; i++)
        {
            if (_heroId == _loadedCardData.heroStaticCardInfo[i].heroId)
            {

                // Levels 12 to 21 take one further point off, and levels 22 to 30 take two. Levels
                // 31 and above fall into the else branch and take none. With a stored rate
                // of 5: level 11 gives 4, level 21 gives 3, level 25 gives 3, and level 22 gives
                // 3.
                if (_heroLevel > 11 && _heroLevel < 22)
                {
                    levelcheck2 = 1;
                }

                else if (_heroLevel >= 22 && _heroLevel < 31)
                {
                    levelcheck2 = 2;
                }

                else
                {
                    levelcheck2 = 0;
                }

                // The cast happens before the deductions, so the subtraction works on whole
                // numbers.
                additive = (int)_loadedCardData.heroStaticCardInfo[i].specialGainRate;

                additive -= levelcheck;
                additive -= levelcheck2;

                // Clamps to 0 so a small stored rate at a high level cannot produce a negative
                // gain.
                if (additive > 0)
                {
                    return additive;
                }
                else
                {
                    return 0;
                }
            }
        }

        // Reached only when the hero id is absent from the card array; the caller gets 0, the same
        // as a fully reduced rate.
        Debug.LogWarning("No hero type of this type found...");
        return 0;
    }

    /// <summary>
    /// Indexes by array position, not the entry's level field. The last entry is never returned:
    /// with 10 entries, levels 0 to 8 read the table and 9 or more give the 9999999 cap. A negative
    /// level throws.
    /// </summary>
    public static int LevelExpNeeded(int level )
    {
        if (level < _playerExpStaticData.expGrowthInfo.Length - 1)
            return _playerExpStaticData.expGrowthInfo[level].expNeeded;
        else
            return 9999999;
    }

    /// <summary>
    /// This function accumulates level until the desired level
    /// </summary>
    public static int AccumulativeLevelExp(int level)
    {
        // Running total of expNeeded, including the entry where the loop stops.
        int value = 0;
        // Add more required exp each level.
        foreach (PlayerExpInfo exp in _playerExpStaticData.expGrowthInfo)
        {
            value += exp.expNeeded;
            // Stops after the first entry whose level reaches the target: with entries for levels
            // 1, 2 and 3 needing 100, 200 and 300, a target of 2 sums 300. A target past every
            // entry sums the whole table.
            if (exp.level >= level)
                break;
        }

        return value;
    }

    /// <summary>
    /// Inverse of the running sum: returns the level of the first entry whose cumulative expNeeded
    /// reaches the experience. With 100, 200 and 300 for levels 1 to 3, 250 gives level 2 and
    /// exactly 100 gives level 1. Experience beyond the table total returns -1.
    /// </summary>
    public static int ExpToLevel(int _experience)
    {
        int _value = 0;

        if (_experience <= 0)
        {
            // Zero or negative experience returns the level stored in the second table entry, not
            // the first, so the table needs at least two entries.
            return _playerExpStaticData.expGrowthInfo[1].level;
        }

        foreach (PlayerExpInfo exp in _playerExpStaticData.expGrowthInfo)
        {
            _value += exp.expNeeded;
            if(_experience <= _value)
            {
                return exp.level;
            }
        }

        return -1;
    }

    /// <summary>
    /// Exact string match on the shined object's name; first match wins, null otherwise.
    /// </summary>
    public static GameObject GetStarShinerPrefab(string shinerName)
    {
        if (!_initialized)
            InitializeStaticData();

        foreach (StarShinerPairing pairing in _starShinerPrefabData.data)
        {
            if (shinerName == pairing.shinedObjectName)
            {
                return pairing.starShinerPrefab;
            }
        }

        return null;
    }
}

// This stores what the rewards the instance of leaderboard got so it can loaded on the leaderboard UI
[System.Serializable]
public class LeaderboardRewardInfos
{
    public string rewardId;
    public string rewardInstanceId;

    /// <summary>
    /// Stores both ids exactly as given; being serializable, the public fields can be saved and
    /// restored as plain data.
    /// </summary>
    public LeaderboardRewardInfos(string _id, string instId)
    {
        rewardId = _id;
        rewardInstanceId = instId;
    }
}
