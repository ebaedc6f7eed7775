/*
 * Closes the parent object's panel when clicked: it plays a close sound if an audio manager exists
 * and dispatches the pop-up event with false. Clicks are ignored for 0.3 seconds after each
 * enable.
 */
using Framework.Base.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnPointerClickClosePanel : MonoBehaviour, IPointerClickHandler
{
    protected System.Type uiType;

    private bool canInteract = false;

    private void Awake()
    {
        // The panel type comes from the parent's second MonoBehaviour component, so this depends
        // on component order on the parent.
        uiType = gameObject.transform.parent.GetComponents<MonoBehaviour>()[1].GetType();
    }

    private void OnEnable()
    {
        canInteract = false;
        LeanTween.delayedCall(0.3f, () => canInteract = true);
    }

    private void OnDisable()
    {
    }

    public virtual void OnPointerClick(PointerEventData eventData) {
        if (canInteract) {
            if (Locator.AudioManager != null) {
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
            }
            Locator.UIManager.ClosePanel(uiType,false);
            Framework.Common.Event.EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel",false);
        }
           
    }

}
