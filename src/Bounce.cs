/*
 * Gives a UI element a quick press pulse: BtnClicked grows it to scaleBig, then a completion
 * callback shrinks it back to the scale read in Awake.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
    private RectTransform rectTransform;
    private Vector2 defaultScale;

    [SerializeField] private Vector2 scaleBig = new Vector2(1.05f, 1.05f);
    [SerializeField] private float scaleBigTime = 0.05f;
    [SerializeField] private float scaleSmallTime = 0.05f;

    protected void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Read once, so overlapping clicks return to this size and not to a size caught mid-tween.
        defaultScale = rectTransform.localScale;
    }

    public void BtnClicked()
    {
        LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
        {
            LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
        });
    }
}
