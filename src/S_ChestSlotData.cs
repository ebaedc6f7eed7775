/*
 * Drives one chest slot button in the main menu. On enable it loads the slot's chest info from the
 * player manager, works out the remaining unlock time, and, while the slot is unlocking, runs a
 * once-per-second coroutine. That coroutine formats the countdown, pushes it to
 * MainMenuPanel.UpdateChestTimer, and switches the slot to its open look once the stored timestamp
 * has passed. Behaviour branches on thisSlotId: the two free slots and the crown slot have their
 * own rules, and every other id is treated as a normal chest. Normal slots share static actions
 * and the player-wide CanUnlockChest flag, so starting one unlock greys the idle ones. Clicks
 * either open ChestPanel, handing it a delegate that starts the unlock here, or open the chest and
 * grant its rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UTNotifications;
using UnityEngine;
using UnityEngine.UI;
using System;
using Framework.Common.Event;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Expects its parent to carry a ChestSystem, which OpenThisChest uses to generate rewards, and a
/// Button on the same object.
/// </summary>
public class S_ChestSlotData : MonoBehaviour
{
    private Button _chestButton;
    private ChestSystem _chestSystem;
    private Text _gemCostText;
    private GameObject _openNowImage;
    private Image _chestImage;

    /// <summary>
    /// Opaque white restores any graphic; half-transparent dims free and crown slots while they
    /// count down; grey marks normal slots that cannot start an unlock.
    /// </summary>
    private readonly Color _defaultColor = new Color(1, 1, 1, 1);
    private readonly Color _halfTransColor = new Color(1, 1, 1, 0.5f);
    private readonly Color _cantUnlockColor = new Color(0.37f, 0.37f, 0.37f, 1);

    /// <summary>
    /// Recomputed every five seconds by UpdatePrice and passed to ChestPanel and the chest timer
    /// event; stays 0 until UpdatePrice first runs.
    /// </summary>
    private int _unlockNowPrice;
    /// <summary>
    /// Starts true in Awake; cleared when the countdown reaches zero, the crown chest becomes
    /// available, or the chest is opened instantly, and OnClickCall only opens the chest directly
    /// once it is false.
    /// </summary>
    private bool _isLocked;
    private bool _isUnlocking;
    /// <summary>
    /// Handles kept so InstantOpenChest can stop the countdown and price loop before opening.
    /// </summary>
    private Coroutine _timerCoroutine;
    private Coroutine _unlockNowCoroutine;
    private PD_OwnedChestInfo _thisChestInfo;
    /// <summary>
    /// Wraps UnlockThisChest so ChestPanel can start the unlock for this slot without a reference
    /// to its internals.
    /// </summary>
    private Action _unlockChest;

    /// <summary>
    /// Default labels, replaced in Awake by localized text; used as the heading above the countdown
    /// for free and crown slots.
    /// </summary>
    private string _defaultFreeChestTxt = "FREE CHESTS\n";
    private string _defaultCrownChestTxt = "CELL CHEST\n";

    /// <summary>
    /// Static multicast actions shared by every normal slot instance, so one invocation greys or
    /// restores all of them at once.
    /// </summary>
    public static Action disableNormalChestUI;
    private static Action _enableNormalChestUI;
    /// <summary>
    /// Seconds left until the chest opens; decremented each tick and recomputed from server time in
    /// InitTimeLeft, on resume and on quit.
    /// </summary>
    [HideInInspector] public double _timeLeft;
    [HideInInspector] public Timer _timer;
    public ChestSlotId thisSlotId;

    [Header("References")]
    public GameObject timerIcon; //put timerIcon gameobject here
    public GameObject timerText;
    public Sprite openNowBorder;                    //sprite for border
    public Sprite defaultBorder;                    //deault border for chest
    public Image chestFrame;                        //Free Chests and Cel Chest
    public GameObject timerBackground;              //the card holder for timer icon and text
    public Image chestBorder;
    public Image glowImg;
    public Image chestImg;
    public Text chestSlotTime;
    public GameObject chestSlotText;

    [Header("Free Chest Ref")]
    public Image freeChestIcon;
    public Sprite fullChest, halfChest, emptyChest;

    [Header("Crown Chest Ref")]
    public Image crownChestIcon;
    public Sprite disableCrown;
    public Sprite enableCrown;

    [Header("References")]
    public Transform starShinerTransform;

    public I2.Loc.Localize mMLocInstFitter;
    public I2.Loc.Localize mMLocInstContent;

    private void Awake()
    {
        // Initialized here so the schedule and cancel calls in the pause and quit handlers have a
        // ready notification manager.
        UTNotifications.Manager.Instance.Initialize(false, 0, false);

        _unlockChest += UnlockThisChest;
        MainMenuPanel.InstantOpenChest += InstantOpenChest;
        _chestSystem = transform.parent.GetComponent<ChestSystem>();
        _chestButton = transform.GetComponent<Button>();
        _chestButton.onClick.AddListener(OnClickCall);
        chestSlotTime = transform.GetComponent<Text>("TimerText");
        // Picks up an unlock started in an earlier session so OnEnable resumes its countdown.
        _isUnlocking = C_PlayerManager.Instance.IsChestUnlocking(thisSlotId);
        _isLocked = true;

        // Only normal slots join the shared grey-out and restore actions, so free and crown slots
        // are never recoloured by them.
        if (IsNormalChest()) //both purple and gold chests getters
        {
            _enableNormalChestUI += EnableNormalChestUI;    //subscription to normal chest colour change
            disableNormalChestUI += DisableNormalChestUI;
        }

        // Normal slots own a gem cost label, a chest image and an open-now background that stays
        // hidden until the countdown ends; free and crown slots use a single icon image.
        if (!IsFreeChest() && thisSlotId != ChestSlotId.CHEST_SLOT_CROWNCHEST)
        {
            _gemCostText = transform.GetComponent<Text>("GemCostText");
            _chestImage = transform.GetComponent<Image>("Chest/ChestImg");
            _openNowImage = transform.Find("BG/ColorBG").gameObject; //open chest
            _openNowImage.SetActive(false);
        }
        else
        {
            _chestImage = transform.GetComponent<Image>("ChestIconImg");
        }

        // The same localized labels are fetched again on language change in RefreshChestStatusUI
        // and DisplayCrownChestUI.
        C_LocalizationManager.instance.RefreshUILang += RefreshChestStatusUI;
        _defaultFreeChestTxt = C_LocalizationManager.instance.GetLocalizeFreeChest();
        _defaultCrownChestTxt = I2.Loc.ScriptLocalization.Get("PvpPanel/Cell Chest");
    }

    void OnDestroy()
    {
        // Unsubscribing from static events keeps a destroyed slot from still being called by
        // delegates that outlive it.
        C_LocalizationManager.instance.RefreshUILang -= RefreshChestStatusUI;
        MainMenuPanel.InstantOpenChest -= InstantOpenChest;
        _enableNormalChestUI -= EnableNormalChestUI;
        disableNormalChestUI -= DisableNormalChestUI;
    }


    private void OnEnable()
    {
        // Tutorial events are only listened to while the slot is enabled; OnDisable removes the
        // same three subscriptions.
        EventDispatcher.AddListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
        EventDispatcher.AddListener("TutorialEvent.OnRefreshS_ChestSlotData", OnRefreshS_ChestSlotData);
        if (IsFreeChest())
        {
            PVPPanel.UpdateFreeChestIcon += SetFreeChestImage;
        }

        // InitChestInfo must run first because it fills _thisChestInfo, which InitTimeLeft reads
        // for the crown slot and StartTimer reads for the stored timestamp.
        InitChestInfo();    // The order functions are called are important!
        InitTimeLeft();     // The order functions are called are important!
    }

    void OnDisable()
    {
        EventDispatcher.RemoveListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
        EventDispatcher.RemoveListener("TutorialEvent.OnRefreshS_ChestSlotData", OnRefreshS_ChestSlotData);
        if (IsFreeChest())
        {
            PVPPanel.UpdateFreeChestIcon -= SetFreeChestImage;
        }
    }

    private void OnRestoreUiState(bool isOn)
    {
        // Toggles clicks on this slot. When a tutorial manager exists and no tutorial is running,
        // the sorting override is dropped; otherwise the slot gets its own sorting order of 1.
        GetComponent<GraphicRaycaster>().enabled = isOn;
        Canvas canvas = GetComponent<Canvas>();
        if (Locator.TutorialUIManager != null && Locator.TutorialUIManager.IsTutorialRunning == false)
        {
            canvas.overrideSorting = false;
        }
        else
        {
            canvas.sortingOrder = 1;
            canvas.overrideSorting = true;
        }
    }

    /// <summary>
    /// Re-runs the OnEnable setup in the same order when the tutorial asks for a refresh.
    /// </summary>
    private void OnRefreshS_ChestSlotData()
    {
        InitChestInfo();
        InitTimeLeft();
    }

    /// <summary>
    /// SetAsLastSibling puts the slot last among its siblings, so the UI draws it on top. With
    /// firstCall true it moves only if the player manager reports this slot as the earliest free
    /// chest; with false it always moves, which is how the countdown uses it on completion.
    /// </summary>
    private void MoveFreeChestToFront(bool firstCall) //check for sorting order too
    {
        if (firstCall) //first time, to check for earliest chest
        {
            if (C_PlayerManager.Instance.GetEarliestFreeChest() == thisSlotId)
            {
                transform.SetAsLastSibling();
                UpdateFreeChestIcon();
            }
        }
        else
        {
            transform.SetAsLastSibling();
            UpdateFreeChestIcon();
        }
    }

    private void MoveFreeChestToBack()
    {
        // Puts the slot first among its siblings so it is drawn beneath the other free slot;
        // called after a free chest is opened.
        transform.SetAsFirstSibling();
        UpdateFreeChestIcon();
    }

    void UpdateFreeChestIcon()//update total free chest icon after swapping chest link
    {
        // Each enabled free slot subscribes SetFreeChestImage to this event, so one call refreshes
        // the shared free chest icon on all of them.
        if (PVPPanel.UpdateFreeChestIcon != null)
        {
            PVPPanel.UpdateFreeChestIcon();
        }
    }

    void SetFreeChestImage()
    {
        // Maps the count of unlocked free chests to a sprite: 0 empty, 1 half, 2 full; any other
        // count leaves the current sprite in place.
        switch (C_PlayerManager.Instance.NumOfFreeChestUnlock())
        {
            case 0:
                freeChestIcon.sprite = emptyChest;
                break;
            case 1:
                freeChestIcon.sprite = halfChest;
                break;
            case 2:
                freeChestIcon.sprite = fullChest;
                break;
            default: break;
        }
    }

    void InitChestInfo()
    {
        // Fetched for every slot kind, but only normal slots format their visuals below.
        _thisChestInfo = C_PlayerManager.Instance.GetThisChestInfo(thisSlotId);

        if (!IsNormalChest()) //special chests format, crown and free
        {
            return;
        }
        
        // A null info means the normal slot is empty, so the chest image and frame are hidden and
        // the slot text is shown instead.
        if (_thisChestInfo == null)
        {
            SetActiveChestImage(false);
            SetFrameState(false);
            chestSlotText.SetActive(true);
        }
        else
        {
            SetActiveChestImage(true);
            SetFrameState(true);
            chestSlotText.SetActive(false);
            timerIcon.SetActive(false);
            timerBackground.SetActive(false); // Enable this only when unlock is clicked
        }

        if (_thisChestInfo != null && IsNormalChest()) //normal chest formating only
        {
            // The sprite is looked up by rarity and area, so the same rarity can look different in
            // different areas.
            _chestImage.sprite = D_AllStaticDatas.GetThisChestStaticData(_thisChestInfo.chestRarity, _thisChestInfo.areaId).chestSprite;

            // Greys this slot when it is locked, not unlocking, and the player may not start any
            // unlock.
            DisableNormalChestUI();

            //Remove previous star shiner effect
            for (int i = 0; i < starShinerTransform.childCount; i++)
            {
                Destroy(starShinerTransform.GetChild(i).gameObject);
            }

            //Add new Star shiner
            switch (_thisChestInfo.chestRarity)
            {
                case ChestRarity.COMMON:
                    {
                        Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Common"), starShinerTransform);
                    }
                    break;
                case ChestRarity.RARE:
                    {
                        Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Rare"), starShinerTransform);
                    }
                    break;
                case ChestRarity.EPIC:
                    {
                        Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Epic"), starShinerTransform);
                    }
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// mainly for normal chests, to show upadted price of chest
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdatePrice()
    {
        while (true)
        {
            // The price is derived from _timeLeft, so it can lag the visible countdown by up to
            // five seconds; the loop only ends when InstantOpenChest stops it.
            _unlockNowPrice = G_FormulaOne.CostToUnlockChestNow(_timeLeft);
            _gemCostText.text = _unlockNowPrice.ToString();
            yield return new WaitForSeconds(5.0f);
        }
    }

    IEnumerator StartTimer()
    {
        // Stays false during the first pass and is set after the first tick of a normal slot. If a
        // normal chest is already expired on entry, the shared restore and
        // SetAbleToOpenChest(true) are skipped; they only fire when a running countdown reaches
        // zero.
        bool runOnce = false;

        //Only called from InitTimeLeft()
        if (_isUnlocking) // if chest qeue is unlocking
        {
            // Normal slots show the timer background and start the price loop; free and crown
            // slots are dimmed and made unclickable while counting.
            if (IsNormalChest()) // normal chest formatting only
            {
                timerBackground.SetActive(true);
                _unlockNowCoroutine = StartCoroutine(UpdatePrice());
            }
            else if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST || IsFreeChest())
            {
                DeactivateChest();
            }

            // A crown chest that is already collectible is re-enabled at once, and no countdown
            // runs.
            if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST && C_PlayerManager.Instance.playerData.CanCollectCrown)
            {
                ActivateChest();
                yield break;
            }
            while (true) // if button needs to disable push
            {
                // Update Timer
                _timer.hour = (int)_timeLeft / 3600;
                _timer.mins = (int)_timeLeft / 60 % 60;
                _timer.sec = (int)_timeLeft % 60;

                // Update Timer on ChestButton and ChestPanel
                if (MainMenuPanel.UpdateChestTimer != null)
                {
                    // Subscribers receive the current timer, the last computed unlock price and
                    // this slot's id.
                    MainMenuPanel.UpdateChestTimer(_timer, _unlockNowPrice, thisSlotId);
                }

                //Update UI to show chest is open now and stop timer
                if (_timeLeft <= 0)
                {
                    _timeLeft = 0; // so that it doesnt display -ve

                    // DateTime UTC+8
                    double deltaTime = Convert.ToDateTime(_thisChestInfo.timeStamp).Subtract(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8()).TotalSeconds;
                    if (deltaTime > 0)
                    {
                        _timeLeft = deltaTime;
                    }
                    //turning of chests from "unlocking" to "open"
                    else
                    {
                        // The crown slot becomes clickable, is flagged collectible, and shows its
                        // counter in place of a time.
                        if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
                        {
                            ActivateChest();
                            C_PlayerManager.Instance.playerData.CanCollectCrown = true;

                            chestSlotTime.text = _defaultCrownChestTxt + " "
                                + C_PlayerManager.Instance.playerData.CrownChestCounter + "/" + C_PlayerManager.Instance.playerData.CrownChestMax;
                        }
                        else
                        {
                            if (IsNormalChest())
                            {
                                // Normal slots switch to the open border and background and clear
                                // the timer text; the shared restore runs only if this countdown
                                // ticked at least once.
                                OpenNowBorder(true);
                                _openNowImage.SetActive(true);
                                chestSlotTime.text = string.Empty;
                                if (_enableNormalChestUI != null && runOnce)
                                {
                                    _enableNormalChestUI();
                                }
                            }
                            else if (IsFreeChest())
                            {
                                // A finished free chest moves in front of its sibling, becomes
                                // clickable and shows the localized open label.
                                MoveFreeChestToFront(false);
                                ActivateChest();
                                chestSlotTime.text = C_LocalizationManager.instance.GetLocalizeFreeChestOpen();
                            }
                            else
                            {
                                chestSlotTime.text = "OPEN";
                                OpenNowBorder(true);
                            }

                            if (runOnce && IsNormalChest())
                            {
                                SetAbleToOpenChest(true);
                            }
                        }

                        // Unlocking lets OnClickCall take the direct open path; the coroutine then
                        // ends.
                        _isLocked = false;
                        yield break;
                    }
                }

                // any chests other than regular chest
                if (IsFreeChest())
                    chestSlotTime.text = _defaultFreeChestTxt + "\n" + _timer.hour.ToString("00") + ":" + _timer.mins.ToString("00") + ":" + _timer.sec.ToString("00");
                else if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
                    chestSlotTime.text = _defaultCrownChestTxt + "\n" + _timer.hour.ToString("00") + ":" + _timer.mins.ToString("00") + ":" + _timer.sec.ToString("00");
                else //normal chests
                {
                    timerIcon.SetActive(true);
                    chestSlotTime.text = _timer.hour.ToString("00") + ":" + _timer.mins.ToString("00") + ":" + _timer.sec.ToString("00");
                }

                // Stop timer when tutorial is still running
                if (Locator.TutorialUIManager != null && Locator.TutorialUIManager.IsTutorialRunning)
                {
                    yield break;
                }

                // Wait 1 second each run
                if (!runOnce && IsNormalChest())
                {
                    runOnce = true;
                    SetAbleToOpenChest(false);
                }
                // The extra frame yield below means each decrement takes slightly more than a
                // second, which the timestamp check at zero makes up for.
                yield return new WaitForSeconds(1.0f);
                _timeLeft--;

                // Ends the countdown after one decrement while tutorial progress is below 2.
                if (IsStillTutorial()) yield break;

                yield return null;
            }
        }
    }

    private void OpenNowBorder(bool isTrue)
    {
        // True shows the open-now border and hides the timer parts; false only restores the
        // default border.
        if (isTrue)
        {
            timerBackground.SetActive(false);
            timerIcon.SetActive(false);
            chestBorder.sprite = openNowBorder;
        }
        else
        {
            chestBorder.sprite = defaultBorder;
        }
    }

    private void DisableNormalChestUI()
    {
        // Disable Graphic if needed
        if (_isLocked && !_isUnlocking && C_PlayerManager.Instance.playerData.CanUnlockChest == false)
        {
            timerBackground.GetComponent<Image>().color = _cantUnlockColor;
            chestBorder.color = _cantUnlockColor;
            glowImg.color = _cantUnlockColor;
            chestImg.color = _cantUnlockColor;
            starShinerTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the four graphics to full colour; the shiner only comes back when the slot holds a
    /// chest, so empty slots stay without it.
    /// </summary>
    private void EnableNormalChestUI()
    {
        timerBackground.GetComponent<Image>().color = _defaultColor;
        chestBorder.color = _defaultColor;
        glowImg.color = _defaultColor;
        chestImg.color = _defaultColor;

        if (_thisChestInfo != null)
        {
            starShinerTransform.gameObject.SetActive(true);
        }
    }

    void InstantOpenChest(ChestSlotId slotId)
    {
        // Every slot hears this event, and only the slot whose id matches reacts.
        if (thisSlotId == slotId) //if button clicked
        {
            // Both loops are stopped before opening so they cannot later overwrite the opened
            // slot's display.
            if (_timerCoroutine != null)
            {
                StopCoroutine(_timerCoroutine);
            }

            if (_unlockNowCoroutine != null)
            {
                StopCoroutine(_unlockNowCoroutine);
            }

            _isLocked = false;
            OpenThisChest();
            DisableOpenChestUI();
            // Re-allows unlocking and restores every normal slot's colours once the instant open
            // is done.
            SetAbleToOpenChest(true);
            if (_enableNormalChestUI != null)
            {
                _enableNormalChestUI();
            }
        }
    }

    /// <summary>
    /// Chooses one of three states. An unlocking slot gets _timeLeft from server time and a
    /// countdown; an empty slot gets a disabled button and the empty label; an occupied idle slot
    /// gets an enabled button with either the crown counter or the unlock prompt.
    /// </summary>
    void InitTimeLeft()
    {
        if (_isUnlocking) // if the timer is being queued
        {
            _timeLeft = C_PlayerManager.Instance.GetTimerDiff(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8(), thisSlotId);
            // For the crown slot, a pending timer is started only if the chest is also
            // collectible, and the counter label is shown whenever it is collectible.
            if (_thisChestInfo.slotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
            {
                if (C_PlayerManager.Instance.playerData.CrownChestData.canStartTimer && C_PlayerManager.Instance.playerData.CanCollectCrown)
                {
                    InstantStartCrownTimer();
                }

                if (C_PlayerManager.Instance.playerData.CanCollectCrown)
                {
                    DisplayCrownChestUI();
                }
            }
            _timerCoroutine = StartCoroutine(StartTimer());
        }

        else if (C_PlayerManager.Instance.IsSlotEmpty(thisSlotId))
        {
            // An empty slot cannot be clicked and only shows the empty label.
            ActivateButton(false);
            chestSlotTime.text = I2.Loc.ScriptLocalization.Get("PvpPanel/EmptySlot");
        }
        else
        {
            ActivateButton(true);
            if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
            {
                DisplayCrownChestUI();
            }
            else
            {
                chestSlotTime.text = I2.Loc.ScriptLocalization.Get("PvpPanel/Unlock");
                timerBackground.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs on language change and re-applies the label that fits the current state, leaving
    /// running countdown text for the coroutine to refresh.
    /// </summary>
    void RefreshChestStatusUI()
    {
        if (C_PlayerManager.Instance.IsSlotEmpty(thisSlotId))
        {
            chestSlotTime.text = I2.Loc.ScriptLocalization.Get("PvpPanel/EmptySlot");
        }
        else if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
        {
            DisplayCrownChestUI();
        }
        else if (thisSlotId != ChestSlotId.CHEST_SLOT_FREECHEST && thisSlotId != ChestSlotId.CHEST_SLOT_FREECHEST2
            && _timeLeft <= 0 && !_isUnlocking)
        {
            chestSlotTime.text = I2.Loc.ScriptLocalization.Get("PvpPanel/Unlock");
        }

        // Free slots refresh their heading and, once their time has run out, show the open label.
        if (IsFreeChest())
        {
            _defaultFreeChestTxt = C_LocalizationManager.instance.GetLocalizeFreeChest();
            if (_timeLeft <= 0)
            {
                chestSlotTime.text = C_LocalizationManager.instance.GetLocalizeFreeChestOpen();
            }
        }
    }

    void DisplayCrownChestUI()
    {
        _defaultCrownChestTxt = I2.Loc.ScriptLocalization.Get("PvpPanel/Cell Chest");
        // While the crown timer runs and the chest is not collectible, this returns early so the
        // countdown text is not replaced.
        if (_isUnlocking && !C_PlayerManager.Instance.playerData.CanCollectCrown)
        {
            return;
        }

        // With counter 3 and max 5, the label reads the localized heading, a newline, then 3/5.
        chestSlotTime.text = _defaultCrownChestTxt + "\n" + C_PlayerManager.Instance.playerData.CrownChestCounter + "/" + C_PlayerManager.Instance.playerData.CrownChestMax;
        // An available crown chest is marked unlocked so a click opens it.
        if (C_PlayerManager.Instance.IsCrownChestAvailable())
        {
            _isLocked = false;
        }
    }

    void ActivateButton(bool isTrue)
    {
        _chestButton.interactable = isTrue;
    }

    /// <summary>
    /// An empty slot only plays the click sound. An unlocking, still locked normal slot opens the
    /// info panel. An idle slot opens the panel when unlocking is allowed. An unlocked slot opens
    /// directly, and the crown slot only when the crown chest is available. A locked idle slot that
    /// may not unlock only plays the sound.
    /// </summary>
    void OnClickCall()
    {
        if (C_PlayerManager.Instance.IsSlotEmpty(thisSlotId))
        {
            C_GameManager.Instance.ButtonSFX();
            return;
        }

        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);

        if (Locator.TutorialUIManager.IsTutorialRunning)
        {
            // The tutorial event is delayed to the end of the frame, after the panel opened by
            // this click exists.
            Locator.CoroutineController.StartCoroutine(CoroutineUtils.DelayEndOfFrame(() =>
            {
                EventDispatcher.TriggerEvent("TutorialEvent.OnClickButton");
            }));
        }

        // Needs both flags, so this branch and the one below never open the panel twice on one
        // click.
        if (_isUnlocking && _isLocked && IsNormalChest()) // for 2nd layer info button
        {
            OpenChestPanel();
        }


        if (!_isUnlocking && C_PlayerManager.Instance.playerData.CanUnlockChest)
        {
            OpenChestPanel();
        }
        else if (!_isLocked)
        {
            if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
            {
                if (C_PlayerManager.Instance.IsCrownChestAvailable())
                {
                    OpenThisChest();
                }
            }
            else
            {
                OpenThisChest();
                DisableOpenChestUI();
            }
        }
        C_GameManager.Instance.ButtonSFX();
    }

    void SetActiveGemText(bool condition)
    {
        if (IsNormalChest())
        {
            _gemCostText.gameObject.SetActive(condition);
        }
    }

    void SetActiveChestImage(bool condition)
    {
        if (IsNormalChest())
        {
            _chestImage.gameObject.SetActive(condition);
        }
    }

    void DisableOpenChestUI()
    {
        //for normal chests only
        if (IsNormalChest())
        {
            // Returns an opened normal slot to its empty look: no chest image, no timer and the
            // default border.
            _chestImage.gameObject.SetActive(false);
            _openNowImage.gameObject.SetActive(false);
            timerBackground.SetActive(false);
            timerIcon.SetActive(false);
            chestSlotText.SetActive(true);
            OpenNowBorder(false);
        }
    }

    void OpenChestPanel()
    {
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);
        // Passes this slot's price, state, info and unlock delegate so the panel can show details
        // and start the unlock here.
        Locator.UIManager.OpenPanel<ChestPanel>(_unlockNowPrice, _isUnlocking, _isLocked, _thisChestInfo, _unlockChest, this); //to pass chest slot data to chest panel to open chest
    }

    void UnlockThisChest()
    {
        // With a duration of 3600 the stored timestamp is one hour ahead of the current UTC+8
        // server time; the state is persisted before the countdown starts.
        double unlockDuration = D_AllStaticDatas.GetThisChestUnlockDura(_thisChestInfo.chestRarity, _thisChestInfo.areaId);
        DateTime timestamp = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(unlockDuration);
        C_PlayerManager.Instance.StartUnlockingChest(thisSlotId, timestamp);
        C_PlayerManager.Instance.SaveUnlockChest();

        // Set before InitTimeLeft so that it takes the unlocking branch and starts StartTimer.
        _isUnlocking = true;
        InitTimeLeft();
    }

    void InstantStartCrownTimer()
    {
        // Cleared first so later InitTimeLeft calls do not restart the crown timer; this writes
        // the timestamp but leaves _isUnlocking and the countdown to the caller.
        C_PlayerManager.Instance.playerData.CrownChestData.canStartTimer = false;
        double unlockDuration = D_AllStaticDatas.GetThisChestUnlockDura(_thisChestInfo.chestRarity, _thisChestInfo.areaId);
        DateTime timestamp = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(unlockDuration);
        C_PlayerManager.Instance.StartUnlockingChest(thisSlotId, timestamp);
        C_PlayerManager.Instance.SaveUnlockChest();
    }

    /// <summary>
    /// give out rewards of chest opened
    /// </summary>
    /// <param name="chestReceived"></param>
    void RewardPlayer(Chest chestReceived)
    {
        C_PlayerManager.Instance.playerData.PlayerGold += chestReceived.goldamount;
        C_PlayerManager.Instance.playerData.PlayerGems += chestReceived.gemAmount;
        // A hero with no existing data is treated as new: the card is added, the menu is told
        // about the new hero, and its stats are refreshed. Known heroes only gain the card count.
        foreach (Hero card in chestReceived.heroget) //gives new hero to player inventory
        {
            if (G_FormulaOne.GetThisHeroData(card.heroidget) == null)
            {
                C_PlayerManager.Instance.AddCardToCollection(card.heroidget, card.count);
                BottomMainMenuPanel.SetNewHeroCard?.Invoke(card.heroidget);
                C_PlayerManager.Instance.RefreshThisHeroStats(card.heroidget);
            }
            else
            {
                C_PlayerManager.Instance.AddCardToCollection(card.heroidget, card.count);
            }
            BottomMainMenuPanel.RefreshHeroCardUI?.Invoke(card.heroidget);
        }

        foreach (ConsumableGain consumable in chestReceived.consumableGains)
        {
            // In test mode the consumables are added with the extra flag set to true.
            if (C_PlayFabManager.Instance.testMode) //show cons recieved
            {
                C_PlayerManager.Instance.AddPlayerConsumables(consumable.consId, consumable.count, true);
            }
            else
            {
                C_PlayerManager.Instance.AddPlayerConsumables(consumable.consId, consumable.count);
            }
        }

        // The card panel opens only after the rewards save succeeds; a failed save opens nothing.
        C_PlayerManager.Instance.SaveChestRewards(false,
            successCallback: () =>
            {
                Locator.UIManager.OpenPanel<ChestCardPanel>(chestReceived, _thisChestInfo);
            },
            failCallback: () =>
            {
            }
        );
    }

    //Main mm panel click on chest to open
    public void OpenThisChest()
    {
        // Analytics and the open sound run even when _thisChestInfo is null; everything after is
        // skipped in that case.
        Debug.Log("Opening Chest");

        AnalyticsManager.ChestOpen(_thisChestInfo);
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_OpenChest);
        }

        if (_thisChestInfo != null)
        {
            if (IsFreeChest() || thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
            {
                // Opening the crown chest resets its counter and its collectible flag.
                if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
                {
                    C_PlayerManager.Instance.playerData.CrownChestCounter = (ObscuredInt)0;
                    C_PlayerManager.Instance.playerData.CanCollectCrown = false;
                }
                else //free chest
                {
                    _isLocked = true;
                }

                if (thisSlotId != ChestSlotId.CHEST_SLOT_CROWNCHEST)
                {
                    // The free chest relocks at once, e.g. a duration of 14400 gives a timestamp
                    // 14401 s ahead, stored as text for StartTimer to parse.
                    DateTime timestamp = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(D_AllStaticDatas.GetThisChestUnlockDura(_thisChestInfo.chestRarity, _thisChestInfo.areaId) + 1);
                    _thisChestInfo.timeStamp = timestamp.ToString(); //update chest lock timer

                    MoveFreeChestToBack();
                }
                else if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST && !C_PlayerManager.Instance.playerData.CrownChestData.canStartTimer)
                {
                    C_PlayerManager.Instance.playerData.CrownChestData.canStartTimer = true; //enabling crown timer after opening chest
                }
            }
            else //normal chest
            {
                // A normal slot goes back to locked and not unlocking, so InitTimeLeft below
                // treats it as idle or empty.
                _isLocked = true;
                _isUnlocking = false;
            }

            C_PlayerManager.Instance.OpenChest(thisSlotId);
            // The chest contents come from the area and rarity of the chest that was opened.
            Chest chestReceived = _chestSystem.GenerateChest(_chestSystem.chestCheck(_thisChestInfo.areaId, _thisChestInfo.chestRarity));
            RewardPlayer(chestReceived);

            MainMenuPanel.RefreshPlayerUI(false);
            InitTimeLeft();
            SetFrameState(false); //to turn off timer
            // Only normal slots drop their info; free and crown slots keep theirs for the next
            // cycle.
            if (IsNormalChest())
            {
                _thisChestInfo = null;
            }
        }
    }

    void SetAbleToOpenChest(bool isTrue)
    {
        // Writes the player-wide flag; false also greys the other idle normal slots, while true
        // restores nothing by itself, so callers fire the restore action separately.
        C_PlayerManager.Instance.playerData.CanUnlockChest = isTrue;
        if (!isTrue && disableNormalChestUI != null)
        {
            disableNormalChestUI();
        }
    }

    void DeactivateChest()
    {
        if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
        {
            ChangeCrownChestIcon(false);
        }
        // Dims the chest image and label and blocks clicks while a free or crown slot counts down.
        _chestImage.color = _halfTransColor;
        _chestButton.interactable = false;
        chestSlotTime.color = _halfTransColor;

        SetFrameState(false);
    }

    void ActivateChest()
    {
        if (thisSlotId == ChestSlotId.CHEST_SLOT_CROWNCHEST)
        {
            ChangeCrownChestIcon(true);
        }

        // Reverses DeactivateChest: full colour, clickable, and frame shown.
        _chestImage.color = _defaultColor;
        _chestButton.interactable = true;
        chestSlotTime.color = _defaultColor;

        SetFrameState(true);
    }

    /// <summary>
    /// turn on and off the chest frame, timer and star shiner
    /// </summary>
    /// <param name="active"></param>
    public void SetFrameState(bool active)
    {
        // Each reference is null-checked because slot kinds use different subsets; hiding leaves
        // the frame colour untouched.
        if (active)
        {
            if (chestFrame != null)
                chestFrame.GetComponent<Image>().color = _defaultColor;
            if (timerText != null) timerText.SetActive(true);
            if (timerBackground != null) timerBackground.SetActive(true);
            if (timerIcon != null) timerIcon.SetActive(true);
        }
        else
        {
            if (timerText != null) timerText.SetActive(false);
            if (timerBackground != null) timerBackground.SetActive(false);
            if (timerIcon != null) timerIcon.SetActive(false);
        }

        if (starShinerTransform != null)
            starShinerTransform.gameObject.SetActive(active);
    }

    #region OVERLOAD BOOL TO CHECK CHEST TYPES

    bool IsFreeChest()
    {
        // True only for the two free slot ids.
        if (thisSlotId == ChestSlotId.CHEST_SLOT_FREECHEST || thisSlotId == ChestSlotId.CHEST_SLOT_FREECHEST2)
            return true;
        return false;
    }

    void ChangeCrownChestIcon(bool enable)
    {
        // Swaps the crown icon between enabled and disabled sprites; crownChestIcon must be
        // assigned for crown slots.
        if (enable)
            crownChestIcon.sprite = enableCrown;
        else
            crownChestIcon.sprite = disableCrown;
    }

    bool IsNormalChest()
    {
        // The complement of the free and crown ids, so any other slot id counts as a normal chest.
        if (thisSlotId != ChestSlotId.CHEST_SLOT_FREECHEST 
            && thisSlotId != ChestSlotId.CHEST_SLOT_CROWNCHEST 
            && thisSlotId != ChestSlotId.CHEST_SLOT_FREECHEST2)
        {
            return true;
        }
        return false;
    }

    #endregion

    #region PUSH NOTIFICATIONS

    bool IsStillTutorial()
    {
        // Tutorial progress below 2 counts as still in the tutorial.
        if (C_PlayerManager.Instance.playerData.TutorialProgress < 2)
        {
            return true;
        }
        return false;
    }

    void OnApplicationPause(bool pause) // cancel pending notifications when resuming
    {
        // On resume the countdown is recomputed from server time, so time spent in the background
        // is skipped, and all three notification ids are cancelled, whichever slot scheduled them.
        if (!pause && _isUnlocking)
        {
            _timeLeft = C_PlayerManager.Instance.GetTimerDiff(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8(), thisSlotId);
            Manager.Instance.CancelNotification(1);
            Manager.Instance.CancelNotification(2);
            Manager.Instance.CancelNotification(3);
        }
    }

    //send notification when game is closed
    void OnApplicationQuit()
    {
        // On quit a local notification is scheduled for when this slot's chest finishes, using id
        // 1 for normal, 2 for free and 3 for the crown slot; _timeLeft 90.7 fires after 90 s.
        if (_isUnlocking)
        {
            _timeLeft = C_PlayerManager.Instance.GetTimerDiff(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8(), thisSlotId);
            if (_timeLeft > 0)
            {
                if (IsNormalChest()) // normal chest 
                {
                    Manager.Instance.ScheduleNotification((int)_timeLeft, "Kluno: Hero Battle", I2.Loc.ScriptLocalization.Get("Notification/Normal"), 1, null, null, -1, null);
                }
                else if (IsFreeChest() == true) //free chest
                {
                    Manager.Instance.ScheduleNotification((int)_timeLeft, "Kluno: Hero Battle", I2.Loc.ScriptLocalization.Get("Notification/Free"), 2, null, null, -1, null);
                }
                else if (IsFreeChest() == false) //cell chest
                {
                    Manager.Instance.ScheduleNotification((int)_timeLeft, "Kluno: Hero Battle", I2.Loc.ScriptLocalization.Get("Notification/Cell"), 3, null, null, -1, null);
                }
            }
        }
    }

    #endregion
}
