/*
 * On click, plays a sound, then asks the current screen's tooltip controller to show this object's
 * tooltip type at tooltipTransform's position, using the configured mode and font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_TooltipObject : MonoBehaviour
{
    public Transform tooltipTransform;
    public TooltipObject tooltipType;
    public TooltipMode tooltipMode;
    public int tooltipFontSize;

    public void OnButtonClicked()
    {
        if (Locator.AudioManager != null)
        {
            // These two types use the close sound; all other types use the normal button sound.
            if (tooltipType == TooltipObject.SOCIAL_BUTTON || tooltipType == TooltipObject.LOCKED_BUTTON)
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
            else
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }

        C_GameManager.Instance.currentScreenManager.GetGameController<C_Tooltip>().ShowTooltip(tooltipType, tooltipTransform.position, tooltipMode, tooltipFontSize);
    }
}
