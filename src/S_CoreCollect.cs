/*
 * Pops a core sprite into view by growing a child Core image from zero size back to its layout
 * size, optionally scaling a shine image with it. Awake caches the image and RectTransform of the
 * child named Core, so that child must exist. PopUpCore is a coroutine that callers start and can
 * yield on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class S_CoreCollect : MonoBehaviour
{
    public Image imgShine;

    /// <summary>
    /// Pixels per second that each size axis grows. Example: a 100x100 core reaches full size in
    /// 0.2 s.
    /// </summary>
    private const float POPUP_SPEED = 500f;

    private Image     imgCore;
    private RectTransform rect;

    void Awake()
    {
        imgCore = transform.Find("Core").GetComponent<Image>();
        rect    = transform.Find("Core").GetComponent<RectTransform>();

        if(imgShine != null)
        {
            imgShine.gameObject.SetActive(false);
        }
    }

    public IEnumerator PopUpCore(Sprite coreSprite, bool isShine)
    {
        // The target size is read before the size is zeroed. If PopUpCore is called again while a
        // pop is still running, the partial size becomes the new target.
        var originSize   = rect.sizeDelta;
        var targetSize = new Vector2(0, 0);

        imgCore.enabled = true;

        imgCore.sprite = coreSprite;

        rect.sizeDelta = targetSize;

        if(isShine)
        {
            imgShine.gameObject.SetActive(true);
            imgShine.transform.localScale = Vector3.zero;
        }

        // Each pass yields first, so the zero size is shown for one frame before growth begins.
        // MoveTowards never overshoots, so the loop ends exactly on originSize.
        while(rect.sizeDelta != originSize)
        {
            yield return null;
            targetSize.x   = Mathf.MoveTowards(rect.sizeDelta.x, originSize.x, Time.deltaTime * POPUP_SPEED);
            targetSize.y   = Mathf.MoveTowards(rect.sizeDelta.y, originSize.y, Time.deltaTime * POPUP_SPEED);
            rect.sizeDelta = targetSize;
            if(imgShine != null)
            {
                imgShine.transform.localScale = Vector3.one * (targetSize.x / (rect.sizeDelta.x));
            }
        }
        // The shine ends at full scale whatever happened during the loop.
        if(imgShine != null)
        {
            imgShine.transform.localScale = Vector3.one;
        }
    }
}
