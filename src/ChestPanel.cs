/*
 * Shows one owned chest in a pop-up: its sprite, name, gold range, card count and a rarity effect.
 * Before unlocking it offers a timed unlock button; once unlocking, it shows a countdown and a gem
 * price to open now. SetParams must be called to fill the fields and build the UI. While the chest
 * is unlocking, GetTimer is subscribed to MainMenuPanel.UpdateChestTimer, and OnDisable
 * unsubscribes it. A rewarded ad shortens the remaining time; the count of ads watched is kept in
 * ObscuredPrefs under AdsChecking and capped at 20.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChestPanel : PopUpPanel
{
    private Button XButton;
    private Button UnlockButton;
    public Button OpenButtonGem;
    public Button watchAdsButton;

    public GameObject OpenButton;
    public GameObject thisChestTimeObj;
    public GameObject OpenWithGemTxt;
    public GameObject OpenNowTxt;

    public Text txtChestGoldInfo;
    public Text txtChestCardCountInfo;
    public Text thisChestTimeText;

    public GameObject RemainPanel;
    public Text RemainValue;

    private Image _chestImage;
    private Text _chestName;
    private Text _unlockNowPrice;
    private Text _unlockDuraTxt;

    private PD_OwnedChestInfo _thisChestInfo;

    private Action _unlockThisChest;
    private S_ChestSlotData _thisChest;

    /// <summary>
    /// Gem cost to open now; GetTimer sets it to 0 once the countdown reaches 00:00:00, and
    /// OnOpenGemButton then opens the chest for free.
    /// </summary>
    private ObscuredInt _unlockPrice;
    /// <summary>
    /// Seconds cut per watched ad: 10800 / 3600 = 3 hours.
    /// </summary>
    private ObscuredInt _secondsToReduce = 10800;
    /// <summary>
    /// Local copy of the persisted AdsChecking count, compared against the limit of 20.
    /// </summary>
    private ObscuredInt counter;

    private ObscuredBool _isUnlocking;
    private ObscuredBool _initialized = false;
    private ObscuredBool _isLocked;

    private OnPointerClickClosePanel onPointerClickClosePanel;

    [Header("References")]
    public Transform starShinerTransform;



    /// <summary>
    /// Hides the open-now text each time listeners are attached, so it reappears only when GetTimer
    /// sees a finished countdown.
    /// </summary>
    public override void AddListener()
    {
        Framework.Common.Event.EventDispatcher.AddListener("TutorialEvent.OnClickButton", OnDisableInteractable);
        Framework.Common.Event.EventDispatcher.AddListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        OpenNowTxt.SetActive(false);
    }

    public override void RemoveListener()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener("TutorialEvent.OnClickButton", OnDisableInteractable);
        Framework.Common.Event.EventDispatcher.RemoveListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
    }

    /// <summary>
    /// During a tutorial click step, closing by clicking outside and the X button are both switched
    /// off.
    /// </summary>
    void OnDisableInteractable()
    {
        onPointerClickClosePanel.enabled = false;
        XButton.interactable = false;
    }

    void OnSetAsLastSibling(string path)
    {
        watchAdsButton.interactable = false;
    }

    /// <summary>
    /// counter is read once here and refreshed afterwards only by OnWatchAds and ReduceChestTime.
    /// </summary>
    void Awake()
    {
        onPointerClickClosePanel = transform.GetComponent<OnPointerClickClosePanel>("OnPointerClickClosePanel");
        XButton = transform.GetComponent<Button>("Panel/XButton");
        XButton.onClick.AddListener(OnXButton);
        UnlockButton = transform.GetComponent<Button>("Panel/UnlockButton");
        UnlockButton.onClick.AddListener(OnUnlockButton);
        _chestImage = transform.GetComponent<Image>("Panel/ChestHeader");
        _chestName = transform.GetComponent<Text>("Panel/ChestHeader/Text2");
        _unlockNowPrice = transform.GetComponent<Text>("Panel/OpenButton/OpenWithGem/GemText");
        _unlockDuraTxt = transform.GetComponent<Text>("Panel/UnlockButton/AgakAgakText");
        counter = ObscuredPrefs.GetInt("AdsChecking");
    }

    /// <summary>
    /// Escape goes through OnXButton, so it does nothing while a tutorial runs.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }

        // Each frame, a counter below 20 turns the ad button back on.
        if(counter < 20) watchAdsButton.interactable = true;

        // Reads the stored count rather than counter; for example, 7 ads watched shows 13
        // remaining.
        RemainValue.text = (20 - ObscuredPrefs.GetInt("AdsChecking")).ToString();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Balances the subscription made in InitChestUIData; removing a delegate that was never
        // added has no effect.
        MainMenuPanel.UpdateChestTimer -= GetTimer;

    }
    /// <summary>
    /// args must arrive in this order and with these types: unlock price (int), unlocking flag,
    /// locked flag, chest info, unlock callback, slot data. A mismatched type throws
    /// InvalidCastException at its cast.
    /// </summary>
    public override void SetParams(params object[] args)
    {
        _unlockPrice = (int)args[0];
        _isUnlocking = (bool)args[1];
        _isLocked = (bool)args[2];
        _thisChestInfo = (PD_OwnedChestInfo)args[3];
        _unlockThisChest = (Action)args[4];
        _thisChest = (S_ChestSlotData)args[5];
        _initialized = true;

        InitChestUIData();
    }

    /// <summary>
    /// The reward callback runs ReduceChestTime, and only when an ad manager exists. counter is
    /// re-read at once, while ReduceChestTime increments and saves it when the reward arrives.
    /// </summary>
    public void OnWatchAds()
    {
        if (C_AdsManager.Instance != null)
        {
            C_AdsManager.Instance.ShowRewardedAd(delegate
            {
                ReduceChestTime();
            });
        }
        counter = ObscuredPrefs.GetInt("AdsChecking");
    }

    #region Chest Data
    private void InitChestUIData()
    {
        // The ad button is enabled only when a rewarded ad is ready and fewer than 20 have been
        // watched.
        if(!C_AdsManager.Instance.RewardedAdsReady() || counter >= 20)
        {
            watchAdsButton.interactable = false;
        }
        else
        {
            watchAdsButton.interactable = true;
        }
        if (_thisChestInfo != null)
        {

            var temp = D_AllStaticDatas.GetThisChestStaticData(_thisChestInfo.chestRarity, _thisChestInfo.areaId);
            _chestImage.sprite = temp.chestSprite;
            _chestName.text = D_AllStaticDatas.GetChestDataTranslation(_thisChestInfo.areaId, _thisChestInfo.chestRarity, 1);

            int playerLevel = C_PlayerManager.Instance.PlayerLevel;
            // Gold is shown as a min - max range, from the formula with index 0 and 1 at the
            // player's level.
            txtChestGoldInfo.text = G_FormulaOne.GetChestGoldRewardCount(temp.chestType, 0, playerLevel) + " - " + G_FormulaOne.GetChestGoldRewardCount(temp.chestType, 1, playerLevel);
            txtChestCardCountInfo.text = "x " + temp.GetTotalCardNum().ToString();

            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every old effect is marked for removal.
            for (int i = 0; i < starShinerTransform.childCount; i++)
            {
                Destroy(starShinerTransform.GetChild(i).gameObject);
            }

            // One effect prefab per chest type; any other type gets none.
            switch (temp.chestType)
            {
                case ChestType.COMMON:
                    Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Common"), starShinerTransform, false);
                    break;
                case ChestType.RARE:
                    Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Rare"), starShinerTransform, false);
                    break;
                case ChestType.EPIC:
                    Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Epic"), starShinerTransform, false);
                    break;
                case ChestType.CELL:
                    Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Cell"), starShinerTransform, false);
                    break;

                default:
                    break;
            }

            // While unlocking, the timer is drawn at once from the slot data and then kept current
            // by the UpdateChestTimer event.
            if (_isUnlocking)
            {                
                ActivateOpenBtn(true);
                GetTimer(_thisChest._timer, _unlockPrice, _thisChestInfo.slotId);
                MainMenuPanel.UpdateChestTimer += GetTimer;
                _unlockNowPrice.text = _unlockPrice.ToString();
            }
            else
            {
                ActivateOpenBtn(false);
                // Converts the duration in seconds to whole hours. Math.Round rounds halves to
                // even, so 5400 s (1.5) shows 2 and 9000 s (2.5) also shows 2.
                _unlockDuraTxt.text = Math.Round(temp.unlockDuration / 3600d) + I2.Loc.ScriptLocalization.Get("Common/Time/Hr");
            }
        }
    }

    /// <summary>
    /// true shows the countdown, the gem open button and the ads-remaining panel in place of the
    /// unlock button; false does the opposite.
    /// </summary>
    private void ActivateOpenBtn(bool isTrue)
    {
        if(isTrue)
        {
            UnlockButton.gameObject.SetActive(false);
            thisChestTimeObj.SetActive(true);
            OpenButton.SetActive(true);
            RemainPanel.SetActive(true);
        }
        else
        {
            UnlockButton.gameObject.SetActive(true);
            thisChestTimeObj.SetActive(false);
            OpenButton.SetActive(false);
            RemainPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Only updates for this chest's slot are applied. At zero the price drops to 0 and the
    /// open-now text shows; otherwise the passed price is used. 1 h 5 min 9 s renders as 01:05:09.
    /// </summary>
    private void GetTimer(Timer timer, int unlockPrice, ChestSlotId slotId)
    {
        if (slotId == _thisChestInfo.slotId)
        {
            if (timer.hour == 0 && timer.mins == 0 && timer.sec == 0)
            {
                Debug.Log("Deactivate open now button...");
                OpenWithGemTxt.SetActive(false);
                OpenNowTxt.SetActive(true);
                _unlockPrice = 0;
            }
            else
            {
                OpenWithGemTxt.SetActive(true);
                _unlockPrice = unlockPrice;
            }

            _unlockNowPrice.text = _unlockPrice.ToString();
            thisChestTimeText.text = timer.hour.ToString("00") + ":" + timer.mins.ToString("00") + ":" + timer.sec.ToString("00");
        }
    }

    /// <summary>
    /// Does nothing without an unlock callback. Otherwise it advances the tutorial, starts the
    /// unlock, hides the normal chest UI and closes, then logs analytics with the chest info.
    /// </summary>
    private void OnUnlockButton()
    {
        if (_unlockThisChest != null)
        {
            Framework.Common.Event.EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");
            _unlockThisChest();
            if(S_ChestSlotData.disableNormalChestUI != null) S_ChestSlotData.disableNormalChestUI();
            ClosePanel();
            AnalyticsManager.ChestUnlock(_thisChestInfo);
            if (Locator.AudioManager != null) Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    /// <summary>
    /// Moves the matching owned chest's stored timestamp back by _secondsToReduce and saves. It
    /// then lowers the slot's _timeLeft by the same amount with a floor of 0, and increments and
    /// persists the ad count. Example: 5000 s left becomes -5800 and is clamped to 0.
    /// </summary>
    private void ReduceChestTime()
    {
        foreach (var chest in C_PlayerManager.Instance.playerData.ChestOwned.allOwnedChest)
        {
            if (chest.slotId == _thisChestInfo.slotId)
            {
                // The timestamp is parsed from and written back to a string, both using the
                // current culture's default format.
                chest.timeStamp = Convert.ToDateTime(chest.timeStamp).AddSeconds(-1 * _secondsToReduce).ToString();
            }
        }
        C_PlayerManager.Instance.SaveUnlockChest(true);
        _thisChest._timeLeft -= _secondsToReduce;
        if (_thisChest._timeLeft <= 0) _thisChest._timeLeft = 0;
        counter++;
        ObscuredPrefs.SetInt("AdsChecking", counter);
        OnXButton();
    }

    /// <summary>
    /// When gems cover the price, they are deducted, the chest opens through
    /// MainMenuPanel.InstantOpenChest and the player UI refreshes. With too few gems nothing is
    /// spent, but the panel still closes.
    /// </summary>
    public void OnOpenGemButton()
    {
        if (C_PlayerManager.Instance.playerData.PlayerGems >= _unlockPrice)
        {
            C_PlayerManager.Instance.playerData.PlayerGems -= _unlockPrice;
            if (MainMenuPanel.InstantOpenChest != null)
            {
                Debug.Log(_thisChestInfo.slotId);
                MainMenuPanel.InstantOpenChest(_thisChestInfo.slotId);
            }
            if (MainMenuPanel.RefreshPlayerUI != null) MainMenuPanel.RefreshPlayerUI(false);
            C_PlayerManager.Instance.PlayerGem = C_PlayerManager.Instance.playerData.PlayerGems;
        }
        ClosePanel();
        C_GameManager.Instance.ButtonSFX();
    }


    #endregion



    /// <summary>
    /// Unlike ClosePanel, this also broadcasts that no pop-up is open, which lets the bottom menu's
    /// Escape handling open the quit panel again.
    /// </summary>
    private void OnXButton()
    {
        if(Locator.TutorialUIManager.IsTutorialRunning)
        {
            return;
        }

        ClosePanel();
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", false);
        if (Locator.AudioManager != null) Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
    }

    /// <summary>
    /// Closes this panel by its runtime type through the UI manager, without sending the
    /// pop-up-closed event.
    /// </summary>
    private void ClosePanel()
    {
        Locator.UIManager.ClosePanel(GetType(), false);
    }
}
