/*
 * Provides the base behavior for a consumable card in battle, and the subclasses override its drag
 * hooks. Initialize connects the card to the player's tower control and its shared cooldown mask.
 * InitCard loads the static data for the consumable type. CardFirstReady records the slot position
 * and starts the first cooldown. After that, each use runs IncrementConsumableCount, then
 * OnConsumableAmountChanged, then OnConsumableUsed, and the cooldown coroutine calls
 * OnConsumableReady when it finishes. Pointer handlers do nothing while _enabled is false, and a
 * drag always returns the card to its slot position.
 */
using GameDefine;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S_ConsumableCard : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    protected bool _enabled;
    protected float cooldown;
    protected float cooldownTimeLeft = 0f;
    protected float maskOriginY;

    protected Vector2 _posCont;
    protected Vector3 _originPosition;//Initial position
    protected Image _imgFullColor;
    protected Image _imgGrayscale;
    protected Text _txtConsumableCount;
    protected RectTransform rectTrans;
    protected C_TowerControl_Player _towerControl;
    protected Image _background;
    protected GameObject _backgroundGrayscale;

    public int towerId;
    public float slotReturnThreshold;
    protected RectTransform cooldownMask;
    protected Coroutine cooldownRoutine;

    protected ConsumableStaticInfo consumableStaticInfo;

    public ConsumablesInfo consumableInfo;

    public Animator anim;

    public event EventHandler OnConsumableCardPressed;

    public void Initialize(int towerId, C_TowerControl_Player towerControl)
    {
        this.towerId = towerId;
        this._towerControl = towerControl;

        _imgFullColor = transform.Find("Img_FullColor").GetComponent<Image>();
        _imgGrayscale = transform.Find("Img_Grayscale").GetComponent<Image>();
        // The cooldown mask belongs to the tower control, not to this card. Its starting height is
        // stored as the fully filled height.
        cooldownMask = towerControl.cooldownMask.GetComponent<RectTransform>();
        maskOriginY = cooldownMask.sizeDelta.y;
        _txtConsumableCount = transform.Find("Text_Count").GetComponent<Text>();
        _txtConsumableCount.gameObject.SetActive(false);

        _background = towerControl.consumableBackground.GetComponent<Image>();
        _backgroundGrayscale = towerControl.consumableBackgroundGrayscale;

        this.rectTrans = GetComponent<RectTransform>();

        // A press is reported to the tower control even when the card is not enabled.
        OnConsumableCardPressed += towerControl.OnConsCardPressed;

        // The card starts disabled and stays that way until a cooldown ends.
        SetCardState(false);

        anim = GetComponent<Animator>();
    }

    public virtual void SpecificCardInitialize()
    {

    }

    public void InitCard(ConsumablesInfo info)
    {
        consumableInfo = info;
        _posCont = Vector2.zero;
        // Static data supplies the cooldown and the variables the subclasses pass on when the card
        // is activated.
        consumableStaticInfo = D_AllStaticDatas.GetConsumableStaticInfo(info.consumableType);
        cooldown = consumableStaticInfo.cooldown;
        SpecificCardInitialize();
        SetMaskState(false);

        // One unit of the stored amount is deducted and saved when the card is set up, not when it
        // is played.
        consumableInfo.consumableAmount -= 1;

        if (C_PlayerManager.Instance != null)
        {
            C_PlayerManager.Instance.SaveConsumableAmount(false);
        }
    }

    #region State Related Calls
    public void CardFirstReady()
    {
        // This anchored position is both the place a drag returns to and the center for the
        // slot-return check.
        _originPosition = rectTrans.anchoredPosition;
        // Moves the grayscale overlay under a transform owned by the tower control, without
        // keeping its world position.
        _imgGrayscale.transform.SetParent(_towerControl.transformConsGrayscale, false);

        // Every card starts its battle with one full cooldown before it can be used.
        SetCardOnCooldown(cooldown);
    }

    public void SetCardState(bool ready)
    {
        _enabled = ready;
    }

    public void SetCardVisualState(bool ready)
    {
        _imgGrayscale.enabled = !ready;
    }

    /// <summary>
    /// Setting the elapsed time to the full cooldown ends the running Cooldown loop on its next
    /// frame, which then calls OnConsumableReady. This works only while that loop's duration equals
    /// cooldown.
    /// </summary>
    public void SetCardReady()
    {
        cooldownTimeLeft = cooldown;
    }
    #endregion

    /// <summary>
    /// Returns true when the card's position is within slotReturnThreshold of its origin on both
    /// axes. With a threshold of 50, an offset of (30, -20) counts as returned to the slot and the
    /// card is not used.
    /// </summary>
    protected bool CardInSlotReturnBorder()
    {
        if (Mathf.Abs(rectTrans.anchoredPosition.x - _originPosition.x) <= slotReturnThreshold)
        {
            if (Mathf.Abs(rectTrans.anchoredPosition.y - _originPosition.y) <= slotReturnThreshold)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each call leads through OnConsumableAmountChanged to OnConsumableUsed, which starts the
    /// cooldown.
    /// </summary>
    protected void IncrementConsumableCount(int value)
    {
        OnConsumableAmountChanged();
    }

    #region Coroutine Methods
    protected void SetCardOnCooldown(float duration)
    {
        // Only one cooldown runs at a time, so a call made while a cooldown is active is ignored.
        // OnConsumableReady clears the handle.
        if (cooldownRoutine != null) return;
        SetMaskState(true);
        SetCardState(false);
        cooldownRoutine = StartCoroutine(Cooldown(duration));
    }

    protected IEnumerator Cooldown(float duration)
    {
        cooldownTimeLeft = 0f;
        Vector2 targetSize = new Vector2(cooldownMask.sizeDelta.x, maskOriginY);
        while (cooldownTimeLeft < duration)
        {
            cooldownTimeLeft += Time.deltaTime;
            // The mask grows from zero to its full height as time passes. With a 10-second
            // cooldown, it is at half height after 5 seconds. With a duration of 0, the loop is
            // skipped and the card is ready immediately.
            targetSize.y = (cooldownTimeLeft / duration) * maskOriginY;
            cooldownMask.sizeDelta = targetSize;
            yield return null; 
        }
        _imgFullColor.fillAmount = 1f;
        OnConsumableReady();
    }

    protected void SetMaskState(bool active)
    {
        _towerControl.cooldownMask.GetComponent<Image>().enabled = active;
        _towerControl.cooldownMask.enabled = active;
    }
    #endregion

    #region Event Listeners
    /*
	Call this method means that the consumable card on cooldown.
	*/
	public void OnConsumableUsed()
    {
        SetCardOnCooldown(cooldown);
        anim.SetBool("EnergyEnough", false);
    }

    /*
    Call this event means that the consumable card is ready.
    */
    public void OnConsumableReady()
    {
        SetMaskState(false);
        SetCardState(true);
        anim.SetBool("EnergyEnough", true);
        // Clearing the handle here lets the next SetCardOnCooldown call go ahead. This includes
        // the case where this method is reached from the end of Cooldown itself.
        if(cooldownRoutine != null) StopCoroutine(cooldownRoutine);
        cooldownRoutine = null;
    }

    /*
    Call this event when we want to change the amount of consumable card the players have.
    */
    public void OnConsumableAmountChanged()
    {
        OnConsumableUsed();
    }
    #endregion

    #region Pointer Event Handlers
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_enabled) return;
        OnCardDragBegin(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_enabled) return;
        OnCardDragging(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_enabled) return;
        OnCardDragEnd(eventData);
        // The position is reset after OnCardDragEnd, because subclasses test
        // CardInSlotReturnBorder against the dropped position first.
        this.rectTrans.anchoredPosition = _originPosition;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnConsumableCardPressed != null)
            OnConsumableCardPressed(this, null);
        if (!_enabled) return;
    }
    #endregion

    #region Card Child Dragging Event Override
    //This method is called when the pointer is down and the player will first drag the card.
    public virtual void OnCardDragBegin(PointerEventData eventData)
    {
    }

    //This method is called after the pointer went down and when the player is dragging.
    public virtual void OnCardDragging(PointerEventData eventData)
    {
        // Places the card at the world point under the mouse while it is being dragged.
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    //This method is called when the player first drag then releases the pointer.
    public virtual void OnCardDragEnd(PointerEventData eventData)
    {
    }
    #endregion
}
