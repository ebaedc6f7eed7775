/*
 * Button that pulses on press: when interactable, pointer-down scales it up to scaleBig and then
 * back to the scale captured in Start, each leg taking its own configurable time (0.1 s by
 * default).
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("Custom UI/BouncingButton")]
public class BouncingButton : Button
{
	private RectTransform rectTransform;
	private Vector2 defaultScale;

	[SerializeField] private Vector2 scaleBig = new Vector2(1.05f, 1.05f);
	[SerializeField] private float scaleBigTime = 0.1f;
	[SerializeField] private float scaleSmallTime = 0.1f;

    protected override void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		defaultScale = rectTransform.localScale;
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		// Runs the normal Button press handling first, so the pulse only adds feedback on top of
		// it.
		base.OnPointerDown(eventData);

		if (this.interactable == true)
		{
			LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
			{
				LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
			});
		}
	}

	public void ButtonPopUpSFX()
	{
		Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_IntroThud);
	}
}
