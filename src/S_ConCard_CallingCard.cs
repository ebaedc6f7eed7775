/*
 * When a dragged calling card is released and not returned to its slot, this asks the tower
 * control to activate it with its unit type and static variables.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class S_ConCard_CallingCard : S_ConsumableCard
{
    public CallingUnitType unitType;

    //Cached references
    public GameObject unitInstance;

    public override void OnCardDragEnd(PointerEventData eventData)
    {
        if (!CardInSlotReturnBorder())
        {
            _towerControl.OnConsumableCardActivated(this, new CallingCardInitInfo()
            {
                unitType = unitType,
                var1 = consumableStaticInfo.variable1,
                var2 = consumableStaticInfo.variable2,
                var3 = consumableStaticInfo.variable3,
            });
            // One use is consumed only when the activation is sent.
            IncrementConsumableCount(-1);
        }
    }
}
