/*
 * Plays the close-button sound when a pointer presses on this object while the referenced button
 * is not interactable. If buttonRef is unassigned, nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class S_UninteractableButton : MonoBehaviour, IPointerDownHandler
{
    public Button buttonRef;

    public void OnPointerDown(PointerEventData eventData)
    {
        if(buttonRef != null)
        {
            if(!buttonRef.interactable)
            {
                if (Locator.AudioManager != null)
                {
                    Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
                }
            }
        }
    }
}
