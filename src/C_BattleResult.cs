/*
 * Runs the end-of-battle result screen. ShowWinLose starts BattleEndRoutine, which zeroes both
 * score bars, leaves the Photon room and plays the BattleOver animation. It then waits for
 * battleOverAnimEnd, fills in the names and picks a win, lose or draw presentation. OnShowEnd then
 * fills both core bars side by side. Each fill sets its own flag and calls OnPopUpDone, which goes
 * on only once both flags are set: it pops up the winner's board and shows the confirm button.
 * Confirm or Escape loads the main menu scene.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class C_BattleResult : C_GameController
{
    /// <summary>
    /// BattleEndRoutine polls this every frame and never resets it, so it must be set by something
    /// outside this class before the results appear.
    /// </summary>
    [Header("Battle Over Settings")]
    public bool battleOverAnimEnd;

    /// <summary>
    /// Set by the left and right fill coroutines. OnPopUpDone does nothing until both are true, and
    /// nothing shown here clears them again.
    /// </summary>
    private bool showLeftEnd;
    private bool showRightEnd;

    [Header("Player Left References")]

    public Text     txtPlayerLeftName;
    public Image    imgPlayerLeftResult;
    public Localize locPlayerLeftResult;
    public Image    imgPlayerLeftWinGlow;
    public GameObject chestReward;
    public GameObject goldReward;
    public GameObject trophyReward;

    public S_ResultBoardPopUp playerLeftResultBoard;

    public Slider playerLeftHealthLeft;

    [Header("Player Right References")]

    public Text     txtPlayerRightName;
    public Image    imgPlayerRightResult;
    public Localize locPlayerRightResult;
    public Image    imgPlayerRightWinGlow;

    public S_ResultBoardPopUp playerRightResultBoard;

    public Slider playerRightHealthLeft;

    [Header("Shared References")]

    public Text textScoreLeft;
    public Text textScoreRight;

    [Header("References")]
    public GameObject confirmButton;

    public GameObject trophyGO;
    public GameObject coinGO;
    public Text       txtCoinCount;
    public Text       txtTrophyCount;
    public Image      imgChestGain;
    public Text       txtCellChestPercentage;
    public Transform  starShinerTransform;

    [Header("Art Assets")]

    public Sprite playerLeftWinGlow;
    public Sprite playerRightWinGlow;

    public Sprite leftCore;
    public Sprite rightCore;

    public Sprite leftVictory;
    public Sprite leftDefeat;
    public Sprite rightVictory;
    public Sprite rightDefeat;

    #region TIMER

    /// <summary>
    /// Seconds until the crown chest slot is ready, as returned by GetTimerDiff. The win and defeat
    /// handlers split it into the parts held in _timer.
    /// </summary>
    [HideInInspector]
    public double _timeLeft;
    [HideInInspector]
    public Timer  _timer;

    #endregion

    /// <summary>
    /// Ends at once, because this controller has no setup step.
    /// </summary>
    public override IEnumerator InitializeController()
    {
        yield break;
    }

    /// <summary>
    /// Ends at once, because there is no post-init step here.
    /// </summary>
    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    /// <summary>
    /// Holds the result that is being shown. BattleEndRoutine sets it before any handler runs,
    /// because PlayerLeftWon reads tags from it. Its winnerId may be rewritten once a tie is broken
    /// on core gain.
    /// </summary>
    private BattleResult currentResult;

    private IEnumerator BattleEndRoutine(BattleResult result)
    {
        //standby score at 0

        playerRightHealthLeft.value = playerLeftHealthLeft.value = 0f;
        textScoreRight.text         = textScoreLeft.text = "0%";

        if(PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_BattleOver);
        }

        // Later steps assume this object has an Animator that holds the states BattleOver,
        // PlayerLeftWin, PlayerRightWin and BothDefeat.
        GetComponent<Animator>().Play("BattleOver");

        while(!battleOverAnimEnd)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        // This assignment must come before the handler calls below, because PlayerLeftWon checks
        // tags on currentResult rather than on result.
        currentResult = result;

        //result settings
        txtPlayerLeftName.text  = result.playerLeft.playerName;
        txtPlayerRightName.text = result.playerRight.playerName;

        // winnerId 0 means the left player won and 1 means the right player won. For -1 the core
        // gains decide. Example: left 2 and right 1 takes the left-win path and rewrites winnerId
        // to 0. Equal gains take the draw path.
        if(result.winnerId == 0)
        {
            PlayerLeftWon(result);
            PlayerRightDefeat();
            GetComponent<Animator>().Play("PlayerLeftWin");
        }
        else if(result.winnerId == 1)
        {
            PlayerRightWon();
            PlayerLeftDefeat(result);
            GetComponent<Animator>().Play("PlayerRightWin");
        }
        else if(result.winnerId == -1)
        {
            if(result.playerLeft.coreGain == result.playerRight.coreGain)
            {
                PlayerDraw(result);
                GetComponent<Animator>().Play("BothDefeat");
            }
            else if(result.playerLeft.coreGain > result.playerRight.coreGain)
            {
                PlayerLeftWon(result);
                PlayerRightDefeat();

                // The tie is stored as a left win so that OnPopUpDone pops up the left board
                // without comparing core gains again.
                currentResult.winnerId = 0;

                GetComponent<Animator>().Play("PlayerLeftWin");
            }
            else if(result.playerRight.coreGain > result.playerLeft.coreGain)
            {
                PlayerRightWon();
                PlayerLeftDefeat(result);

                // Stored as a right win for the same reason.
                currentResult.winnerId = 1;

                GetComponent<Animator>().Play("PlayerRightWin");
            }
        }

        yield return new WaitForSeconds(1.5f);

        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroRattleIn);
    }

    

    /// <summary>
    /// Fills the left side as the winner. The reward, chest and crown chest widgets are set only by
    /// the left-side handlers, so this screen shows rewards for the left player only.
    /// </summary>
    public void PlayerLeftWon(BattleResult result)
    {
        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Win);
        }

        imgPlayerLeftResult.sprite = leftVictory;
        C_LocalizationManager.instance.LocalizeWinLose(locPlayerLeftResult, true);

                // A chest is shown only if one was granted and its rarity is not NONE. The sprite
                // depends on both rarity and area.
                if (result.chestGranted && result.reward.chestRarity != ChestRarity.NONE) {
                    imgChestGain.gameObject.SetActive (true);
                    imgChestGain.sprite = D_AllStaticDatas.GetChestSprite (result.reward.chestRarity, result.areaId);

                    // Destroy is deferred until the end of the frame, so childCount and the
                    // indices stay stable while this loop runs. It clears the shine left over from
                    // an earlier result.
                    for (int i = 0; i < starShinerTransform.childCount; i++) {
                        Destroy (starShinerTransform.GetChild (i).gameObject);
                    }
                    // Only COMMON, RARE and EPIC get a shine prefab. Any other rarity shows the
                    // chest with no shine.
                    switch (result.reward.chestRarity) {
                    case ChestRarity.COMMON:
                        Instantiate (D_AllStaticDatas.GetStarShinerPrefab ("Chest_Common"), starShinerTransform, false);
                        break;
                    case ChestRarity.RARE:
                        Instantiate (D_AllStaticDatas.GetStarShinerPrefab ("Chest_Rare"), starShinerTransform, false);
                        break;
                    case ChestRarity.EPIC:
                        Instantiate (D_AllStaticDatas.GetStarShinerPrefab ("Chest_Epic"), starShinerTransform, false);
                        break;
                    }
                } else {
                    chestReward.SetActive (false);
                    imgChestGain.gameObject.SetActive (false);
                }

        // The coin widget is hidden when nothing was gained, but its text is still set. Example: a
        // gain of 0 gives the hidden text "+0".
        if(result.reward.coinGain == 0)
        {
            coinGO.SetActive(false);
        }
        else
        {
            coinGO.SetActive(true);
        }
        txtCoinCount.text = "+" + result.reward.coinGain;

        if(result.reward.trophyGain == 0)
        {
            trophyGO.SetActive(false);
        }
        else
        {
            trophyGO.SetActive(true);
        }
        txtTrophyCount.text = "+" + result.reward.trophyGain;

        // While crowns can be collected, the text shows progress as counter/max. Otherwise it
        // shows a countdown until the crown chest is available.
        if(C_PlayerManager.Instance.playerData.CanCollectCrown)
        {
            txtCellChestPercentage.text = C_PlayerManager.Instance.playerData.CrownChestCounter + "/" + C_PlayerManager.Instance.playerData.CrownChestMax;
        }
        else
        {
            _timeLeft = C_PlayerManager.Instance.GetTimerDiff(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8(), ChestSlotId.CHEST_SLOT_CROWNCHEST);

            // format it
            _timer.hour = (int)_timeLeft / 3600;
            _timer.mins = (int)_timeLeft / 60 % 60;
            _timer.sec  = (int)_timeLeft % 60;

            txtCellChestPercentage.text = C_LocalizationManager.instance.GetBattleEndAvailable() + " " +
            _timer.hour.ToString("00") + ":" + _timer.mins.ToString("00") + ":" + _timer.sec.ToString("00");
        }

        // A tutorial battle replaces the previous battle record with a single tutorialEnd tag.
        // That tag carries the value of the result's tutorial tag.
        if(currentResult.ContainsTag("tutorial"))
        {
            C_GameManager.Instance.prevBattleRecord = new PrevBattleRecord();
            C_GameManager.Instance.prevBattleRecord.tags = new KeyTag[1];

            KeyTag tag = new KeyTag();
            tag.tagName = "tutorialEnd";
            tag.tagValue = currentResult.GetTagValue("tutorial");
            C_GameManager.Instance.prevBattleRecord.tags[0] = tag;
        } 

		// Event battles hide all three reward panels. This runs after the coin and trophy toggles
		// above, so it overrides them.
		if (result.ContainsTag ("event")) {
			chestReward.SetActive (false);
			goldReward.SetActive (false);
			trophyReward.SetActive (false);
		}

		if(Locator.AudioManager != null)
		{

            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Tile_Swap);
		}
    }

    /// <summary>
    /// Fills the left side as the loser. The trophy loss is shown with a minus sign, and the coin
    /// and chest widgets are hidden.
    /// </summary>
    public void PlayerLeftDefeat(BattleResult result)
    {
        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Lose);
        }

        C_LocalizationManager.instance.LocalizeWinLose(locPlayerLeftResult, false);

        imgPlayerLeftResult.sprite = leftDefeat;
        if(result.penalty.trophyLoss == 0)
        {
            trophyGO.SetActive(false);
        }
        else
        {
            trophyGO.SetActive(true);
        }
        txtTrophyCount.text = "-" + result.penalty.trophyLoss;
        imgChestGain.gameObject.SetActive(false);
        coinGO.SetActive(false);

        // This is the same crown progress or countdown text as in PlayerLeftWon.
        if(C_PlayerManager.Instance.playerData.CanCollectCrown)
        {
            txtCellChestPercentage.text = C_PlayerManager.Instance.playerData.CrownChestCounter + "/" + C_PlayerManager.Instance.playerData.CrownChestMax;
        }
        else
        {
            _timeLeft = C_PlayerManager.Instance.GetTimerDiff(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8(), ChestSlotId.CHEST_SLOT_CROWNCHEST);

            // format it
            _timer.hour = (int)_timeLeft / 3600;
            _timer.mins = (int)_timeLeft / 60 % 60;
            _timer.sec  = (int)_timeLeft % 60;

            txtCellChestPercentage.text = C_LocalizationManager.instance.GetBattleEndAvailable() + " " +
            _timer.hour.ToString("00") + ":" + _timer.mins.ToString("00") + ":" + _timer.sec.ToString("00");
        }
    }

    /// <summary>
    /// Shows both sides as defeated. Coins can still be shown, but the trophy widget is hidden even
    /// though its text is set to "0".
    /// </summary>
    public void PlayerDraw(BattleResult result)
    {
        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Lose);
        }

        C_LocalizationManager.instance.LocalizeWinLose(locPlayerLeftResult, false);
        C_LocalizationManager.instance.LocalizeWinLose(locPlayerRightResult, false);

        imgPlayerLeftResult.sprite = leftDefeat;
        imgPlayerRightResult.sprite = rightDefeat;
        chestReward.SetActive(false);
        txtTrophyCount.text = "0";
        txtCoinCount.text = "+" + result.reward.coinGain;
        if(result.reward.coinGain == 0)
        {
            coinGO.SetActive(false);
        }
        else
        {
            coinGO.SetActive(true);
        }
        trophyGO.SetActive(false);
        imgChestGain.gameObject.SetActive(false);
    }

    /// <summary>
    /// For the right side, only the label and the sprite change. No reward widgets are touched.
    /// </summary>
    public void PlayerRightWon()
    {
        C_LocalizationManager.instance.LocalizeWinLose(locPlayerRightResult, true);

        imgPlayerRightResult.sprite = rightVictory;
    }

    public void PlayerRightDefeat()
    {
        C_LocalizationManager.instance.LocalizeWinLose(locPlayerRightResult, false);

        imgPlayerRightResult.sprite = rightDefeat;
    }

    /// <summary>
    /// The (sender, result) signature fits an event handler. It only starts the end routine.
    /// </summary>
    public void ShowWinLose(object sender, BattleResult result)
    {
        StartCoroutine(BattleEndRoutine(result));
    }

    /// <summary>
    /// Both fill coroutines call this. The first caller finds the other flag still false and
    /// returns, so the board pops up once, for the second caller.
    /// </summary>
    public IEnumerator OnPopUpDone()
    {
        if(!showLeftEnd || !showRightEnd)
        {
            yield break;
        }

        if(currentResult.winnerId == 0)
        {
            imgPlayerLeftWinGlow.gameObject.SetActive(true);
            yield return StartCoroutine(playerLeftResultBoard.PopUp());
        }
        else if(currentResult.winnerId == 1)
        {
            imgPlayerRightWinGlow.gameObject.SetActive(true);
            yield return StartCoroutine(playerRightResultBoard.PopUp());
        }
        else if(currentResult.winnerId == -1)
        {
            if(currentResult.playerLeft.coreGain > currentResult.playerRight.coreGain)
            {
                imgPlayerLeftWinGlow.gameObject.SetActive(true);
                yield return StartCoroutine(playerLeftResultBoard.PopUp());
            }
            else if(currentResult.playerRight.coreGain > currentResult.playerLeft.coreGain)
            {
                imgPlayerRightWinGlow.gameObject.SetActive(true);
                yield return StartCoroutine(playerRightResultBoard.PopUp());
            }
            else
            {
                //else do nothing because both draw, must be someone lost the game first then the enemy won 3 core again
            }
        }

        do
        {
            confirmButton.SetActive(true);
        } while(!confirmButton.activeSelf);
    }

    /// <summary>
    /// counter rises by 0.66 per second, so the fill takes about 1.5 s. Lerp clamps its t value, so
    /// the last step, which overshoots 1, stays at the full value. Example: health 0.5 with counter
    /// 0.5 shows ceil(25) = 25%.
    /// </summary>
    public IEnumerator PopUpPlayerLeftCoreCollection()
    {
        var coreGain = currentResult.playerLeft.coreGain;

        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Victory_HP);
        }

        var counter = 0f;

        while(counter < 1f)
        {
            counter += 0.66f * Time.deltaTime;
            playerLeftHealthLeft.value = Mathf.Lerp(0f, currentResult.playerLeft.coreNormalizedHealth, counter);
            textScoreLeft.text         = Mathf.CeilToInt(Mathf.Lerp(0f, currentResult.playerLeft.coreNormalizedHealth * 100f, counter)) + "%";
            yield return null;
        }
        showLeftEnd = true;
        StartCoroutine(OnPopUpDone());
    }

    /// <summary>
    /// This is the same fill as the left side, but with no sound. Both fills advance at the same
    /// rate, so they end on the same frame.
    /// </summary>
    public IEnumerator PopUpPlayerRightCoreCollection()
    {
        var coreGain = currentResult.playerRight.coreGain;

        var counter = 0f;

        while(counter < 1f)
        {
            counter += 0.66f * Time.deltaTime;
            playerRightHealthLeft.value = Mathf.Lerp(0f, currentResult.playerRight.coreNormalizedHealth, counter);
            textScoreRight.text         = Mathf.CeilToInt(Mathf.Lerp(0f, currentResult.playerRight.coreNormalizedHealth * 100f, counter)) + "%";
            yield return null;
        }
        showRightEnd = true;
        StartCoroutine(OnPopUpDone());
    }

    /// <summary>
    /// Turns off the Animator, then starts the two fills at the same time. The core bars are driven
    /// from then on by the coroutines.
    /// </summary>
    public void OnShowEnd()
    {
        GetComponent<Animator>().enabled = false;

        StartCoroutine(PopUpPlayerLeftCoreCollection());
        StartCoroutine(PopUpPlayerRightCoreCollection());
    }

    public void OnConfirmButtonPressed()
    {
        C_GameManager.Instance.ButtonSFX();

        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.StopMusic();
        }

        // Loads the main menu with a one-second image fade transition.
        StartCoroutine(C_GameManager.Instance.SwitchScene("01_MainMenuScene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0, 0.5f, 1)));
    }

    /// <summary>
    /// Escape triggers the confirm action at any point in the screen's life, even before the
    /// results are shown.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnConfirmButtonPressed();
        }
    }

    public void PlaySoundEffect_NextButtonAnimFinish()
    {
        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroThud2);
    }
}
