/*
 * Holds one player's profile: currencies, trophies, experience, heroes, deck, chests, crown chest,
 * shop offers, consumables and event progress. The parameterless constructor builds a fresh
 * account with starting currencies, starter chests timed from server time, a default deck and one
 * hero, then asks G_FormulaOne for shop heroes. The second constructor rebuilds the profile from a
 * PlayerDataContainer and appends its own starter chests. Gold and gem setters clamp the value and
 * record the change actually applied, and the trophy setter keeps the highest trophy in step. The
 * container properties hand out the live objects, not copies, so callers edit player data through
 * what they return.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class D_PlayerData {

    #region FIELD

    private int _playerLevelOnLogin = 1;
    public bool CanUnlockChest = true;
    private int counter;
    private string Checking = "AdsChecking";

    //last detect
    private int _lastGoldIncrement;
    /// <summary>
    /// Like the gold field above, holds the gem change actually applied by the last PlayerGems set
    /// after clamping, not the amount requested.
    /// </summary>
    private int _lastGemIncrement;

    //player
    private string _playerName;
    private int _playerGold;
    private int _playerGems;
    private int _playerTrophies;
    /// <summary>
    /// Neither constructor sets this, so it starts at 0 and is first raised by the PlayerTrophies
    /// setter or by PlayerHighestTrophy.
    /// </summary>
    private int _highestTrophy;
    private int _playerExperience;
    private int _tutorialProgress;
    private int _gameFinished;
    private string _lastGameDetails;
    /// <summary>
    /// Both constructors leave this at 0; only CurrentDeckCost writes it.
    /// </summary>
    private double _currentDeckCost;

    //--------------------------------
    //params
    private ObscuredInt _maxCrownChestCounter = 300;
    /// <summary>
    /// Deck size limit exposed through MaxCurrentDeckCards; it matches the six positions of
    /// _defaultCurrentDeck.
    /// </summary>
    private int _maxCurrentDeckCards = 6;
    /// <summary>
    /// Exposed through MaxChestSlots; _allChestSlots below lists only the four normal slots.
    /// </summary>
    private int _maxChestSlots = 7;
    /// <summary>
    /// Default shop stock used by the PlayerDataContainer constructor: four heroes with 100 cards
    /// each. That constructor assigns this list object itself, not a copy.
    /// </summary>
    private List<ShopHeroData> _defaultHeroToBuy = new List<ShopHeroData> {
        new ShopHeroData(HeroId.COMBATWOMBAT, 100),
        new ShopHeroData(HeroId.PLATYPUSREX, 100),
        new ShopHeroData(HeroId.HAPPYHORSIE, 100),
        new ShopHeroData(HeroId.SQUARREL,100)
    };
    /// <summary>
    /// Returned as-is by AllChestSlots, so a caller that changes the returned list changes it for
    /// this object.
    /// </summary>
    private List<ChestSlotId> _allChestSlots = new List<ChestSlotId>()
    {
        ChestSlotId.CHEST_SLOT_NORMAL1, ChestSlotId.CHEST_SLOT_NORMAL2, ChestSlotId.CHEST_SLOT_NORMAL3, ChestSlotId.CHEST_SLOT_NORMAL4
    };
    /// <summary>
    /// Six deck positions with SQUARREL in the third and HERO_ID_NOHERO marking the empty ones. The
    /// parameterless constructor, and the other one when no deck was received, assign this list
    /// object directly, so edits to the current deck also edit this default.
    /// </summary>
    private List<HeroId> _defaultCurrentDeck = new List<HeroId>
    {
        HeroId.HERO_ID_NOHERO, HeroId.HERO_ID_NOHERO, HeroId.SQUARREL, HeroId.HERO_ID_NOHERO, HeroId.HERO_ID_NOHERO, HeroId.HERO_ID_NOHERO
    };
    //-------------------------------


    //-------------------------------
    //local data classes
    private List<PD_OwnedChestInfo> _testOwnedChest = new List<PD_OwnedChestInfo>();
    /// <summary>
    /// Heroes every new account starts with, each at level 1 and zero cards; the parameterless
    /// constructor also seeds a play count of 0 for each.
    /// </summary>
    HeroId[] newGameHeroIdArray = new HeroId[] { HeroId.SQUARREL };
    //--------------------------------

    private PD_CrownChest _crownChestData;
    private PD_AllHeroCollections _playerAllHeroes;
    private PD_CurrentDeck _currentDeck;
    private PD_ChestOwned _chestOwned;
    private PD_ShopHeroesInfo _shopHeroes;
    private PD_Consumables _consumables;
    private PD_AdditionalInfo _additionalInfo;
    private PD_EventProgress _eventProgress;

    /// <summary>
    /// Left null by the PlayerDataContainer constructor; the ShopPromoInfo getter creates it on
    /// first read.
    /// </summary>
    private ShopPromotionsInfo _shopPromoInfo;

    /// <summary>
    /// Created empty only by the parameterless constructor.
    /// </summary>
    private List<LeaderboardRewardInfos> _leaderboardRewardInfos;

    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// Constructor -> initialize all values for new player
    /// </summary>
    public D_PlayerData () {
        //player stats
        _playerGold = 500;
        _playerGems = 200;
        _playerExperience = 0;
        // Trophies are set on the field directly, bypassing the PlayerTrophies setter, so
        // _highestTrophy is not raised here.
        _playerTrophies = 3000;
        _currentDeckCost = 0;
        _playerName = "Telrera";
        //player other info
        _gameFinished = 1;
        _lastGameDetails = string.Empty;
        _leaderboardRewardInfos = new List<LeaderboardRewardInfos>();

        //generate new player data
        _playerAllHeroes = new PD_AllHeroCollections();
        _currentDeck = new PD_CurrentDeck();
        _chestOwned = new PD_ChestOwned();
        _eventProgress = new PD_EventProgress();

        #region INITIALIZE CLASS

        // The owned-chest container uses _testOwnedChest as its list, so the starter chests added
        // below also appear in that field.
        _chestOwned.allOwnedChest = _testOwnedChest;

        // A new crown chest starts with zero crowns and with both the collect and timer flags on.
        _crownChestData = new PD_CrownChest();
        _crownChestData.canCollectCrown = true;
        _crownChestData.canStartTimer = true;
        _crownChestData.crownCounter = 0;

        // This empty shop object is replaced by the G_FormulaOne result at the end of the
        // constructor.
        _shopHeroes = new PD_ShopHeroesInfo();

        //initialize starter chests
        _chestOwned.allOwnedChest.Add(new PD_OwnedChestInfo(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(D_AllStaticDatas.GetThisChestUnlockDura(ChestRarity.COMMON, AreaId.AREA_FREECHEST) + 1).ToString(),
            ChestRarity.COMMON, AreaId.AREA_FREECHEST, ChestSlotId.CHEST_SLOT_FREECHEST));
        // Both free chests unlock one second after their configured duration from now. Timestamps
        // are server-time (UTC+8) strings from DateTime.ToString, so parsing them back depends on the same
        // culture settings.
        _chestOwned.allOwnedChest.Add(new PD_OwnedChestInfo(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(D_AllStaticDatas.GetThisChestUnlockDura(ChestRarity.COMMON, AreaId.AREA_FREECHEST) + 1).ToString(),
            ChestRarity.COMMON, AreaId.AREA_FREECHEST, ChestSlotId.CHEST_SLOT_FREECHEST2));
        // The crown chest slot gets the current server time with no unlock duration added.
        _chestOwned.allOwnedChest.Add(new PD_OwnedChestInfo(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().ToString(), ChestRarity.COMMON, AreaId.AREA_CROWCHEST, ChestSlotId.CHEST_SLOT_CROWNCHEST));

        // The deck receives the default six-position list object itself, not a copy.
        _currentDeck.currentDeckHeroes = _defaultCurrentDeck;

        //initial consumable to be change
        _consumables = new PD_Consumables();
        // Each listed consumable starts at amount 0 and locked; PD_Consumables.GetInfo adds any
        // other type the first time it is requested.
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.CALLING_CARD, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.ENERGY_BAR, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.FLASH_BANG, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.HONEYCOMB_BARRIER, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.JOLLY_BOMB, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.MAGIC_CUBE, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.OOGLITAR, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.OOGLY_STATUE, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.REPLICATOR_3000, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.SKUNK, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.THE_CLAW, 0, false));
        _consumables.consumablesList.Add(new ConsumablesInfo(ConsumableType.UNDYING_HERO, 0, false));

        //add new heroes as default
        for (int i = 0, iLength = newGameHeroIdArray.Length; i < iLength; i++)
        {
            // Each starting hero gets level 1 and 0 cards; with the current array that is SQUARREL
            // only.
            _playerAllHeroes.allHeroCollections.Add(new PD_HeroData(newGameHeroIdArray[i], 1, 0));
        }

        //additional info for the game
        _additionalInfo = new PD_AdditionalInfo();
        _shopPromoInfo = new ShopPromotionsInfo();
        // Runs after the hero loop so every starting hero gets a play count of 0; with one
        // starting hero this adds one entry.
        for (int j = 0; j < _playerAllHeroes.allHeroCollections.Count; j++)
        {
            _additionalInfo.heroPlayedCount.Add(new HeroPlayedCount(_playerAllHeroes.allHeroCollections[j].heroId, 0));
        }

        #endregion

        //Shops
        _shopHeroes = G_FormulaOne.GetNewShopHeroSets(D_AllStaticDatas.GetPlayerCurrentDimension(_playerTrophies));
    }

    /// <summary>
    /// Constructor -> PlayerDataContainer parameter
    /// </summary>
    public D_PlayerData (PlayerDataContainer customPlayerData) {
        //init
        PlayerDataContainer receivedCustomPlayerData = new PlayerDataContainer { playerGold = customPlayerData.playerGold, playerGems = customPlayerData.playerGems, playerExperience = customPlayerData.playerExperience, playerTrophies = customPlayerData.playerTrophies,
            playerName = customPlayerData.playerName, playerDeck = customPlayerData.playerDeck,
            heroCollection = customPlayerData.heroCollection, chestCollection = customPlayerData.chestCollection,
            crownChest = customPlayerData.crownChest, consumableCollection = customPlayerData.consumableCollection };

        //stats and identity
        _playerGold = (int)receivedCustomPlayerData.playerGold;
        // Each stat is cast from the copied container's field; the deck cost restarts at 0 and the
        // highest trophy is not touched.
        _playerGems = (int)receivedCustomPlayerData.playerGems;
        _playerExperience = (int)receivedCustomPlayerData.playerExperience;
        _playerTrophies = (int)receivedCustomPlayerData.playerTrophies;
        _currentDeckCost = 0;
        _playerName = (string)receivedCustomPlayerData.playerName;

        //new data
        _playerAllHeroes = new PD_AllHeroCollections();
        // Heroes, deck, chests and consumables are copied element by element into fresh
        // containers. If any of these collections or their arrays is null, reading Length throws
        // NullReferenceException.
        int pLength = receivedCustomPlayerData.heroCollection.heroCollections.Length;
        for (int i = 0; i < pLength; i++)
        {
            _playerAllHeroes.allHeroCollections.Add(receivedCustomPlayerData.heroCollection.heroCollections[i]);
        }

        _currentDeck = new PD_CurrentDeck();
        pLength = receivedCustomPlayerData.playerDeck.heroes.Length;
        for (int i = 0; i < pLength; i++)
        {
            _currentDeck.currentDeckHeroes.Add(receivedCustomPlayerData.playerDeck.heroes[i]);
        }

        _chestOwned = new PD_ChestOwned();
        // Received chests are added first and the two starter chests below are appended after
        // them, so a container that already holds those slots ends up with a second entry for
        // each.
        pLength = receivedCustomPlayerData.chestCollection.chestCollections.Length;
        for (int i = 0; i < pLength; i++)
        {
            _chestOwned.allOwnedChest.Add(receivedCustomPlayerData.chestCollection.chestCollections[i]);
        }

        // Only the crown count comes from the container; canCollectCrown is forced true and
        // canStartTimer keeps its default of false.
        _crownChestData = new PD_CrownChest();
        _crownChestData.canCollectCrown = true;
        _crownChestData.crownCounter = receivedCustomPlayerData.crownChest.crownCounter;

        //generate latest shop heroes
        _shopHeroes = new PD_ShopHeroesInfo();

        //initialize starter chests
        _chestOwned.allOwnedChest.Add(new PD_OwnedChestInfo(DateTime.Now.AddSeconds(D_AllStaticDatas.GetThisChestUnlockDura(ChestRarity.COMMON, AreaId.AREA_FREECHEST) + 1).ToString(), ChestRarity.COMMON, AreaId.AREA_FREECHEST, ChestSlotId.CHEST_SLOT_FREECHEST));
        // Unlike the parameterless constructor, these timestamps use local DateTime.Now, and only
        // one free chest slot is added.
        _chestOwned.allOwnedChest.Add(new PD_OwnedChestInfo(DateTime.Now.ToString(), ChestRarity.COMMON, AreaId.AREA_CROWCHEST, ChestSlotId.CHEST_SLOT_CROWNCHEST));

        // The shop gets a local-time timestamp and the default hero list object itself, not
        // generated sets from G_FormulaOne.
        _shopHeroes.timestamp = DateTime.Now.ToString();
        _shopHeroes.heroesForSale = _defaultHeroToBuy;

        // The default layout is used only when no deck heroes were received.
        if (_currentDeck.currentDeckHeroes.Count == 0)
        {
            _currentDeck.currentDeckHeroes = _defaultCurrentDeck;
        }

        //consumables
        _consumables = new PD_Consumables();
        // Consumables come only from the container, without the twelve default entries; GetInfo
        // adds missing types later.
        int cLength = receivedCustomPlayerData.consumableCollection.consumablesCollections.Length;
        for (int i = 0; i < cLength; i++)
        {
            _consumables.consumablesList.Add(receivedCustomPlayerData.consumableCollection.consumablesCollections[i]);
        }
    }
    #endregion

    #region PROPERTY

    /// <summary>
    /// This property is player identity.
    /// </summary>
    public string PlayerName {
        get {
            return _playerName;
        }
        set {
            _playerName = value;
        }
    }

    /// <summary>
    /// Highest trophy count reached by the player.
    /// </summary>
    public int PlayerHighestTrophy {
        get {
            return _highestTrophy;
        }
        set {
            _highestTrophy = value;
        }
    }

    /// <summary>
    /// To record player level on login
    /// </summary>
    public int PlayerLevelOnLogin {
        get
        {
            return _playerLevelOnLogin;
        }
        set
        {
            _playerLevelOnLogin = value;
        }
    }

    /// <summary>
    /// This property is gold currency.
    /// </summary>
    public int PlayerGold {
        get {
            return _playerGold;
        }
        set {
            // The old value is kept so the increment can be recomputed after clamping. Example:
            // gold 500 set to -100 stores 0 with increment -500; gold 500 set to 10,000,200 stores
            // 9,999,999 with increment 9,999,499.
            int _tempStoreGold = _playerGold;

            // Computed before clamping; the branches below overwrite it only when the value is
            // clamped.
            _lastGoldIncrement = value - _playerGold;
            _playerGold = value;

            //negative value will add zero gold
            if ( _playerGold < 0 )
            {
                _playerGold = 0;
                _lastGoldIncrement = -_tempStoreGold;
            }
            else if( _playerGold > 9999999 )
            {
                _playerGold = 9999999;
                _lastGoldIncrement = 9999999 - _tempStoreGold;
            }
        }
    }

    /// <summary>
    /// This property is gems currency.
    /// </summary>
    public int PlayerGems {
        get {
            return _playerGems;
        }
        set {
            // Same clamping to 0..9,999,999 as PlayerGold. Example: 200 gems set to 150 stores 150
            // and records -50.
            int _tempStoreGems = _playerGems;

            _lastGemIncrement = value - _playerGems;
            _playerGems = value;

            //negative value will add zero gems
            if ( _playerGems < 0 )
            {
                _playerGems = 0;
                _lastGemIncrement = -_tempStoreGems;
            }else if( _playerGems > 9999999 )
            {
                _playerGems = 9999999;
                _lastGemIncrement = 9999999 - _tempStoreGems;
            }
        }
    }

    /// <summary>
    /// Reports the gold change applied by the most recent PlayerGold set; reading it does not reset
    /// it.
    /// </summary>
    public int LastGoldIncrement {
        get {
            return _lastGoldIncrement;
        }
    }

    /// <summary>
    /// Reports the gem change applied by the most recent PlayerGems set; reading it does not reset
    /// it.
    /// </summary>
    public int LastGemIncrement {
        get {
            return _lastGemIncrement;
        }
    }

    /// <summary>
    /// Counter for crown chest reward click.
    /// </summary>
	public ObscuredInt CrownChestCounter {
        // Reads straight from _crownChestData, so it follows any object later assigned through
        // CrownChestData.
        get {
            return _crownChestData.crownCounter;
        }
        set {
            // While canCollectCrown is false, sets are ignored and the counter keeps its value.
            if ( !_crownChestData.canCollectCrown )
            {
                return;
            }
            _crownChestData.crownCounter = value;
			// Caps at _maxCrownChestCounter, which is 300. Example: setting 350 stores 300. There
			// is no lower bound, so negative values are stored as given.
			if (_crownChestData.crownCounter >= _maxCrownChestCounter) {
				_crownChestData.crownCounter = _maxCrownChestCounter;
			}
        }
    }

    public int GameFinished {
        get {
            return _gameFinished;
        }
        set {
            _gameFinished = value;
        }
    }

    public string LastGameDetails {
        get {
            return _lastGameDetails;
        }
        set {
            _lastGameDetails = value;
        }
    }

    /// <summary>
    /// Reference to crown chest flag if player can still collect crown.
    /// </summary>
    public bool CanCollectCrown {
        // This is the same flag the CrownChestCounter setter checks; setting it false freezes the
        // counter.
        get {
            return _crownChestData.canCollectCrown;
        }
        set {
            _crownChestData.canCollectCrown = value;
        }
    }

    /// <summary>
    /// Maximum clicks allowed for crown chest.
    /// </summary>
    public ObscuredInt CrownChestMax {
        // Always 300, since nothing in this class assigns the field after its initializer.
        get {
            return _maxCrownChestCounter;
        }
    }

    /// <summary>
    /// Player trophy count, also updates the highest trophy.
    /// </summary>
    public int PlayerTrophies
    {
        get
        {
            return _playerTrophies;
        }
        set
        {
            // Negative values clamp to 0; there is no upper bound.
            if (value < 0)
            {
                value = 0;
            }

            _playerTrophies = value;

            // Uses >= so matching the current highest again also pushes it to the manager.
            // Example: highest 3200, set 3300 raises the highest to 3300; set 3100 afterwards
            // leaves it at 3300.
            if (_playerTrophies >= _highestTrophy)
            {
                _highestTrophy = _playerTrophies;

                // The manager update is skipped when no C_PlayerManager instance exists, but the
                // local highest is still updated.
                if (C_PlayerManager.Instance != null)
                {
                    C_PlayerManager.Instance.PlayerHighestTrophy = _playerTrophies;
                }
            }
        }
    }

    /// <summary>
    /// Player experience.
    /// </summary>
    public int PlayerExperience {
        get {
            return _playerExperience;
        }
        set {
            // No clamping, unlike the currency setters.
            _playerExperience = value;
        }
    }

    /// <summary>
    /// Maximum cards allowed on current deck.
    /// </summary>
    public int MaxCurrentDeckCards {
        // Read-only and fixed at 6.
        get {
            return _maxCurrentDeckCards;
        }

    }

    /// <summary>
    /// Maximum chest slots allowed, this includes starters
    /// </summary>
    public int MaxChestSlots {
        // Fixed at 7, more than the four entries in AllChestSlots; per the summary, starter slots
        // count toward it.
        get {
            return _maxChestSlots;
        }
    }

    /// <summary>
    /// This property is cost of all heroes in currentdeck.
    /// </summary>
    public double CurrentDeckCost {
        get {
            return _currentDeckCost;
        }
        set {
            _currentDeckCost = value;
        }
    }

    /// <summary>
    /// Tutorial easy mode progression. (Tutorial arrow guide)
    /// </summary>
    public int TutorialProgress {
        get {
            return _tutorialProgress;
        }
        set {
            _tutorialProgress = value;
        }
    }

    /// <summary>
    /// Player total win count.
    /// </summary>
    public int TotalWinCount {
        get {
            // Reads through _additionalInfo, which only the parameterless constructor creates;
            // after the other constructor PlayerAddInfo must be assigned before this is used.
            return _additionalInfo.totalWins;
        }
        set {
            _additionalInfo.totalWins = value;
        }
    }

    /// <summary>
    /// Get all allowed chest inventory on game.
    /// </summary>
    public List<ChestSlotId> AllChestSlots {
        get {
            // Hands out the field itself.
            return _allChestSlots;
        }
    }

    public List<LeaderboardRewardInfos> AllLeaderboardRewards
    {
        get
        {
            // Null after the PlayerDataContainer constructor until assigned.
            return _leaderboardRewardInfos;
        }
        set
        {
            _leaderboardRewardInfos = value;
        }
    }

    #region LIST
    /// <summary>
    /// This and the container properties below return and replace whole objects, so edits made to a
    /// returned object change this player's data directly.
    /// </summary>
    public PD_AllHeroCollections PlayerHeroes
    {
        get
        {
            return _playerAllHeroes;
        }
        set
        {
            _playerAllHeroes = value;
        }
    }

    /// <summary>
    /// List of all selected deck cards.
    /// </summary>
    public PD_CurrentDeck CurrentDeck {
        get {
            return _currentDeck;
        }
        set {
            _currentDeck = value;
        }
    }

    /// <summary>
    /// List of owned chest
    /// </summary>
    public PD_ChestOwned ChestOwned {
        get {
            return _chestOwned;
        }
        set {
            _chestOwned = value;
        }
    }

    public PD_CrownChest CrownChestData
    {
        get
        {
            return _crownChestData;
        }
        set
        {
            _crownChestData = value;
        }
    }

    public PD_ShopHeroesInfo ShopHeroesData
    {
        get
        {
            return _shopHeroes;
        }
        set
        {
            _shopHeroes = value;
        }
    }
    
    public ShopPromotionsInfo ShopPromoInfo
    {
        get
        {
            // Created lazily because the PlayerDataContainer constructor never assigns it, so this
            // getter never returns null.
            if (_shopPromoInfo == null)
            {
                _shopPromoInfo = new ShopPromotionsInfo();
            }

            return _shopPromoInfo;
        }
        set
        {
            _shopPromoInfo = value;
        }
    }

    public PD_Consumables PlayerConsumables
    {
        get
        {
            return _consumables;
        }
        set
        {
            _consumables = value;
        }
    }

    public PD_AdditionalInfo PlayerAddInfo
    {
        get
        {
            return _additionalInfo;
        }
        set
        {
            _additionalInfo = value;
        }
    }

    public PD_EventProgress PlayerEventProgress
    {
        get
        {
            // Null after the PlayerDataContainer constructor unless assigned here.
            return _eventProgress;
        }
        set
        {
            _eventProgress = value;
        }
    }
    #endregion

    #endregion

    #region METHOD

    public void SetShopHeroesInfo( PD_ShopHeroesInfo shopHeroesInfo )
    {
        // Same effect as setting ShopHeroesData.
        _shopHeroes = shopHeroesInfo;
    }

    public PD_HeroData GetHeroDataByHeroId ( HeroId heroId )
    {
        // Count is read once into i; scans in order and returns the first hero whose heroId
        // matches.
        for ( int i = _playerAllHeroes.allHeroCollections.Count, j = 0; j < i; j++ ){
            if( heroId == _playerAllHeroes.allHeroCollections[j].heroId )
            {
                return _playerAllHeroes.allHeroCollections[j];
            }
        }

        // Null means the player does not own that hero, so callers must check before use.
        return null;
    }
    #endregion
}
