/*
 * Fires on pointer down, not on click, dispatching the event that disables collection and current
 * card buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnPointerClickDisableCardButtons : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
    }
}
