/*
 * Animates a result board's RectTransform. PopUp scales the board up by 1.12x from its current
 * scale while sliding it 60 units right. PopDown divides the current scale by 1.12. Both are
 * coroutines that step once per frame with MoveTowards, which never overshoots, until the targets
 * are reached. Awake caches the RectTransform, so it must run before either coroutine starts.
 */
using System.Collections;
using UnityEngine;

public class S_ResultBoardPopUp : MonoBehaviour
{
    /// <summary>
    /// Scale moves at 1 unit per second and position at 500 per second. Example: from scale 1 to
    /// 1.12 takes 0.12 s, and the 60-unit slide also takes 0.12 s, so both finish together.
    /// </summary>
    private const float RESULT_XPOS_OFFSET = 60f;
    private const float RESULT_SCALE       = 1.12f;
    private const float POPUP_SPEED        = 1f;
    private const float OFFSET_SPEED       = 500f;

    private RectTransform rect;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public IEnumerator PopUp()
    {
        // Targets are taken from the current state, so repeated calls compound. Example: two
        // PopUps give scales 1.12 and then 1.2544, plus a 120-unit slide.
        var resultSize   = rect.localScale * RESULT_SCALE;
        var targetSize   = rect.localScale;
        var resultOffset = rect.anchoredPosition.x + RESULT_XPOS_OFFSET;
        var targetOffset = rect.anchoredPosition;

        // Unity compares Vector3 values within a tiny tolerance, so the loop ends as soon as the
        // scale is close enough and the x offset matches.
        while(rect.anchoredPosition.x != resultOffset || rect.localScale != resultSize)
        {
            yield return null;
            targetSize.x      = Mathf.MoveTowards(rect.localScale.x, resultSize.x, Time.deltaTime * POPUP_SPEED);
            targetSize.y      = Mathf.MoveTowards(rect.localScale.y, resultSize.y, Time.deltaTime * POPUP_SPEED);
            targetSize.z      = Mathf.MoveTowards(rect.localScale.z, resultSize.z, Time.deltaTime * POPUP_SPEED);
            targetOffset.x    = Mathf.MoveTowards(rect.anchoredPosition.x, resultOffset, Time.deltaTime * OFFSET_SPEED);
            rect.localScale   = targetSize;
            rect.anchoredPosition   = targetOffset;
        }
    }

    /// <summary>
    /// Only the scale is reverted here; the 60-unit x offset from PopUp stays.
    /// </summary>
    public IEnumerator PopDown()
    {
        var resultSize = rect.localScale / RESULT_SCALE;
        var targetSize = rect.localScale;

        while(rect.localScale != resultSize)
        {
            yield return null;
            targetSize.x    = Mathf.MoveTowards(rect.localScale.x, resultSize.x, Time.deltaTime * POPUP_SPEED);
            targetSize.y    = Mathf.MoveTowards(rect.localScale.y, resultSize.y, Time.deltaTime * POPUP_SPEED);
            targetSize.z    = Mathf.MoveTowards(rect.localScale.z, resultSize.z, Time.deltaTime * POPUP_SPEED);
            rect.localScale = targetSize;
        }
    }
}
