/*
 * Shows the screen-space battle HUD: the two players' names, their tower core counts, the match
 * clock with its last-ten-seconds countdown, and the overtime and double-energy banners. Before
 * the countdown can run, InitializeController or ReconnectController must load the countdown
 * sprites. CoreStateChanged only records the new core count and which tower it belongs to. The
 * visible number and its bounce wait until the dispatcher raises the core-flying-end event.
 * GameTimeTick redraws the clock only when the whole-second value changes.
 */
using UnityEngine;
using System.Collections;

public class C_BattleUI_ScreenSize : C_GameController
{
    [Header("References")]
    public GameObject contCoreCount_PlayerLeft;
    public GameObject contCoreCount_PlayerRight;
    public UnityEngine.UI.Text txtCoreCount_PlayerLeft;
    public UnityEngine.UI.Text txtCoreCount_PlayerRight;
    public UnityEngine.UI.Text txtGameTimeLeft;
    public UnityEngine.UI.Text txtPlayerLeftName;
    public UnityEngine.UI.Text txtPlayerRightName;
    public UnityEngine.UI.Image imgGameTimer;
    public Animator animGameTimer;
    public S_DamageIndicator damageIndicator;
    public C_BattleResult controllerBattleResult;
    public Animator animOvertime;
    public Animator animDoubleEnergy;

    /// <summary>
    /// Countdown images, where index n shows the digit for n+1 seconds left; GG reads these, so
    /// they must be loaded before the clock reaches 10.
    /// </summary>
    private Sprite[] _gameTimerSprites;
    /// <summary>
    /// Last whole second drawn on the clock. It starts at 0, so a first tick that floors to 0 draws
    /// nothing.
    /// </summary>
    private int currentGameTimeFloored;
    private int coreCount_PlayerLeft;
    private int coreCount_PlayerRight;
    /// <summary>
    /// Tower of the most recent core change; if both towers change before one flying animation
    /// ends, only the later tower's text is refreshed then.
    /// </summary>
    private int currentTowerId;

    /// <summary>
    /// Once set, later ticks in the 1..10 window skip the countdown sound but still run the
    /// animation.
    /// </summary>
    private bool _playedSound;

    public Vector2 contCoreBigSize = new Vector2(1.5f, 1.5f);
    public Vector2 contCoreNormalSize = new Vector2(1.0f, 1.0f);
    public float coreAnimTime = 0.15f;

    public override IEnumerator InitializeController()
    {
        // Asynchronous load; the sprites array is read from the prefab's S_Container_Sprites
        // component after the request completes.
        var req = Resources.LoadAsync<GameObject>("Battle/UI/P_GameTimerSprites");
        yield return req;
        _gameTimerSprites = ((GameObject)req.asset).GetComponent<S_Container_Sprites>().sprites;
    }

    public override IEnumerator ReconnectController()
    {
        // A reconnect skips InitializeController, so the countdown sprites are loaded again here.
        var req = Resources.LoadAsync<GameObject>("Battle/UI/P_GameTimerSprites");
        yield return req;
        _gameTimerSprites = ((GameObject)req.asset).GetComponent<S_Container_Sprites>().sprites;
    }

    //Post-Init method, this will be called
    //after all controllers are done being initialized
    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public void InitializeSettings(string playerLeftName, string playerRightName)
    {
        txtPlayerLeftName.text = playerLeftName;
        txtPlayerRightName.text = playerRightName;
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled HUD does not react to core
        // animations.
        Framework.Common.Event.EventDispatcher.AddListener("PanelEvent.CoreFlyingAnimationEnd", CoreFlyingAnimationEnd);

    }

    void OnDisable()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener("PanelEvent.CoreFlyingAnimationEnd", CoreFlyingAnimationEnd);

    }

    /// <summary>
    /// Takes care of core count and text
    /// State changes
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void CoreStateChanged(object sender, CoreStateChangeInfo args)
    {
        // Only stores state here; the text is updated later in CoreFlyingAnimationEnd so the
        // number changes when the flying core arrives.
        if (args.towerId == TowersId.TOWER_LEFT)
        {
            coreCount_PlayerLeft = args.coreCount;

            currentTowerId = (int)args.towerId;
		}
        else if (args.towerId == TowersId.TOWER_RIGHT)
        {
            coreCount_PlayerRight = args.coreCount;
            currentTowerId = (int)args.towerId;
        }
    }

    // Core animation when core is damaged
    private void CoreBounceAnim(GameObject coreObj)
    {
        // Resetting to normal size first makes a bounce that restarts mid-animation grow from the
        // same base scale.
        coreObj.transform.localScale = contCoreNormalSize;

        // Two chained tweens of coreAnimTime each (0.15 s up, 0.15 s down by default), so one
        // bounce takes 0.3 s.
        LTSeq sequ = LeanTween.sequence();
        sequ.append(LeanTween.scale(coreObj, contCoreBigSize, coreAnimTime));
        sequ.append(LeanTween.scale(coreObj, contCoreNormalSize, coreAnimTime));
    }

    private void CoreFlyingAnimationEnd()
    {

        // A currentTowerId that matches neither tower, such as before any core change, updates
        // nothing.
        if (currentTowerId == TowersId.TOWER_LEFT)
        {
            txtCoreCount_PlayerLeft.text = coreCount_PlayerLeft.ToString();
            CoreBounceAnim(contCoreCount_PlayerLeft);
        }
        else if(currentTowerId == TowersId.TOWER_RIGHT )
        {
            txtCoreCount_PlayerRight.text = coreCount_PlayerRight.ToString();
            CoreBounceAnim(contCoreCount_PlayerRight);
        }
    }

    // Game timer's event handler
    // It will display second value only
    // When displayed value is (10 - 0) timer sprite appears and
    // count down animation starts
    public void GameTimeTick(object sender, GameTimeInfo args)
    {
        // Negative remaining time leaves the clock at its last value.
        if(args.timeLeft < 0)
        {
            return;
        }

        // Ticks can arrive many times per second; comparing the floored value limits redraws to
        // once per second.
        if (currentGameTimeFloored != System.Math.Floor(args.timeLeft))
        {
            currentGameTimeFloored = (int)System.Math.Floor(args.timeLeft);
            // Minutes and zero-padded seconds, e.g. 75.4 floors to 75 and shows "1:15".
            txtGameTimeLeft.text = string.Format("{0}:{1:00}", currentGameTimeFloored / 60, currentGameTimeFloored % 60);

            // The range is 1..10, which keeps the sprite index in GG between 0 and 9; at 0 the
            // countdown does not run.
            if (currentGameTimeFloored <= 10 && currentGameTimeFloored > 0)
            {
                if (Locator.AudioManager != null && !_playedSound)
                {
                    _playedSound = true;
                    Locator.AudioManager.PlaySoundWithRef(GameDefine.AudioDefine.SOUND_SFX_10SecondsCountdown);
                }
                animGameTimer.enabled = true;
                // Restarting from "Empty" makes "CountDown" replay from the start for each new
                // second.
                animGameTimer.Play("Empty");
				
				StartCoroutine(GG(currentGameTimeFloored));
            }
        }
    }

    IEnumerator GG(int value)
    {
        // Short delay after the reset to "Empty" before swapping the sprite and starting
        // "CountDown".
        yield return new WaitForSeconds(0.1f);
        // value 10 picks index 9, value 1 picks index 0.
        imgGameTimer.sprite = _gameTimerSprites[value-1];
		animGameTimer.Play("CountDown");

	}

    public void ShowOvertimeAnim()
    {
        animOvertime.enabled = true;
        // Enabling the animator alone is not enough; the child "Img_Sprite" image must also be
        // turned on to be visible.
        animOvertime.transform.Find("Img_Sprite").GetComponent<UnityEngine.UI.Image>().enabled = true;
    }

    public void ShowDoubleEnergyAnim()
    {
        animDoubleEnergy.enabled = true;
        animDoubleEnergy.transform.Find("Img_Sprite").GetComponent<UnityEngine.UI.Image>().enabled = true;

    }

    public void OnBattleStart()
    {
    }
}
