using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page 4 of the main menu: the daily event's hero, the time left, the progress out of five and a
/// reward for each of the five tiers. Tier i can be claimed once the progress is past it; claiming
/// grants the reward through GameEventManager, which then plays the open-chest screen.
/// </summary>
public class EventPanel : BasePanel
{
    private const int TierCount = 5;

    [Header("References")]
    [SerializeField] private Image heroImage;
    [SerializeField] private Text eventNameText;
    [SerializeField] private Text eventDescriptionText;
    [SerializeField] private Text eventTimerText;
    [SerializeField] private Text progressText;
    [SerializeField] private Text[] tierTexts;
    [SerializeField] private Text[] rewardAmountTexts;
    [SerializeField] private Button[] claimButtons;
    [SerializeField] private Button battleButton;

    private EventRewardItem[] _rewards = new EventRewardItem[TierCount];
    private Coroutine _timerRoutine;

    private void Awake()
    {
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().eventPanel = this;
        GameEventManager.Instance.eventPanel = this;

        for (int i = 0; i < TierCount; i++)
        {
            int tier = i;
            claimButtons[i].onClick.AddListener(() => OnClaimButton(tier));
        }
        battleButton.onClick.AddListener(OnBattleButton);
    }

    /// <summary>
    /// Nothing is shown until GameEventManager has fetched the event, which sets eventHero.
    /// </summary>
    protected override void OnRefresh()
    {
        if (GameEventManager.Instance.eventHero != null)
        {
            Refresh();
        }
    }

    /// <summary>
    /// The event id is the featured hero's HeroId name, and every tier's reward is cards of that
    /// hero.
    /// </summary>
    public void Refresh()
    {
        HeroId eventHeroId = GameEventManager.Instance.eventHero.heroId;
        PD_EventProgress eventProgress = C_PlayerManager.Instance.playerData.PlayerEventProgress;

        heroImage.sprite = GameEventManager.Instance.GetEventHeroSprite();
        eventNameText.text = C_LocalizationManager.instance.GetLocalizeEventName(eventHeroId.ToString());
        eventDescriptionText.text = C_LocalizationManager.instance.GetLocalizeEventDescription(eventHeroId.ToString());
        progressText.text = eventProgress.progress + "/" + TierCount;

        for (int i = 0; i < TierCount; i++)
        {
            _rewards[i] = new EventRewardItem(i, eventHeroId);
            tierTexts[i].text = C_LocalizationManager.instance.GetLocalizeEventTier() + " " + (i + 1);
            rewardAmountTexts[i].text = "x" + _rewards[i].amount;
            claimButtons[i].gameObject.SetActive(eventProgress.claimed[i] == 0);
            claimButtons[i].interactable = eventProgress.progress > i;
        }

        if (_timerRoutine != null)
        {
            StopCoroutine(_timerRoutine);
        }
        _timerRoutine = StartCoroutine(UpdateEventTimer());
    }

    private IEnumerator UpdateEventTimer()
    {
        double secondsLeft = GameEventManager.Instance.GetTimeDiff();
        while (secondsLeft > 0)
        {
            SetTimerText(secondsLeft);
            yield return new WaitForSeconds(1f);
            secondsLeft = GameEventManager.Instance.GetTimeDiff();
        }
        SetTimerText(0);
    }

    private void SetTimerText(double secondsLeft)
    {
        TimeSpan timeLeft = TimeSpan.FromSeconds(secondsLeft);
        eventTimerText.text = C_LocalizationManager.instance.GetLocalizeEventTimer() + " " +
            (int)timeLeft.TotalHours + C_LocalizationManager.instance.GetLocalizeHour() + " " +
            timeLeft.Minutes + C_LocalizationManager.instance.GetLocalizeMinute() + " " +
            timeLeft.Seconds + C_LocalizationManager.instance.GetLocalizeSecond();
    }

    /// <summary>
    /// An AI battle with the player's deck against the event's own AI. The board carries the
    /// "event" tag, so C_Battle counts a win toward the progress instead of granting a chest, and
    /// played spares the loading popup when the event page is opened again.
    /// </summary>
    private void OnBattleButton()
    {
        if (GameEventManager.Instance.eventHero == null) return;

        C_GameManager.Instance.ButtonSFX();
        D_PlayerData playerData = C_PlayerManager.Instance.playerData;
        SO_AISettings aiSettings = GameEventManager.Instance.GetGameEvent(GameEventManager.Instance.eventHero.heroId.ToString()).aiSettings[0];
        List<CardInfo> cards = new List<CardInfo>();
        foreach (HeroId heroId in playerData.CurrentDeck.currentDeckHeroes)
        {
            if (heroId != HeroId.HERO_ID_NOHERO)
            {
                cards.Add(new CardInfo { heroId = heroId, level = playerData.GetHeroDataByHeroId(heroId).heroLevel });
            }
        }

        BattleBoard board = C_GameManager.Instance.GenerateBattleBoard(C_PlayerManager.Instance.Dimension,
            new DeckInfo { cards = cards.ToArray() }, playerData.PlayerConsumables.consumablesList, C_PlayerManager.Instance.PlayerLevel,
            playerData.PlayerTrophies, playerData.PlayerName, aiSettings.aiDeck, null, (int)aiSettings.aiLevel, playerData.PlayerTrophies,
            aiSettings.aiNamePool[0], new BattleReward(), new BattlePenalty(), aiSettings);
        board.players[1].controlType = ControlPanelType.AI;
        board.tags = new KeyTag[] { new KeyTag { tagName = "event" } };
        GameEventManager.Instance.played = true;
        C_GameManager.Instance.battleBoard = board;
        C_GameManager.Instance.StartCoroutine(C_GameManager.Instance.SwitchScene("10_BattleScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f),
            C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
    }

    /// <summary>
    /// The tier is marked claimed and saved before the reward is given, so it can't be claimed
    /// twice.
    /// </summary>
    private void OnClaimButton(int tier)
    {
        PD_EventProgress eventProgress = C_PlayerManager.Instance.playerData.PlayerEventProgress;
        if (eventProgress.progress <= tier || eventProgress.claimed[tier] != 0) return;

        C_GameManager.Instance.ButtonSFX();
        eventProgress.claimed[tier] = 1;
        C_PlayerManager.Instance.SaveEventProgress(false);
        GameEventManager.Instance.GiveReward(_rewards[tier]);
        Refresh();
    }
}
