/*
 * Runs the pre-battle consumable pick for the local player. InitializeController queues
 * ConsumableSelectionRoutine with C_Battle unless the match is a reconnect. It also builds the
 * hidden selection panel under the player's tower control, so controllerPlayer and consumableInfos
 * must be set before it runs. The routine shows the panel and waits for the ready button. It syncs
 * readiness and choices with the other player when networked, and adds both chosen consumables to
 * the battle. It then flies a card for the local choice from its frame into the card slot before
 * signalling the end and letting the match start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class C_ConsumableSelection : C_GameController
{
    private Animator _instanceAnim;
    private Button _readyButton;

    public event EventHandler OnControllerStartDone;
    public event EventHandler OnReadyButton;
    public event EventHandler OnControllerSelectionEnd;

    /// <summary>
    /// Set only by the ready button handler; the selection routine polls it each frame.
    /// </summary>
    [HideInInspector]
    public bool controllerReady;
    [HideInInspector]
    public S_ConsumableSelection consumableSelection;

    [Header("Selection Settings")]
    //1f = 1 second, mean at 1f the selected's position will be at (0, 0)
    public float movementSpeed;
    /// <summary>
    /// Growth per second of the extra per-frame step, so with a positive value the move speeds up
    /// over time.
    /// </summary>
    public float momentumSpeed;

    [HideInInspector]
    public S_ConsumableCard consumableCard;

    [HideInInspector]
    public C_TowerControl_Player controllerPlayer;
    [HideInInspector]
    public List<ConsumablesInfo> consumableInfos;

    public override IEnumerator InitializeController()
    {
        // Looked up before the async load so the routine is queued first; in a reconnect no
        // selection routine is added at all.
        C_Battle controllerBattle = screenManager.GetGameController<C_Battle>();
        
        if (MatchmakingManager.instance.theConnectionType != ConnectionType.Reconnect)
        {
            controllerBattle.preBattleRoutines.Add(
            new PreBattleRoutine()
            {
                controller = this,
                routine = ConsumableSelectionRoutine()
            }
            );
        }

        ResourceRequest req = Resources.LoadAsync<GameObject>("Battle/UI/P_ConsumableSelection");
        yield return req;
        GameObject instance = (GameObject)Instantiate(req.asset);
        // worldPositionStays false keeps the prefab's local layout under the player's transform.
        instance.transform.SetParent(controllerPlayer.transform, false);
        instance.SetActive(false);//Initialized with SetActive false so it won't play the animation until the time is right to play it

        consumableSelection = instance.GetComponent<S_ConsumableSelection>();
        consumableSelection.controllerConsumableSelection = this;
        _instanceAnim = instance.GetComponent<Animator>();
        _readyButton = consumableSelection.readyButton;

        // Fills the panel from consumableInfos, and the ready listener is attached only after the
        // panel exists.
        consumableSelection.InitializeSelections(consumableInfos);
        consumableSelection.readyButton.onClick.AddListener(OnConsumableSelectionReady);
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public IEnumerator ConsumableSelectionRoutine()
    {
        // Start selection
        ConsumableType chosenType = ConsumableType.NO_CONSUMABLE;
        // Resetting the flag lets the routine wait fresh for a ready press.
        controllerReady = false;
        consumableSelection.gameObject.SetActive(true);

        // Polls once per frame until OnConsumableSelectionReady runs.
        while (!controllerReady)
            yield return null;

        MatchmakingManager mmm = MatchmakingManager.instance;
        // Waits for the opponent only in a network battle and only when ReportReady returns true.
        if (NetworkBattleController.instance != null && mmm != null && mmm.ReportReady())
        {
            yield return StartCoroutine(mmm.IEnWaitOtherReady());
        }

        // A choice counts only if a frame is selected, it is not NO_CONSUMABLE, and its info has
        // at least one consumable left. Otherwise chosenType stays NO_CONSUMABLE.
        if (consumableSelection.currentSelectedFrame != null && consumableSelection.currentSelectedFrame.conType != ConsumableType.NO_CONSUMABLE && consumableSelection.currentSelectedFrame.consumableInfo != null && consumableSelection.currentSelectedFrame.consumableInfo.consumableAmount > 0)
        {
            chosenType = consumableSelection.currentSelectedFrame.conType;
            Debug.Log("Choosen type: " + chosenType);

            yield return StartCoroutine(screenManager.GetGameController<C_Battle>().AddConsumableCard(chosenType));
            yield return StartCoroutine(screenManager.GetGameController<C_Battle>().AddConsumableObject(chosenType));
        }

        // The local choice is reported even when it is NO_CONSUMABLE, and the opponent's choice is
        // added once it arrives.
        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            mmm.ReportChoosenConsumable(chosenType);
            yield return StartCoroutine(mmm.IEnAddOtherConsumable());

            yield return StartCoroutine(screenManager.GetGameController<C_Battle>().AddConsumableCard(mmm.otherChoosenType));
            yield return StartCoroutine(screenManager.GetGameController<C_Battle>().AddConsumableObject(mmm.otherChoosenType));
        }

        // The animator is enabled here because the End state must play after both sides'
        // consumables are added.
        _instanceAnim.enabled = true;
        _instanceAnim.Play("End");

        if (consumableSelection.currentSelectedFrame != null && consumableSelection.currentSelectedFrame.conType != ConsumableType.NO_CONSUMABLE && consumableSelection.currentSelectedFrame.consumableInfo != null && consumableSelection.currentSelectedFrame.consumableInfo.consumableAmount > 0)
        {
            // Same validity test as above, so a card is only spawned for a consumable that was
            // actually added.
            consumableCard = Instantiate
                (screenManager.GetGameController<C_Battle>().GetConsumableCardPrefab(chosenType),
                consumableSelection.currentSelectedFrame.transform.position,
                Quaternion.identity).GetComponent<S_ConsumableCard>();
            // Keeps the world position, so the card starts over its selection frame and then
            // travels to the slot's origin.
            consumableCard.transform.SetParent(controllerPlayer.transformConsCard, true);
            consumableCard.Initialize(controllerPlayer.towerId, controllerPlayer);
            consumableCard.InitCard(consumableSelection.currentSelectedFrame.consumableInfo);
            // The card is enabled and readied only after the move has finished.
            yield return StartCoroutine(MoveSelectedToSlot(consumableCard.GetComponent<RectTransform>()));
            consumableCard.SetCardState(true);
            consumableCard.CardFirstReady();
        }

        // Raised whether or not a consumable was chosen.
        if (OnControllerSelectionEnd != null) OnControllerSelectionEnd(this, null);

        if (NetworkBattleController.instance != null)
        {
            // Set last, after the card is placed.
            NetworkBattleController.instance.matchStart = true;
        }
    }

    #region Event Handler

    public void OnConsumableSelectionStartAnimDone()
    {
        if (OnControllerStartDone != null) OnControllerStartDone(this, null);
    }

    public void OnConsumableSelectionReady()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_FoundMatch);
        }

        // Unblocks the waiting loop in ConsumableSelectionRoutine.
        controllerReady = true;
        // Disabling the button prevents a second press from playing the sound again.
        _readyButton.interactable = false;
    }

    public IEnumerator MoveSelectedToSlot(RectTransform item)
    {
        Vector2 originTransform = item.anchoredPosition;
        Vector2 originScale = item.transform.localScale;
        Vector2 targetTransform = Vector2.zero;
        Vector2 targetScale = Vector2.one;

        float factor = 0f;
        float momentum = 0f;

        // At 60 fps with movementSpeed 1 and momentumSpeed 0, each frame adds about 0.0167, ending
        // after about 60 frames. Lerp clamps any factor above 1 to the target.
        while (factor < 1f)
        {
            //Factor handles when the lerp will be done
            //While the momentum will increasingly making the lerp
            //process faster
            factor += Time.deltaTime * movementSpeed + momentum;
            momentum += Time.deltaTime * momentumSpeed;

            item.anchoredPosition = Vector2.Lerp(originTransform, targetTransform, factor);
            item.transform.localScale = Vector2.Lerp(originScale, targetScale, factor);
            yield return null;
        }

        //Final precision done, putting the transform back to the
        //target value
        item.anchoredPosition = Vector2.Lerp(originTransform, targetTransform, 1f);
        item.transform.localScale = Vector2.Lerp(originScale, targetScale, 1f);

        // Raised after the card reaches its slot, before the routine marks the card ready.
        if (OnReadyButton != null) OnReadyButton(this, null);
    }
    #endregion
}
