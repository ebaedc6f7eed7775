/*
 * Runs the screen where consumables are chosen before battle. InitializeSelections fills the frame
 * array with owned consumable types first, then dims the unowned ones. A selection tracks which
 * frame is highlighted, through the frames' Animator "Selected" flag. When the intro animation
 * ends, a countdown of about 11 seconds starts unless the battle board data has the
 * "disableconstimer" tag. The countdown hands control to C_ConsumableSelection when it runs out,
 * and stops early once that controller reports it is ready.
 */
using System.Collections;
using System.Collections.Generic;
using GameDefine;
using UnityEngine;
using UnityEngine.UI;

public class S_ConsumableSelection : MonoBehaviour
{
    public C_ConsumableSelection controllerConsumableSelection;
    public S_ConsumableSelectionFrame currentSelectedFrame;
    public S_ConsumableSelectionFrame[] consumableSelections;

    [Header("References")]
    public Button readyButton;
    public Text selectionCounterText;
    public Image selectionCounterFill;

    public void InitializeSelections(List<ConsumablesInfo> playerCons)
    {
        currentSelectedFrame = null;
        int currentFrame = 0;

        // loop for displaying consumable card frames
        int totalCons = 12;
        // With a null list, this pass is skipped and every type appears as an unowned frame below.
        if (playerCons != null)
        {
            // Types are visited in order and at most one frame is filled per type, so owned items
            // appear sorted by type value. If types 3 and 7 are owned, frames 0 and 1 show those
            // two.
            for (int i = 0; i < totalCons; i++)
            {
                foreach (var cons in playerCons)
                {
                    if (i == (int)cons.consumableType && cons.consumableAmount > 0)
                    {
                        consumableSelections[currentFrame].InitializeFrame(this, cons);
                        currentFrame++;
                        break;
                    }
                }
            }
        }
        

        // loop for displaying greyed-out version of unequipped consumables
        bool isOwned;
        // Each of the 12 types ends up in exactly one frame, either from the first pass or from
        // this one. The consumableSelections array therefore needs at least 12 entries.
        for (int i = 0; i < totalCons; i++)
        {
            isOwned = false;
            if (playerCons != null)
            {
                foreach (var cons in playerCons)
                {
                    if (i == (int)cons.consumableType && cons.consumableAmount > 0)
                    {
                        isOwned = true;
                        break;
                    }
                }
            }
            if (!isOwned)
            {
                // Continuing the example above, frames 2 to 11 show the unowned types 0, 1, 2, 4,
                // 5, 6, 8, 9, 10 and 11.
                consumableSelections[currentFrame].InitializeEmptyFrame(this, (ConsumableType)i);
                currentFrame++;
            }
        }
    }

    /// <summary>
    /// Clears "Selected" on the previous frame and sets it on the new one. Each Animator is
    /// switched on first so the flag takes effect.
    /// </summary>
    public void SetCurrentTo(S_ConsumableSelectionFrame frame)
    {
        if (currentSelectedFrame != null)
        {
            currentSelectedFrame.anim.enabled = true;
            currentSelectedFrame.anim.SetBool("Selected", false);
        }
        currentSelectedFrame = frame;
        currentSelectedFrame.anim.enabled = true;
        currentSelectedFrame.anim.SetBool("Selected", true);
    }

    /// <summary>
    /// Does the same as the frame overload, but picks the frame by its position in
    /// consumableSelections.
    /// </summary>
    public void SetCurrentTo(int index)
    {
        if (currentSelectedFrame != null)
        {
            currentSelectedFrame.anim.enabled = true;
            currentSelectedFrame.anim.SetBool("Selected", false);
        }
        currentSelectedFrame = consumableSelections[index];
        currentSelectedFrame.anim.enabled = true;
        currentSelectedFrame.anim.SetBool("Selected", true);
    }

    #region IEnumators 

    public IEnumerator CountTimer()
    {
        ElevatorCountDownSFX();

        // The counter is decremented before it is shown, so the display reads 10, 9, down to 0.
        // The fill goes from 1.0 to 0. Every step lasts one second, for about 11 seconds in total.
        int counter = 11;
        while (counter > 0)
        {
            // The ready check runs once per second, before each beep. A player who becomes ready
            // therefore stops the countdown within about a second.
            if (controllerConsumableSelection.controllerReady) yield break;

            IntroBeepCountDownSFX();

            counter--;
            selectionCounterText.text = counter.ToString();
            selectionCounterFill.fillAmount = counter / 10.0f;
            yield return new WaitForSeconds(1f);
        }
        // Reached only when the countdown ends without the controller being ready.
        controllerConsumableSelection.OnConsumableSelectionReady();
    }
    #endregion

    #region Event Listeners
    /// <summary>
    /// Method is called by the animation system.
    /// </summary>
    public void OnConsumableSelectionStartAnimDone()
    {
        controllerConsumableSelection.OnConsumableSelectionStartAnimDone();
        // Battle boards tagged "disableconstimer" get no countdown, so the selection stays open
        // until the controller readies some other way.
        if(!controllerConsumableSelection.screenManager.GetGameController<C_Battle>().battleBoardData.ContainsTag("disableconstimer"))
            StartCoroutine(CountTimer());
    }

    /// <summary>
    /// Tapping the frame that is already selected does nothing. Any other frame, owned or not,
    /// becomes the new selection.
    /// </summary>
    public void OnConsumableFrameSelected(S_ConsumableSelectionFrame frame)
    {
        if (currentSelectedFrame != null)
        {
            if (currentSelectedFrame != frame)
            {
                SetCurrentTo(frame);
            }
        }
        else
        {
            SetCurrentTo(frame);
        }
    }
    #endregion
    /// <summary>
    /// Each sound helper does nothing when the Locator has no audio manager.
    /// </summary>
    public void IntroThudSFX()
    {
        if (Locator.AudioManager != null)
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_IntroThud);
    }
    public void IntroThud2SFX()
    {
        if (Locator.AudioManager != null)
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_IntroThud2);
    }
    public void IntroChooseSFX()
    {
        if (Locator.AudioManager != null)
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_VO_Choose);
    }
    public void IntroBeepCountDownSFX()
    {
        if (Locator.AudioManager != null)
            Locator.AudioManager.PlaySoundWithRef(AudioDefine.SOUND_SFX_IntroBeep);
    }
    public void ElevatorCountDownSFX()
    {
        if (Locator.AudioManager != null)
            Locator.AudioManager.PlaySoundWithRef(AudioDefine.SOUND_SFX_IntroElevatorBGM);
    }
}
