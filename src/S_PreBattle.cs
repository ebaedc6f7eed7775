/*
 * Fills the pre-battle panel with both players' names, localized levels and trophy counts, and
 * plays the intro's sounds. The sound methods are split by direction: before EndForwardPlay only
 * the forward ones play, and after it only the backward ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_PreBattle : MonoBehaviour
{

	[Header("References")]
	public Text txtPlayerLeftName;
	public Text txtPlayerLeftLevel;
	public Text txtPlayerLeftTrophy;
	public Text txtPlayerRightName;
	public Text txtPlayerRightLevel;
	public Text txtPlayerRightTrophy;

	public void Initialize(string playerLeftName, int playerLeftLevel, int playerLeftTrophy,
							string playerRightName, int playerRightLevel, int playerRightTrophy)
	{
		txtPlayerLeftName.text = playerLeftName;
		// The localized level word and the number are joined by a space, so level 7 shows as that
		// word followed by 7.
		txtPlayerLeftLevel.text = C_LocalizationManager.instance.GetLocalizeLevel() +" "+ playerLeftLevel.ToString();
		txtPlayerLeftTrophy.text = playerLeftTrophy.ToString();

		txtPlayerRightName.text = playerRightName;
		txtPlayerRightLevel.text = C_LocalizationManager.instance.GetLocalizeLevel() +" "+ playerRightLevel.ToString();
		txtPlayerRightTrophy.text = playerRightTrophy.ToString();
	}

	public bool animEnd;

	/// <summary>
	/// Exactly one of these is true at any time: forward at the start, backward after
	/// EndForwardPlay. Nothing switches them back.
	/// </summary>
	private bool _forwardPlay = true;
	private bool _backwardPlay;

	public void RattleInSFX()
    {
        if (Locator.AudioManager != null && _forwardPlay)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroRattleIn);
        }
    }

	public void RattleOutSFX()
	{
		if(Locator.AudioManager != null && _backwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroRattleOut);
		}
	}

	public void ScopeInSFX()
	{
		if(Locator.AudioManager != null && _forwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroScopeIn);
		}
	}

	public void ScopeOutSFX()
	{
		if(Locator.AudioManager != null && _backwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroScopeOut);
		}
	}

	public void ForwardProjectorSFX()
	{
		if(Locator.AudioManager != null && _forwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroProjector);
		}
	}

	/// <summary>
	/// Plays the same projector clip as ForwardProjectorSFX, but only in the backward phase.
	/// </summary>
	public void BackwardProjectorSFX()
	{
		if(Locator.AudioManager != null && _backwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroProjector);
		}
	}

	public void BeepNameSFX()
	{
		if(Locator.AudioManager != null && _forwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroBeepName);
		}
	}

	public void WarehouseLightSFX()
	{
		if(Locator.AudioManager != null && _forwardPlay)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroWarehouseLight);
		}
	}

    /// <summary>
    /// After this call the forward sounds stay silent and the backward ones play.
    /// </summary>
    public void EndForwardPlay()
    {
        _forwardPlay = false;
        _backwardPlay = true;
    }
}
