/*
 * Animates the panel's scale with LeanTween. Showing snaps it to zero and grows it to full size
 * over openUITime. Hiding sets full size and shrinks it to zero over closeUITime, then calls
 * OnEndAnimation from the tween's completion callback, so it runs only after the shrink ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenChestPanel : BasePanel
{
    private RectTransform rectTransform;

    [SerializeField] private float openUITime = 0.5f;
    [SerializeField] private float closeUITime = 0.5f;
    private Vector2 uiScale             = new Vector2(1f, 1f);
    private Vector2 zeroVector          = new Vector2(0f, 0f);
    private void Awake()
    {
        rectTransform  = GetComponent<RectTransform>();
    }


    protected override void OnStartAnimation(bool isShow)
    {
        if (isShow)
        {
            
            rectTransform.localScale    = zeroVector;
          
            LeanTween.scale(rectTransform, uiScale, openUITime);
        }

        else
        {
            transform.localScale = uiScale;
            LeanTween.scale(rectTransform, zeroVector, closeUITime).setOnComplete(() =>
            {
                OnEndAnimation(isShow);
            });
        }
    }

}
