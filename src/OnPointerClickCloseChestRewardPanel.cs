/*
 * On click, resets the assigned chest card panel, then runs the inherited close-panel handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnPointerClickCloseChestRewardPanel : OnPointerClickClosePanel
{
    public ChestCardPanel panel;
    public override void OnPointerClick(PointerEventData eventData)
    {
        panel.ResetPanel();
        base.OnPointerClick(eventData);
        
    }
}
