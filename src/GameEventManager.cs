/*
 * A persistent singleton that loads the static event definitions into a dictionary keyed by id,
 * and tracks the active event's id, hero and end time. OnEventButton asks the PlayFab manager for
 * title data with GetEventData as the callback. GetEventData parses the id and time, scrolls the
 * panel to screen 4, resets daily progress when it is stale, refreshes the event panel and hides
 * the loading popup. GiveReward credits the player and then shows the reward through the current
 * screen's C_OpenChest controller.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using Framework.Common.Event;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameEventManager : MonoBehaviour
{
    #region Singleton
    public static GameEventManager Instance;
    #endregion
     
    #region Events
    private Dictionary<string, GameEvent> gameEventDict = new Dictionary<string, GameEvent>();
    // Current game event AI settings
    public SO_AISettings[] aiSettings;
    private SO_EventData gameEventData;
    private Sprite[] eventHeroSprite;
    // Current Active an event
    public GameEvent activeEvent;
    private string activeEventId = null;
    private DateTime eventEndTime;
    public HeroStaticCardInfo eventHero;
    #endregion

    #region Inspector Assigned
    public EventPanel eventPanel;
    #endregion

    #region Properties
    public bool played;
    #endregion

    #region LifeCycle		
    /// <summary>
    /// The first instance is kept and survives scene loads; any later copy destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }
    
    private void Start()
    {
        gameEventData = Resources.Load<SO_EventData>("99_StaticDatas/GameEventData");
        foreach (GameEvent e in gameEventData.gameEvent)
        {
            // Dictionary.Add throws on a duplicate or null id, so each event id in the data asset
            // must be unique.
            gameEventDict.Add(e.id, e);
        }
        eventHeroSprite = gameEventData.eventHeroSprite;
    }
    #endregion



    #region OnClick
    public void OnEventButton()
    {
        // When played is set, it is cleared and the loading popup is not shown for this request;
        // GetEventData hides the popup either way.
        if (played)
        {
            played = false;
        }
        else
        {
            C_GameManager.Instance.SetActiveLoadingPopUp(true);
        }

        // Get title data
        C_PlayFabManager.Instance.GetTitleData(GetEventData);
    }
    #endregion

    #region Public Function
    public void              GetEventData(string id, string time)
    {
        activeEventId = id;
        // The id must name a HeroId enum member and the time must be parseable, otherwise
        // Enum.Parse or DateTime.Parse throws before the popup is hidden.
        eventEndTime = DateTime.Parse(time);
        eventHero = D_AllStaticDatas.GetHeroCardInfo((HeroId)Enum.Parse(typeof(HeroId), id));
        EventDispatcher.TriggerEvent("PanelEvent.OnHorizontalScrollSnapGoToScreen", 4);
        CheckTimestamp();
        C_GameManager.Instance.SetActiveLoadingPopUp(false);
    }

    public void              CheckTimestamp()
    {
        // When the stored timestamp differs from today's string, the progress is replaced with a
        // new record and saved, which resets it once per day.
        if (G_FormulaOne.GetTodayInString() != C_PlayerManager.Instance.playerData.PlayerEventProgress.timestamp)
        {
            C_PlayerManager.Instance.playerData.PlayerEventProgress = new PD_EventProgress();
            C_PlayerManager.Instance.SaveEventProgress(false);
        }
        eventPanel.Refresh();
    }

    public void              SaveEventProgress()
    {
        // Can't go over 5
        if (C_PlayerManager.Instance.playerData.PlayerEventProgress.progress < 5)
        {
            C_PlayerManager.Instance.UpdateEventProgress(1);
            C_PlayerManager.Instance.SaveEventProgress(false);
        }
    }

    public void              GiveReward(EventRewardItem tierReward)
    {
        if (tierReward != null)
        {
            switch (tierReward.rewardType)
            {
                case EventRewardType.GOLD:
                    C_PlayerManager.Instance.playerData.PlayerGold += (int)tierReward.amount;
                    C_PlayerManager.Instance.SaveGoldAndGem(true, null, null);
                    break;
                case EventRewardType.GEM:
                    C_PlayerManager.Instance.playerData.PlayerGems += (int)tierReward.amount;
                    C_PlayerManager.Instance.SaveGoldAndGem(true, null, null);
                    break;
                case EventRewardType.CHEST:
                    Debug.Log("Open Chest");
                    break;
                case EventRewardType.CARD:
                    C_PlayerManager.Instance.AddCardToCollection(tierReward.heroId, (int)tierReward.amount);
                    C_PlayerManager.Instance.SaveHeroCard(true, 0);
                    if (BottomMainMenuPanel.SetNewHeroCard != null)
                        BottomMainMenuPanel.SetNewHeroCard(tierReward.heroId);
                    if (BottomMainMenuPanel.RefreshHeroCardUI != null)
                        BottomMainMenuPanel.RefreshHeroCardUI(tierReward.heroId);
                    break;
                default:
                    Debug.Log("Reward type does not exist.");
                    break;
            }
            
            if(MainMenuPanel.RefreshPlayerUI != null)
                MainMenuPanel.RefreshPlayerUI(false);
            if (ShopPanel.RefreshShopButtons != null)
                ShopPanel.RefreshShopButtons();
            
            // This runs for every non-null reward, whatever its type. It builds a FREE chest from
            // the reward's heroId and amount, and the current screen must have a C_OpenChest
            // controller.
            Chest currentChest = new Chest
            {
                chestInfo = new ChestDistribution
                {
                    chestType = ChestType.FREE,
                }
            };
            currentChest.AddHeroToList(tierReward.heroId, (int)tierReward.amount);
            C_GameManager.Instance.currentScreenManager.GetGameController<C_OpenChest>().StartOpenChest(currentChest);
        }
    }

    #region Getter

    public GameEvent GetGameEvent(string id)
    {
        // Unknown ids return null instead of throwing.
        if (gameEventDict.ContainsKey(id))
        {
            return gameEventDict[id];
        }
        else
        {
            return null;
        }
    }

    public Sprite GetEventHeroSprite()
    {
        // The sprite array is indexed by the hero's enum value. It requires eventHero to be set by
        // GetEventData or SetActiveEventId first.
        return eventHeroSprite[(int)eventHero.heroId];
    }

    public double GetTimeDiff()
    {
        var currentDateTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
        // Gives the seconds left until the event ends, and a negative value once it has passed.
        // For example, an end of 12:00 and a time of 11:30 gives 1800.
        return eventEndTime.Subtract(currentDateTime).TotalSeconds;
    }
    #endregion
    #region Setter
    /// <summary>
    /// Does the same id parsing as GetEventData, without changing the end time, scrolling or
    /// refreshing.
    /// </summary>
    public void SetActiveEventId(string id)
    {
        activeEventId = id;
        eventHero = D_AllStaticDatas.GetHeroCardInfo((HeroId)Enum.Parse(typeof(HeroId), id));
    }

    public void SetEventEndTime(DateTime dateTime)
    {
        eventEndTime = dateTime;
    }
    #endregion

    #endregion

}
