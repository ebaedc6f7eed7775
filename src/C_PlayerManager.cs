/*
 * Holds the player's in-memory D_PlayerData and copies parts of it to ObscuredPrefs keys or to the
 * remote store through C_PlayFabManager. One instance survives scene loads. InitPlayer must create
 * playerData before LoadPlayerDataLocally fills its fields from any stored keys. The hero, deck,
 * chest and consumable helpers change playerData in place, and a matching Save method then writes
 * the changed fields. When C_PlayFabManager.Instance.testMode is set, Save writes to prefs;
 * otherwise it sends a string dictionary to UpdatePlayerData, and a failed request runs
 * DisconnectedLogic, which returns the player to the launcher scene. Consumables are also indexed
 * by type in a dictionary whose entries can be the same objects held in playerData's list.
 */
using UnityEngine;
using System.Collections; using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Update player data
/// </summary>
public class C_PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Created only by InitPlayer, so it is null until then; nearly every member below reads or
	/// writes through it.
	/// </summary>
	public D_PlayerData playerData;
   public SO_PlayerData customData;
   /// <summary>
   /// Set after the first InitPlayer call, so later calls leave playerData and the static tables as
   /// they are, even when they pass custom data.
   /// </summary>
   private bool _isInitialized = false;
   /// <summary>
   /// One entry per consumable type. Entries from InitConsumables and AddNewConsumables are the
   /// same objects as in playerData.PlayerConsumables.consumablesList, so amount changes made here
   /// show up when that list is serialized.
   /// </summary>
   private Dictionary<ConsumableType, ConsumablesInfo> _consumableDictionary = new Dictionary<ConsumableType, ConsumablesInfo>();
   #region Custom data
   /// <summary>
   /// Computed from experience on every read and never stored. It needs the static data that
   /// InitPlayer loads.
   /// </summary>
   public int PlayerLevel { get { return D_AllStaticDatas.ExpToLevel(playerData.PlayerExperience); } }
   /// <summary>
   /// Derived from the current trophy count on every read, so it follows trophy changes without a
   /// separate save.
   /// </summary>
   public AreaId Dimension => D_AllStaticDatas.GetPlayerCurrentDimension(playerData.PlayerTrophies);
   //Playerdata
   public int CurrentLoginSession
   {
      // Each of these properties reads or writes ObscuredPrefs on every access with no cached
      // copy, so a getter always returns what was last written under its key.
      get { return ObscuredPrefs.GetInt("CurrentLoginSession"); } 
      set { ObscuredPrefs.SetInt("CurrentLoginSession", value); }
   }
   /// <summary>
   /// The prefs key is "PlayerHeroes", but the remote saves send the same JSON under
   /// "PlayerAllHeroCards".
   /// </summary>
   public string PlayerHeroData
   {
      get { return ObscuredPrefs.GetString("PlayerHeroes"); }
      set { ObscuredPrefs.SetString("PlayerHeroes", value); }
   }
   public string PlayerCurrentDeck
   {
      get { return ObscuredPrefs.GetString("PlayerCurrentDeck"); } 
      set { ObscuredPrefs.SetString("PlayerCurrentDeck", value); }
   }
   public string PlayerChestList
   {
      get { return ObscuredPrefs.GetString("PlayerChestList"); }
      set { ObscuredPrefs.SetString("PlayerChestList", value); }
   }
   public int PlayerGold
   {
      get { return ObscuredPrefs.GetInt("PlayerGold"); }
      set { ObscuredPrefs.SetInt("PlayerGold", value); }
   }
   public int PlayerGem
   {
      get { return ObscuredPrefs.GetInt("PlayerGem"); }
      set { ObscuredPrefs.SetInt("PlayerGem", value); }
   }
   public string PlayerCrownChest
   {
      get { return ObscuredPrefs.GetString("PlayerCrownChest"); }
      set { ObscuredPrefs.SetString("PlayerCrownChest", value); }
   }
   public string PlayerShopHeroes
   {
      get { return ObscuredPrefs.GetString("PlayerShopHeroes"); }
      set { ObscuredPrefs.SetString("PlayerShopHeroes", value); }
   }
   public int PlayerExp
   {
      get { return ObscuredPrefs.GetInt("PlayerExp"); }
      set { ObscuredPrefs.SetInt("PlayerExp", value); }
   }
   /// <summary>
   /// The prefs key "PlayerSavedConsume" is also the dictionary key used by the remote consumable
   /// saves.
   /// </summary>
   public string PlayerSavedConsumable
   {
      get { return ObscuredPrefs.GetString("PlayerSavedConsume"); }
      set { ObscuredPrefs.SetString("PlayerSavedConsume", value); }
   }
   public int PlayerSavedTrophy
   {
       get { return ObscuredPrefs.GetInt("PlayerSavedTrophy"); }
       set { ObscuredPrefs.SetInt("PlayerSavedTrophy", value); }
   }
   public int PlayerHighestTrophy
   {
       get { return ObscuredPrefs.GetInt("PlayerHighestTrophy"); }
       set { ObscuredPrefs.SetInt("PlayerHighestTrophy", value); }
   }
   public int PlayerTutorialProgress
   {
       get { return ObscuredPrefs.GetInt("PlayerTutorialProgress"); }
       set { ObscuredPrefs.SetInt("PlayerTutorialProgress", value); }
   }
   /// <summary>
   /// Int flag mirrored from playerData.GameFinished; the remote saves send it as a decimal string
   /// under "IsGameFinished".
   /// </summary>
   public int PP_IsGameEnded
   {
       get { return ObscuredPrefs.GetInt("IsGameEnded"); }
       set { ObscuredPrefs.SetInt("IsGameEnded", value); }
   }
   public string PP_LastGameDetails
   {
       get { return ObscuredPrefs.GetString("LastGameDetails"); }
       set { ObscuredPrefs.SetString("LastGameDetails", value); }
   }
   /// <summary>
   /// Stored locally as "PlayerAdditionalInfo" but sent remotely as "PlayersAdditionalInfo", so the
   /// two key names differ.
   /// </summary>
   public string PP_PlayerAdditionalInfo
   {
      get { return ObscuredPrefs.GetString("PlayerAdditionalInfo"); }
      set { ObscuredPrefs.SetString("PlayerAdditionalInfo", value); }
   }
    #endregion

    public static C_PlayerManager Instance => _instance;

   private static C_PlayerManager _instance; // Singleton instance
   /// <summary>
   /// The first manager to wake finds _instance empty, takes the slot and is kept across scene
   /// loads. A manager that wakes later sees _instance pointing at another object and destroys its
   /// own GameObject.
   /// </summary>
   private void Awake()
   {
      if (_instance == null)
      {
         _instance = FindObjectOfType<C_PlayerManager>();
         if (_instance)
         {
            DontDestroyOnLoad(_instance);
         }

         // Whatever FindObjectOfType returned, _instance ends up as this component, so the Awake
         // that runs first becomes the singleton.
         _instance = this;
      }

      if (_instance != this)
      {
         Destroy(gameObject);
      }
      DontDestroyOnLoad(gameObject);
   }

   /// <summary>
   /// Builds playerData, from the container if one is given or with defaults if not, then loads the
   /// static tables. Only the first call does this work. It must run before LoadPlayerDataLocally,
   /// which writes into playerData.
   /// </summary>
   public void InitPlayer(PlayerDataContainer customData = null)
   {
      if (!_isInitialized)
      {
         if (customData == null)
            playerData = new D_PlayerData();
         else
            playerData = new D_PlayerData(customData); //If we have custom data, use it

         D_AllStaticDatas.InitializeStaticData();
      }

      _isInitialized = true;
   }

   /// <summary>
   /// Load all player data locally
   /// </summary>
   public void LoadPlayerDataLocally()
   {
      // For each JSON blob, a stored non-empty value replaces the default in playerData. Otherwise
      // the default is serialized back, so on a first launch the key is created from the defaults.
      if (PlayerHeroData != null && PlayerHeroData != string.Empty &&
          ObscuredPrefs.HasKey("PlayerHeroes"))
         playerData.PlayerHeroes = JsonUtility.FromJson<PD_AllHeroCollections>(PlayerHeroData);
      else
         //Refresh this data
         PlayerHeroData = JsonUtility.ToJson(playerData.PlayerHeroes);

      // The deck cost is not stored, so it is recomputed from the loaded hero list each time the
      // deck loads.
      if (PlayerCurrentDeck != null && PlayerCurrentDeck != string.Empty &&
          ObscuredPrefs.HasKey("PlayerCurrentDeck"))
      {
         playerData.CurrentDeck = JsonUtility.FromJson<PD_CurrentDeck>(PlayerCurrentDeck);
         playerData.CurrentDeckCost = CurrentDeckCost(playerData.CurrentDeck.currentDeckHeroes);
      }
      else
         PlayerCurrentDeck = JsonUtility.ToJson(playerData.CurrentDeck);

      // The chest list is checked only for an empty value, with no HasKey test. An empty string
      // therefore writes the default list back.
      if (PlayerChestList != null && PlayerChestList != string.Empty)
         playerData.ChestOwned = JsonUtility.FromJson<PD_ChestOwned>(PlayerChestList);
      else
         PlayerChestList = JsonUtility.ToJson(playerData.ChestOwned);

      // The crown chest and shop blobs are tested only with HasKey, so an existing key with an
      // empty value still goes to JsonUtility.FromJson.
      if (ObscuredPrefs.HasKey("PlayerCrownChest"))
         playerData.CrownChestData = JsonUtility.FromJson<PD_CrownChest>(PlayerCrownChest);
      else
         PlayerCrownChest = JsonUtility.ToJson(playerData.CrownChestData);

      if (ObscuredPrefs.HasKey("PlayerShopHeroes"))
         playerData.ShopHeroesData = JsonUtility.FromJson<PD_ShopHeroesInfo>(PlayerShopHeroes);
      else
         PlayerShopHeroes = JsonUtility.ToJson(playerData.ShopHeroesData);

      // Numeric fields are copied only when their key exists, and no default is written back for
      // them. PlayerLevelOnLogin records the level at load time so later level changes can be
      // compared against it.
      if (ObscuredPrefs.HasKey("PlayerExp"))
      {
         playerData.PlayerExperience = PlayerExp;
         playerData.PlayerLevelOnLogin = D_AllStaticDatas.ExpToLevel(playerData.PlayerExperience);
      }

      if (ObscuredPrefs.HasKey("PlayerGold"))
      {
         playerData.PlayerGold = PlayerGold;
      }

      if (ObscuredPrefs.HasKey("PlayerHighestTrophy"))
      {
          playerData.PlayerHighestTrophy = PlayerHighestTrophy;
      }

      if (ObscuredPrefs.HasKey("PlayerSavedTrophy"))
      {
          playerData.PlayerTrophies = PlayerSavedTrophy;
      }

      if (ObscuredPrefs.HasKey("PlayerGem"))
      {
         playerData.PlayerGems = PlayerGem;
      }

      if (ObscuredPrefs.HasKey("PlayerSavedConsume"))
      {
         playerData.PlayerConsumables = JsonUtility.FromJson<PD_Consumables>(PlayerSavedConsumable);
      }

      // Only in test mode does loading also fill the consumable dictionary and compute every
      // hero's derived stats. Otherwise the dictionary keeps its contents until InitConsumables or
      // AddPlayerConsumables adds entries.
      if (C_PlayFabManager.Instance.testMode)
      {
         InitConsumables();
         InitAllHeroesStats();
      }

      if (ObscuredPrefs.HasKey("PlayerTutorialProgress"))
      {
          playerData.TutorialProgress = PlayerTutorialProgress;
      }

      //Penalty
      if (ObscuredPrefs.HasKey("IsGameEnded"))
      {
          // These two fields come back from the values that SaveWinResult, SaveGameProgress or
          // SavePlayerPenalty wrote in test mode.
          playerData.GameFinished = PP_IsGameEnded;
      }

      if (ObscuredPrefs.HasKey("LastGameDetails"))
      {
          playerData.LastGameDetails = PP_LastGameDetails;
      }

      //Additional stats
      if (ObscuredPrefs.HasKey("PlayerAdditionalInfo"))
      {
         // Kept in memory only until SaveWinResult writes it again.
         playerData.PlayerAddInfo = JsonUtility.FromJson<PD_AdditionalInfo>(PP_PlayerAdditionalInfo);
      }
   }

   /// <summary>
   /// Replaces the shop data, then saves it through SavePlayerShopHero without showing the loading
   /// popup.
   /// </summary>
   public void SetNewShopHeroesData(PD_ShopHeroesInfo newInfo)
   {
      Debug.Log("Shop heroes data refreshed");
      playerData.ShopHeroesData = newInfo;
      SavePlayerShopHero(false);
   }

   #region Assignment of hero
   /// <summary>
   /// Recomputes the derived stats of each owned hero from its saved level and its static card
   /// info.
   /// </summary>
   public void InitAllHeroesStats()
   {
      foreach (var a in playerData.PlayerHeroes.allHeroCollections)
      {
         HeroStaticCardInfo thisHeroStatic = D_AllStaticDatas.GetHeroCardInfo(a.heroId);
         GetHeroStats(a, thisHeroStatic);
      }
   }
   /// <summary>
   /// Looks up the owned hero through G_FormulaOne.GetThisHeroData and does nothing if that returns
   /// null.
   /// </summary>
   public void RefreshThisHeroStats(HeroId heroId) //Use this only if needed
    {
      HeroStaticCardInfo thisHeroStatic = D_AllStaticDatas.GetHeroCardInfo(heroId);
      PD_HeroData thisHeroData = G_FormulaOne.GetThisHeroData(heroId);
      if (thisHeroData != null)
         GetHeroStats(thisHeroData, thisHeroStatic);
   }
   public void RefreshThisHeroStats(PD_HeroData thisHero)
   {
      HeroStaticCardInfo thisHeroStatic = D_AllStaticDatas.GetHeroCardInfo(thisHero.heroId);
      GetHeroStats(thisHero, thisHeroStatic);
   }
   /// <summary>
   /// Update this hero's properties base on their level
   /// </summary>
   /// <param name="savedData"></param>
   /// <param name="staticData"></param>
   private void GetHeroStats(PD_HeroData savedData, HeroStaticCardInfo staticData)
   {
      // Overwrites all six derived stat fields on the saved hero object itself. Each field comes
      // from the hero's level combined with the static rarity or base stats. Because the object
      // belongs to PlayerHeroes, a later hero save persists the new values.
      savedData.heroStats.totalCard = G_FormulaOne.CardRequiredToUpgrade(staticData.rarity, savedData.heroLevel);
      savedData.heroStats.dmg = G_FormulaOne.HeroDamage(savedData.heroLevel, staticData.baseStats.damage);
      savedData.heroStats.speed = G_FormulaOne.HeroSpeed(savedData.heroLevel,staticData.baseStats.speed);
      savedData.heroStats.hp = G_FormulaOne.HeroHp(savedData.heroLevel, staticData.baseStats.health);
      savedData.heroStats.expGain = G_FormulaOne.ExpGainFromCard(staticData.rarity, savedData.heroLevel);
      savedData.heroStats.upgradeGold = G_FormulaOne.GoldRequiredToUpgrade(staticData.rarity, savedData.heroLevel);
   }

   /// <summary>
   /// If the hero is already owned, only its card count grows. Otherwise a new entry is built from
   /// heroId, 1 and amountToAdd, and its heroStats are not computed here.
   /// </summary>
   public void AddCardToCollection(HeroId heroId, int amountToAdd)
   {
      foreach (var a in playerData.PlayerHeroes.allHeroCollections)
      {
         if (a.heroId == heroId)
         {
            a.heroCardCount += amountToAdd;
            return;
         }
      }

      Debug.Log("New hero...");
      playerData.PlayerHeroes.allHeroCollections.Add(new PD_HeroData(heroId, 1, amountToAdd));
   }
   /// <summary>
   /// Works on a copy and replaces only the first slot holding removeHeroId, keeping its index. For
   /// example, [A,B,C] with B removed and D added gives [A,D,C]. Assigning through ref gives the
   /// caller the new list, while other holders of the old list see it unchanged. If removeHeroId is
   /// absent, the caller gets an unchanged copy.
   /// </summary>
   public void ReplaceCardToDeck(HeroId addHeroId, HeroId removeHeroId, ref List<HeroId> currentDeckList)

   {
      List<HeroId> preTranfer = new List<HeroId>(currentDeckList);

      for (int i = 0; i < currentDeckList.Count; i++)
      {
         if (currentDeckList[i] == removeHeroId)
         {
            preTranfer[i] = addHeroId;
            break;
         }
      }
      
      currentDeckList = preTranfer;
   }

   /// <summary>
   /// Adds up the energy cost, cast to int, of each hero with static info, divides by the full list
   /// count and rounds to one decimal. Heroes without static info add nothing but still count in
   /// the divisor. For example, costs 3,4,4,4,5,3,2,4 sum to 29, and 29/8 = 3.625 rounds to 3.6.
   /// </summary>
   public double CurrentDeckCost(List<HeroId> currentDeck)
   {
      double calcValue = 0;
      foreach (var a in currentDeck)
      {
         if (D_AllStaticDatas.GetHeroCardInfo(a) != null)
         {
            calcValue += (int) D_AllStaticDatas.GetHeroCardInfo(a).energyCost;
         }
      }

      calcValue /= currentDeck.Count;
      calcValue = Math.Round(calcValue,1);
      
      return calcValue;
   }

   #endregion

   #region Chest related stuff
   /// <summary>
   /// A slot counts as unlocking when its chest's timestamp parses as a DateTime. An empty or
   /// unparseable timestamp means no unlock has started.
   /// </summary>
   public bool IsChestUnlocking(ChestSlotId chestSlot) //Check if a chest is unlocking
   {
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == chestSlot)
         {
            if (DateTime.TryParse(a.timeStamp, out var dateTimeNow))
            {
               return true;
            }
         }
      }

      return false;
   }
   
   /// <summary>
   /// Among the two free-chest slots, picks the one whose timestamp is nearest to now in absolute
   /// seconds, in the past or the future. It falls back to CHEST_SLOT_FREECHEST when neither is
   /// owned. For example, one slot ending in 600 s and one that ended 120 s ago gives distances 600
   /// and 120, so the second is chosen. Convert.ToDateTime throws FormatException on a non-date
   /// string.
   /// </summary>
   public ChestSlotId GetEarliestFreeChest() //For free chest only
   {
      ChestSlotId id = ChestSlotId.CHEST_SLOT_FREECHEST;
      DateTime timeNow = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
      double diff = 0;
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == ChestSlotId.CHEST_SLOT_FREECHEST || a.slotId == ChestSlotId.CHEST_SLOT_FREECHEST2)
         {
            double localDiff = Math.Abs(Convert.ToDateTime(a.timeStamp).Subtract(timeNow).TotalSeconds);
            // A diff of 0 or less means no candidate has been taken yet, so the first free slot
            // seen is always accepted.
            if (diff <= 0 || localDiff < diff)
            {
               diff = localDiff;
               id = a.slotId;
            }
         }
      }

      return id;
   }

   /// <summary>
   /// Counts the free-chest slots whose time is now or already past. When
   /// ServerTimeGetter.singleton is null, no slot is counted and the result is 0.
   /// </summary>
   public int NumOfFreeChestUnlock()
   {
      int available = 0;
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == ChestSlotId.CHEST_SLOT_FREECHEST || a.slotId == ChestSlotId.CHEST_SLOT_FREECHEST2)
         {
            if (ServerTimeGetter.singleton != null)
            {
               if (Convert.ToDateTime(a.timeStamp).Subtract(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8()).TotalSeconds <= 0)
               {
                  available++;
               }
            }
         }
      }

      return available;
   }

   /// <summary>
   /// The input is remaining seconds as returned by GetTimerDiff. Any positive value means the
   /// chest is still locked, and 0 or less means it is ready.
   /// </summary>
   public bool IsChestLocked(double _timeDiff)
   {
      if (_timeDiff <= 0)
      {
         return false;
      }
      else
      {
         return true;
      }
   }
   
   /// <summary>
   /// Returns the seconds from timeNow until the slot's saved time, negative once that time has
   /// passed. While TutorialProgress is below 2, it returns tutorialChestTimer instead of the real
   /// difference. A slot with no parseable time yields the default DateTime, which gives a large
   /// negative value.
   /// </summary>
   public double GetTimerDiff(DateTime timeNow, ChestSlotId slotId)
   {
      var timeDiff = ThisChestSavedTime(slotId).Subtract(timeNow).TotalSeconds;
      if (playerData.TutorialProgress < 2)
      {
         return tutorialChestTimer;
      }

      return timeDiff;
   }

   /// <summary>
   /// Only ever sets CanCollectCrown to true, once the crown slot's timer reaches zero. Clearing it
   /// is left to whatever consumes the crown chest.
   /// </summary>
   public void RecheckCrownAvailable()
   {
      var timeDiff = Convert.ToDateTime(Instance.GetThisChestInfo(ChestSlotId.CHEST_SLOT_CROWNCHEST).timeStamp);
      if (Instance.GetTimerDiff(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8(), ChestSlotId.CHEST_SLOT_CROWNCHEST) <= 0)
      {
         Instance.playerData.CanCollectCrown = true;
      }
   }

   /// <summary>
   /// Returns the first matching slot whose timestamp parses. Otherwise it returns the default
   /// DateTime, because TryParse also writes the default on failure.
   /// </summary>
   public DateTime ThisChestSavedTime(ChestSlotId slotId)
   {
      DateTime timeSaved =  new DateTime();
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == slotId)
         {
            
            if (DateTime.TryParse(a.timeStamp, out timeSaved))
            {
               return timeSaved;
            }
         }
      }

      return timeSaved;
   }

   public bool IsSlotEmpty(ChestSlotId slotId)
   {
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == slotId)
         {
            return false;
         }
      }

      return true;
   }
   
   /// <summary>
   /// The crown chest is available once the counter has reached or passed its maximum.
   /// </summary>
   public bool IsCrownChestAvailable()
   {
      if (playerData.CrownChestCounter >= playerData.CrownChestMax)
      {
         return true;
      }

      return false;
   }

   /// <summary>
   /// A NONE rarity grants nothing. Otherwise, while fewer chests are owned than MaxChestSlots, the
   /// occupied slots are removed from a copy of AllChestSlots and the new chest takes the first
   /// slot left. For example, slots [S1,S2,S3,S4] with S1 and S3 owned leaves [S2,S4], so the chest
   /// goes to S2. When the slots are full, false is returned and nothing is stored.
   /// </summary>
   public bool GrantEarnedChest(AreaId areaId, ChestRarity chestRarity)
   {
      if (chestRarity == ChestRarity.NONE)
      {
         return false;
      }
      else
      {
         List<ChestSlotId> tempChestSlotList = new List<ChestSlotId>(playerData.AllChestSlots);
         if (playerData.ChestOwned.allOwnedChest.Count < playerData.MaxChestSlots)
         {
            foreach (var thisOwnedChest in playerData.ChestOwned.allOwnedChest)
            {
               tempChestSlotList.Remove(thisOwnedChest.slotId);
            }
            playerData.ChestOwned.allOwnedChest.Add(new PD_OwnedChestInfo(chestRarity, areaId, tempChestSlotList[0]));
            return true;
         }
         else //Chest is deleted
         {
            return false;
         }
      }
   }

   /// <summary>
   /// Stores the time with DateTime.ToString, which uses the current culture. The readers above
   /// parse it back with TryParse or Convert.ToDateTime, which also use the current culture, so
   /// writes and reads must run under the same culture.
   /// </summary>
   public void StartUnlockingChest(ChestSlotId slotId, DateTime unlockTime)
   {
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == slotId)
         {
            a.timeStamp = unlockTime.ToString();
            break;
         }
      }

   }

   /// <summary>
   /// Returns the first chest in the slot, or null when the slot is empty.
   /// </summary>
   public PD_OwnedChestInfo GetThisChestInfo(ChestSlotId slotId)
   {
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == slotId)
         {
            return a;
         }
      }

      return null;
   }

   /// <summary>
   /// Chests in the two free slots and the crown slot stay in the list, so their slot entries can
   /// be used again. A chest in any other slot is removed. tempList is the same list object as
   /// allOwnedChest, and the break right after Remove stops the foreach before it would move on
   /// over the changed collection.
   /// </summary>
   public void OpenChest(ChestSlotId slotId)
   {
      List<PD_OwnedChestInfo> tempList = playerData.ChestOwned.allOwnedChest;
      foreach (var a in playerData.ChestOwned.allOwnedChest)
      {
         if (a.slotId == slotId)
         {
            if (slotId == ChestSlotId.CHEST_SLOT_FREECHEST || 
                slotId == ChestSlotId.CHEST_SLOT_CROWNCHEST || 
                slotId == ChestSlotId.CHEST_SLOT_FREECHEST2 )
            {
               playerData.ChestOwned.allOwnedChest = tempList;
               break;
            }
            else
            {
               tempList.Remove(a);
               playerData.ChestOwned.allOwnedChest = tempList;
               break;
            }
         }
      }
   }

   /// <summary>
   /// Uses the same capacity test as GrantEarnedChest, so a true result here means a grant would
   /// find room.
   /// </summary>
   public bool GotChestSlot()
   {
      if (playerData.ChestOwned.allOwnedChest.Count < playerData.MaxChestSlots)
      {
         return true;
      }

      return false;
   }
   #endregion

   #region EXP RELATED
   public void InitPlayerExp()
   {
   }

   #endregion
   
   #region Consumables

   /// <summary>
   /// Copies each list entry into the dictionary by type. On the first type that is already present
   /// it returns instead of skipping, so entries after that one are not added, and a repeat call
   /// after a full fill adds nothing.
   /// </summary>
   public void InitConsumables()
   {
      foreach (var data in Instance.playerData.PlayerConsumables.consumablesList)
      {
         if (_consumableDictionary.ContainsKey(data.consumableType))
            return;
         
         _consumableDictionary.Add(data.consumableType, data);
      }
   }

   /// <summary>
   /// Adds the new entry, marked unlocked, to both the list and the dictionary. Dictionary.Add
   /// throws ArgumentException if the type is already present, and by then the list already holds
   /// the new entry.
   /// </summary>
   public void AddNewConsumables(ConsumableType type, int amount, bool localSave)
   {
      ConsumablesInfo newData = new ConsumablesInfo(type, amount, true);
      Instance.playerData.PlayerConsumables.consumablesList.Add(newData);
      _consumableDictionary.Add(type, newData);

      if (localSave)
         SaveConsumablesLocally();
   }
   /// <summary>
   /// An unknown type is ignored. The amount has no lower bound, so it can go negative. The UI
   /// refresh runs in both cases.
   /// </summary>
   public void DeductPlayerConsumables(ConsumableType type, int amount, bool localSave)
   {
      if (_consumableDictionary.ContainsKey(type))
      {
         _consumableDictionary[type].consumableAmount -= amount;
         if (localSave)
            SaveConsumablesLocally();
      }
      RefreshConsUI();
   }

   /// <summary>
   /// A type missing from the dictionary is first fetched from playerData through GetInfo. The
   /// entry is then marked unlocked before the amount is added, so an addition also unlocks the
   /// type.
   /// </summary>
   public void AddPlayerConsumables(ConsumableType type, int amount, bool localSave = false)
   {
      if (!_consumableDictionary.ContainsKey(type))
      {
         var info = Instance.playerData.PlayerConsumables.GetInfo(type);
         _consumableDictionary.Add(type, info);
      }

      if (!_consumableDictionary[type].consumableUnlock)
      {
         _consumableDictionary[type].consumableUnlock = true;
      }
      _consumableDictionary[type].consumableAmount += amount;
      
      if (localSave)
         SaveConsumablesLocally();
      RefreshConsUI();
   }

   /// <summary>
   /// Invokes the profile panel's static callback only when something is subscribed to it.
   /// </summary>
   private void RefreshConsUI()
   {
      ProfilePanel.refreshConsAmount?.Invoke();
   }

   /// <summary>
   /// Returns -1 so callers can tell a type with no entry apart from one that holds 0.
   /// </summary>
   public int GetConsumablesAmount(ConsumableType type)
   {
      if (_consumableDictionary.ContainsKey(type))
      {
         return _consumableDictionary[type].consumableAmount;
      }
      else
      {
         return -1;
      }
   }

   /// <summary>
   /// Changes only the selected type, not any amount, but still saves and refreshes like the amount
   /// changes.
   /// </summary>
   public void AddCurrentConsumables(ConsumableType type, bool localSave)
   {
      Instance.playerData.PlayerConsumables.currentConsumable = type;
      if (localSave)
         SaveConsumablesLocally();
      RefreshConsUI();
   }

   public ConsumableType GetCurrentConsumables()
   {
      return Instance.playerData.PlayerConsumables.currentConsumable;
   }

   /// <summary>
   /// Counts only the dictionary, so unlocked types that sit in playerData's list but were never
   /// loaded into the dictionary are not included.
   /// </summary>
   public int GetUnlockedConsumables()
   {
      int unlockedSlots = 0;
      foreach (var data in _consumableDictionary)
         if (data.Value.consumableUnlock)
            unlockedSlots++;

      return unlockedSlots;
   }

   /// <summary>
   /// Writes to prefs whatever testMode is set to, unlike the Save methods below, which send
   /// remotely outside test mode.
   /// </summary>
   public void SaveConsumablesLocally() //Direct save
   {
      Instance.PlayerSavedConsumable = JsonUtility.ToJson(Instance.playerData.PlayerConsumables);
   }

   #endregion
   #region Playerdata update

   /// <summary>
   /// Uses the pattern shared by the Save methods. Test mode writes prefs only. Otherwise the
   /// optional popup is shown, the data is sent, success hides the popup, and failure hides it and
   /// runs DisconnectedLogic.
   /// </summary>
   public void SaveConsumableAmount(bool showLoading)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         PlayerSavedConsumable = JsonUtility.ToJson(playerData.PlayerConsumables);
      }
      else
      {
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }

         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerSavedConsume", JsonUtility.ToJson(playerData.PlayerConsumables));
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Put this method if you want custom undo
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }

            DisconnectedLogic();
         });
      }
   }
   /// <summary>
   /// In test mode only the chest list is stored locally, while the remote branch also sends the
   /// crown chest data.
   /// </summary>
   public void SaveUnlockChest(bool showLoading = false) //Crown and all
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PlayerChestList = JsonUtility.ToJson(Instance.playerData.ChestOwned);
      }
      else
      {
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }

         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerChestList", JsonUtility.ToJson(Instance.playerData.ChestOwned));
         updateData.Add("PlayerCrownChest",JsonUtility.ToJson(Instance.playerData.CrownChestData));
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }

            DisconnectedLogic();
         });
      }
   }
   /// <summary>
   /// Test mode writes the six fields to prefs and then calls successCallback. The remote branch
   /// sends the same six fields, with the hero JSON under "PlayerAllHeroCards".
   /// </summary>
   public void SaveChestRewards(bool showLoading, Action successCallback, Action failCallback)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PlayerChestList = JsonUtility.ToJson(Instance.playerData.ChestOwned);
         Instance.PlayerHeroData = JsonUtility.ToJson(Instance.playerData.PlayerHeroes);
         Instance.PlayerCrownChest = JsonUtility.ToJson(Instance.playerData.CrownChestData);
         Instance.PlayerGem = Instance.playerData.PlayerGems;
         Instance.PlayerGold = Instance.playerData.PlayerGold;
         SaveConsumablesLocally();
         successCallback?.Invoke();
      }
      else
      {
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }

         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerChestList", JsonUtility.ToJson(Instance.playerData.ChestOwned));
         updateData.Add("PlayerAllHeroCards", JsonUtility.ToJson(Instance.playerData.PlayerHeroes));
         updateData.Add("PlayerCrownChest", JsonUtility.ToJson(Instance.playerData.CrownChestData));
         updateData.Add("PlayerGem", Instance.playerData.PlayerGems.ToString());
         updateData.Add("PlayerGold", Instance.playerData.PlayerGold.ToString());
         updateData.Add("PlayerSavedConsume", JsonUtility.ToJson(Instance.playerData.PlayerConsumables));
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            failCallback?.Invoke();
            DisconnectedLogic();
         });
         successCallback?.Invoke();
      }
   }
   /// <summary>
   /// Sends both trophy counts through the "UpdateTrophy" server script instead of
   /// UpdatePlayerData. It has no test-mode branch and no loading popup, and success does nothing
   /// further.
   /// </summary>
   public void SaveTrophyProgress()
   {
      object saveData = new
      {
         trophyAmount = playerData.PlayerTrophies,
         highestTrophyAmount = playerData.PlayerHighestTrophy
      };
      
      C_PlayFabManager.Instance.ExecuteServerScript("UpdateTrophy", saveData, () => //Connected
      {

      }, () => //FAIL
      {
         DisconnectedLogic();
      });
   }
   /// <summary>
   /// Sends only the deck. The cached CurrentDeckCost is not part of it and is rebuilt on load.
   /// </summary>
   public void SaveCurrentDeck(bool showLoading)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PlayerCurrentDeck = JsonUtility.ToJson(playerData.CurrentDeck);
      }
      else
      {
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }

         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerCurrentDeck", JsonUtility.ToJson(playerData.CurrentDeck));
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }

            DisconnectedLogic();
         });
      }
   }

   /// <summary>
   /// Holds the pending delayed hero save so that a newer request can cancel it.
   /// </summary>
   private Coroutine upgradeHeroRoutine;
   /// <summary>
   /// In test mode the save happens at once and spamSaveTime is ignored. Otherwise a positive
   /// spamSaveTime restarts the timer on each call, so only the last call in a burst saves,
   /// spamSaveTime seconds later. For example, calls at t=0, 1 and 2 with 3 produce one save at
   /// t=5. The delayed call passes 0 to skip the timer and serializes the data as it is when it
   /// runs.
   /// </summary>
   public void SaveHeroCard(bool showLoading, int spamSaveTime)//   If we don't want spam saving, put 0
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PlayerHeroData = JsonUtility.ToJson(Instance.playerData.PlayerHeroes);
         Instance.PlayerGold = Instance.playerData.PlayerGold;
         Instance.PlayerExp = Instance.playerData.PlayerExperience;
      }
      else
      {
         if (spamSaveTime > 0)
         {
            if(upgradeHeroRoutine != null)
               StopCoroutine(upgradeHeroRoutine);
            upgradeHeroRoutine =
               StartCoroutine(StartSpamTimer(spamSaveTime, () => { SaveHeroCard(showLoading, 0); })); //No spam save
            return;
         }
         
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }
         
         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerAllHeroCards", JsonUtility.ToJson(Instance.playerData.PlayerHeroes));
         updateData.Add("PlayerGold", Instance.playerData.PlayerGold.ToString());
         updateData.Add("PlayerExp", Instance.playerData.PlayerExperience.ToString());
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            DisconnectedLogic();
         });
      }
   }
   /// <summary>
   /// In the remote branch, trophies are saved first through their own server script, and the
   /// remaining fields follow in one dictionary. GameFinished goes as its decimal string.
   /// </summary>
   public void SaveWinResult(bool showLoading)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         PlayerCrownChest = JsonUtility.ToJson(playerData.CrownChestData);
         PlayerChestList = JsonUtility.ToJson(playerData.ChestOwned);
         PP_PlayerAdditionalInfo = JsonUtility.ToJson(playerData.PlayerAddInfo);
         PlayerGold = playerData.PlayerGold;
         PlayerSavedTrophy = playerData.PlayerTrophies;
         PP_IsGameEnded = playerData.GameFinished;
         PP_LastGameDetails = playerData.LastGameDetails;

      }
      else
      {
         SaveTrophyProgress(); //Save trophy
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }
      
         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerCrownChest", JsonUtility.ToJson(Instance.playerData.CrownChestData));
         updateData.Add("PlayerChestList", JsonUtility.ToJson(Instance.playerData.ChestOwned));
         updateData.Add("PlayersAdditionalInfo", JsonUtility.ToJson(playerData.PlayerAddInfo));
         updateData.Add("PlayerGold", Instance.playerData.PlayerGold.ToString());
         updateData.Add("IsGameFinished", Instance.playerData.GameFinished.ToString());
         updateData.Add("LastGameDetails", Instance.playerData.LastGameDetails);

         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            DisconnectedLogic();
         });
      }
   }

   /// <summary>
   /// Holds the pending delayed shop save, cancelled and replaced like upgradeHeroRoutine.
   /// </summary>
   private Coroutine buyShopCardRoutine;
   /// <summary>
   /// Uses the same debounce as SaveHeroCard: a positive spamTime delays the save and merges rapid
   /// calls into one. Test mode saves immediately.
   /// </summary>
   public void SaveShopHeroCard(bool showLoading, int spamTime)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PlayerShopHeroes = JsonUtility.ToJson(Instance.playerData.ShopHeroesData);
         Instance.PlayerHeroData = JsonUtility.ToJson(Instance.playerData.PlayerHeroes);
         PlayerGold = playerData.PlayerGold;
      }
      else
      {
         if (spamTime > 0)
         {
            //Don't call too much per time
            if(buyShopCardRoutine != null)
               StopCoroutine(buyShopCardRoutine);
            
            buyShopCardRoutine = 
               StartCoroutine(StartSpamTimer(spamTime,
               () =>
               {
                  SaveShopHeroCard(showLoading, 0);     //Dont start this again
               }));

            return;
         }

         if (showLoading)
         {
           
            SetActiveUpdateLoading(true);
         }

         
         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerShopHeroes", JsonUtility.ToJson(Instance.playerData.ShopHeroesData));
         updateData.Add("PlayerAllHeroCards", JsonUtility.ToJson(Instance.playerData.PlayerHeroes));
         updateData.Add("PlayerGold", playerData.PlayerGold.ToString());

         Debug.Log("Update player data...");
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            DisconnectedLogic();
         });
      }
   }

   /// <summary>
   /// Calls C_GameManager.Instance directly, without the null check that SetActiveUpdateLoading
   /// performs.
   /// </summary>
   public void SaveTutorialProgress(bool showLoading)
   {
       if (C_PlayFabManager.Instance.testMode)
       {
           Debug.Log("SPDL");
           Instance.PlayerTutorialProgress = playerData.TutorialProgress;
       }
       else
       {
           if (showLoading)
           {
               C_GameManager.Instance.SetActiveLoadingPopUp(true);
           }

           C_PlayFabManager.Instance.UpdatePlayerData(
               new Dictionary<string, string> { { "PlayerTutorialProgress", playerData.TutorialProgress.ToString() } },
               () => //Good
               {
                   if (showLoading)
                   {
                       C_GameManager.Instance.SetActiveLoadingPopUp(false);
                   }
               }, () => //Bad
               {
                   if (showLoading)
                   {
                       C_GameManager.Instance.SetActiveLoadingPopUp(false);
                   }
                   DisconnectedLogic();
               });
       }
   }
   /// <summary>
   /// Here the callbacks wait for the result: success runs after the request completes, and failure
   /// runs DisconnectedLogic before failCallback.
   /// </summary>
   public void SaveGoldAndGem(bool showLoading, Action successCallback = null, Action failCallback = null)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PlayerGem = Instance.playerData.PlayerGems;
         Instance.PlayerGold = Instance.playerData.PlayerGold;
         successCallback?.Invoke();
      }
      else
      {
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }

         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerGold", Instance.playerData.PlayerGold.ToString());
         updateData.Add("PlayerGem", Instance.playerData.PlayerGems.ToString());
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
               
            }
            successCallback?.Invoke();
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            DisconnectedLogic();
            failCallback?.Invoke();
         });
      }
   }

   /// <summary>
   /// The popup is shown before the branch, so in test mode it is shown and hidden within the same
   /// call.
   /// </summary>
   public void SaveGameProgress(bool showLoading)
   {
      if (showLoading)
      {
         SetActiveUpdateLoading(true);
      }
      
      if (C_PlayFabManager.Instance.testMode)
      {
         Instance.PP_IsGameEnded = Instance.playerData.GameFinished;
         Instance.PP_LastGameDetails = Instance.playerData.LastGameDetails;
         if (showLoading)
         {
            SetActiveUpdateLoading(false);
         }

      }
      else
      {
         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("IsGameFinished", Instance.playerData.GameFinished.ToString());
         updateData.Add("LastGameDetails", Instance.playerData.LastGameDetails);
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () =>
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            DisconnectedLogic();
         });
      }
   }

   /// <summary>
   /// Test mode stores the fixed values 1 and "Test" rather than playerData's fields. The remote
   /// branch sends GameFinished and trophies through the "UpdatePlayerPenalty" server script.
   /// </summary>
   public void SavePlayerPenalty(bool showLoading)
   {
      if (C_PlayFabManager.Instance.testMode)
      {
         PP_IsGameEnded = 1;
         PP_LastGameDetails = "Test";
         PlayerSavedTrophy = playerData.PlayerTrophies;
      }
      else
      {
         if (showLoading)
         {
            SetActiveUpdateLoading(true);
         }
         
         C_PlayFabManager.Instance.ExecuteServerScript("UpdatePlayerPenalty",
            new
            {
               gameFinishedStatus = Instance.playerData.GameFinished,
               trophyAmount = Instance.playerData.PlayerTrophies
            }, () => //Good
            {
               if (showLoading)
               {
                  SetActiveUpdateLoading(false);
               }
            }, () => //Fail
            {
               if (showLoading)
               {
                  SetActiveUpdateLoading(false);
               }
               DisconnectedLogic();

            });
      }
   }

   /// <summary>
   /// The popup opens before the branch, as in SaveGameProgress. Only the shop data is written.
   /// </summary>
   public void SavePlayerShopHero(bool showLoading)
   {
      if (showLoading)
      {
         SetActiveUpdateLoading(true);
      }
      
      if (C_PlayFabManager.Instance.testMode)
      {
         PlayerShopHeroes = JsonUtility.ToJson(playerData.ShopHeroesData);
         if (showLoading)
         {
            SetActiveUpdateLoading(false);
         }
      }
      else
      {
         Dictionary<string, string> updateData = new Dictionary<string, string>();
         updateData.Add("PlayerShopHeroes", JsonUtility.ToJson(playerData.ShopHeroesData));
         C_PlayFabManager.Instance.UpdatePlayerData(updateData, () => //Good
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
         }, () => //Fail
         {
            if (showLoading)
            {
               SetActiveUpdateLoading(false);
            }
            DisconnectedLogic();
         });
      }
   }

   /// <summary>
   /// Test mode writes nothing locally. The remote branch uses the single key and value form of
   /// UpdatePlayerData.
   /// </summary>
   public void SaveEventProgress(bool showLoading)
   {
      if (showLoading)
      {
         SetActiveUpdateLoading(true);
      }
      
      if (C_PlayFabManager.Instance.testMode)
      {
         
         if (showLoading)
         {
            SetActiveUpdateLoading(false);
         }
      }
      else
      {
          C_PlayFabManager.Instance.UpdatePlayerData("PlayerEventProgress",
              JsonUtility.ToJson(Instance.playerData.PlayerEventProgress),
              () =>
              {
                  if (showLoading)
                  {
                      SetActiveUpdateLoading(false);
                  }
              }, () => //Bad
              {
                  if (showLoading)
                  {
                      SetActiveUpdateLoading(false);
                  }

                  DisconnectedLogic();
              });
      }
   }

    #endregion

    #region General
    /// <summary>
    /// Skips the popup when no C_GameManager exists.
    /// </summary>
    public void SetActiveUpdateLoading(bool isActive)
   {
      if (C_GameManager.Instance != null)
         C_GameManager.Instance.SetActiveLoadingPopUp(isActive);
   }

   /// <summary>
   /// Shows the sudden-disconnect popup. Its confirm action starts the switch to the "00_Launcher"
   /// scene as a coroutine on this persistent object.
   /// </summary>
   public void DisconnectedLogic()
   {
      Debug.Log("Disconnected....");
      C_GameManager.Instance.ShowPopupMessage("Common/SuddenDC",
         () =>
         {
            StartCoroutine(C_GameManager.Instance.SwitchScene("00_Launcher"));
         });
   }

   #region Misc

   /// <summary>
   /// Returns "None" when nothing has been played. Otherwise it returns the static card name of the
   /// hero with the highest count. Because the comparison is &gt;=, a tie goes to the later entry:
   /// counts A=5, B=5 give B.
   /// </summary>
   public string GetCurrentFavHero()
   {
      string message = "None";
      HeroId favHero = HeroId.SQUARREL;
      int highestCount = 0;
   
      if (playerData.PlayerAddInfo.heroPlayedCount.Count <= 0)
         return message;

      foreach (var a in playerData.PlayerAddInfo.heroPlayedCount)
      {
         if (a.timesPlayed >= highestCount)
         {
            favHero = a.heroId;
            highestCount = a.timesPlayed;
         }
      }

      message = D_AllStaticDatas.GetHeroCardInfo(favHero).name;
      return message;
   }

   /// <summary>
   /// Adds to an existing hero's count or appends a new entry. The change stays in memory until
   /// SaveWinResult sends PlayerAddInfo.
   /// </summary>
   public void UpdateHeroPlayedCount(HeroId thisHero, int amountToAdd)
   {
      foreach (var a in playerData.PlayerAddInfo.heroPlayedCount)
      {
         if (a.heroId == thisHero)
         {
            a.timesPlayed += amountToAdd;
            return;
         }
      }
      
      playerData.PlayerAddInfo.heroPlayedCount.Add(new HeroPlayedCount(thisHero, amountToAdd));
   }

   /// <summary>
   /// Changes memory only; SaveEventProgress persists it.
   /// </summary>
   public void UpdateEventProgress(int amount)
   {
      playerData.PlayerEventProgress.progress += amount;
   }

    #endregion

    #endregion
    //Spam timer



    private IEnumerator StartSpamTimer(int timeLeft, Action updateCallback)
   {
      // Waits timeLeft seconds of scaled game time before running the callback. A value of 0 or
      // less ends at once without calling it.
      if (timeLeft > 0)
      {
         yield return new WaitForSeconds(timeLeft);
         updateCallback?.Invoke();
      }
      else
      {
         yield break;
      }
   }

   #region   Tutorial

   /// <summary>
   /// Seconds that GetTimerDiff returns for every chest while TutorialProgress is below 2.
   /// </summary>
   double tutorialChestTimer = 2000;

   #endregion


}
