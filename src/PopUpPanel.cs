/*
 * Animates a panel on show and hide. Showing activates it and runs a three-step scale bounce
 * through bigScale and smallScale back to uiScale. Hiding snaps it to zero scale and deactivates
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PopUpPanel : BasePanel
{
	private RectTransform rectTransform;
    public Vector2 uiScale = new Vector2(1, 1);
    public Vector2 smallScale = new Vector2(0.99f, 0.99f);
    public Vector2 bigScale = new Vector2(1.01f, 1.01f);
    public LeanTweenType tweenType = LeanTweenType.easeSpring;
	public float openUITime = 0.07f;
	private Vector2 zeroVector = new Vector2(0, 0);

	protected override void OnStartAnimation(bool isShow)
	{
		if (rectTransform == null)
		{
			rectTransform = GetComponent<RectTransform>();
		}

		if (isShow == true)
		{
			this.transform.gameObject.SetActive(true);
			BounceAnim();
		}
		else
		{
			this.transform.localScale = zeroVector;

			this.transform.gameObject.SetActive(false);
		}
	}

	private void BounceAnim()
	{
		rectTransform.localScale = this.uiScale;
		// Each appended tween starts when the previous one ends, so with openUITime at 0.07 the
		// whole bounce lasts 0.21 s.
		LTSeq sq = LeanTween.sequence();
		sq.append(LeanTween.scale(rectTransform, this.bigScale, openUITime));
		sq.append(LeanTween.scale(rectTransform, this.smallScale, openUITime));
		sq.append(LeanTween.scale(rectTransform, this.uiScale, openUITime));
	}
}
