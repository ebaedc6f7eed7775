/*
 * Energy bar item card: when a drag ends and CardInSlotReturnBorder returns false, it plays the
 * energy bar sound if an audio manager exists, hands the card's three static variables to the
 * tower control, and calls IncrementConsumableCount with -1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class S_ConCard_EnergyBar : S_ConsumableCard
{
    public override void OnCardDragEnd(PointerEventData eventData)
    {
        if (!CardInSlotReturnBorder())
        {
            if (Locator.AudioManager != null)
            {
                Debug.Log("CHOCOLATE");
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Energybar);
            }

            _towerControl.OnConsumableCardActivated(this, new ConsumableInitInfo()
            {
                var1 = consumableStaticInfo.variable1,
                var2 = consumableStaticInfo.variable2,
                var3 = consumableStaticInfo.variable3
            });
            IncrementConsumableCount(-1);
        }
    }
}
