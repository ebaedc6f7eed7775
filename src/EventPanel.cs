using System;
using System.Collections;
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
