/*
 * Two sound hooks for the lose panel; each plays one clip and does nothing when
 * Locator.AudioManager is null.
 */
using UnityEngine;

public class S_OoglyLosePanel : MonoBehaviour
{
	public void OoglyThudSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_OoglyThud);
        }
    }

	public void WillhelmScremSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Lose_Wilhelmscream);
        }
    }
}
