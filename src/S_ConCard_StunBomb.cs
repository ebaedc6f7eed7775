/*
 * Handles dragging the stun bomb card. It shows the targeting marker during the drag. When the
 * card is released outside the slot area, it activates the stun bomb with the card's three static
 * variables and then starts the card's cooldown.
 */
using GameDefine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S_ConCard_StunBomb : S_ConsumableCard
{
    private Image _imgTargetAoe;

    //For Stun Bomb power up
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
            // These values reach the spawned object's InitializeConsumableObject, which reads var1
            // as the stun duration.
            _towerControl.OnConsumableCardActivated(this, new ConsumableInitInfo()
            {
                var1 = consumableStaticInfo.variable1,
                var2 = consumableStaticInfo.variable2,
                var3 = consumableStaticInfo.variable3
            });
            IncrementConsumableCount(-1);
        }
        _imgTargetAoe.enabled = false;
    }
}
