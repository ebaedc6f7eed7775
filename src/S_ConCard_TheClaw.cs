/*
 * Handles dragging the claw card. Unlike the other cards, it hands the tower control the world
 * position under the pointer rather than static variables. Releasing it outside the slot area
 * activates the claw there and starts the cooldown.
 */
using GameDefine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S_ConCard_TheClaw : S_ConsumableCard
{
    private int _platformId;
    private Image _imgTargetAoe;

    public override void SpecificCardInitialize()
    {
        _imgTargetAoe = transform.Find("Img_TargetAoE").GetComponent<Image>();
        _imgTargetAoe.enabled = false;
    }

    public override void OnCardDragBegin(PointerEventData eventData)
    {
        _imgTargetAoe.enabled = true;
    }

    public override void OnCardDragEnd(PointerEventData eventData)
    {
        if (!CardInSlotReturnBorder())
        {
            // The screen position of the drop is converted into world space so the tower control
            // can place the claw where it was released.
            Vector3 platformPosition = Camera.main.ScreenToWorldPoint(eventData.position);
            _towerControl.OnConsumableCardActivated(this, platformPosition);
            IncrementConsumableCount(-1);
        }
        _imgTargetAoe.enabled = false;
    }

    /// <summary>
    /// Lets outside code start the card's cooldown in the same way a normal drop does.
    /// </summary>
    public void DeductCardNum()
    {
        IncrementConsumableCount(-1);
    }
}
