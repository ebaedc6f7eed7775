/*
 * 3k replicator item card: the Img_TargetAoE image shows while the card is dragged and hides at
 * every drag end. A drag ending with CardInSlotReturnBorder false activates the replicator with
 * the card's three static variables and calls IncrementConsumableCount with -1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// 3k Replicator Item Card
public class S_ConCard_ReplicatorThreeK : S_ConsumableCard
{
    private Image _imgTargetAoe;
    public GameObject unitInstance;

    public override void SpecificCardInitialize()
    {
        // The card prefab needs a direct child named Img_TargetAoE, since Find looks up that path.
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
