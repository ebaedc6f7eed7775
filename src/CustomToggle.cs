/*
 * Toggle that plays a switch sound on click and then raises onClick, after the base toggle has
 * already flipped isOn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CustomToggle : Toggle
{
    public UnityEvent onClick = new UnityEvent();

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);

		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_SwitchPanel);
		}

		onClick.Invoke();
	}
}
