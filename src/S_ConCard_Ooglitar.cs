/*
 * Ooglitar item card: a drag ending with CardInSlotReturnBorder false activates the item with
 * Vector3.zero and calls IncrementConsumableCount with -1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Ogglitar Item Card
public class S_ConCard_Ooglitar : S_ConsumableCard
{
    public override void OnCardDragEnd(PointerEventData eventData)
    {
        if (!CardInSlotReturnBorder())
        {
            _towerControl.OnConsumableCardActivated(this, Vector3.zero);
            IncrementConsumableCount(-1);
        }
    }
}
