/*
 * On click, hides this object and dispatches the deck panel's cancel-move-card event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Framework.Common.Event;

public class OnPointerClickCloseSelectedCard : MonoBehaviour,IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.SetActive(false);
        EventDispatcher.TriggerEvent("DeckPanelEvent.CancelMoveCard");
    }
}
