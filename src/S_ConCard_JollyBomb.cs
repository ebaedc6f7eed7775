/*
 * Jolly bomb item card: shows its area-of-effect image while the card is dragged. When the drag
 * ends with CardInSlotReturnBorder false, it activates the bomb with the card's three static
 * variables. In tutorial mode the use count is left alone, and a one-shot tutorial callback can be
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Jolly Item Card
public class S_ConCard_JollyBomb : S_ConsumableCard
{
    private Image _imgTargetAoe;

    // Tutorial
    // item should be disable when on use
    // Additional Variable for Disable by time
    private bool _isTutorial;
    public bool _doTutorialCooldown;
    public System.Action tutorialOnUse;

    public override void SpecificCardInitialize()
    {
        _imgTargetAoe = transform.Find("Img_TargetAoE").GetComponent<Image>();
        _imgTargetAoe.enabled = false;
    }

    public void SetIsTutorial(bool isTrue)
    {
        _isTutorial = isTrue;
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

            // Outside the tutorial IncrementConsumableCount(-1) runs; inside it the count stays
            // and OnConsumableUsed runs only when _doTutorialCooldown is set.
            if (!_isTutorial)
            {
                IncrementConsumableCount(-1);
            }
            else
            {
                if (_doTutorialCooldown)
                {
                    OnConsumableUsed();
                }
            }

            // Cleared after running, so the callback fires for one use only.
            if (tutorialOnUse != null)
            {
                tutorialOnUse();
                tutorialOnUse = null;
            }
        }

        _imgTargetAoe.enabled = false;
    }
}
