/*
 * Credit screen that scrolls its text upward. Awake caches the text's starting anchored position.
 * The Scroll coroutine waits startupDelayTime, then each frame raises the text by scrollSpeed per
 * second until it passes endPosition, where it stays.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OldCreditPanel : MonoBehaviour
{
    [SerializeField]
    private float scrollSpeed;

    [SerializeField]
    private float startupDelayTime;

    [SerializeField]
    private float endPosition;

    private Vector2 position;

    // RectTransform of the text with the Credit description.
    private RectTransform textRectTransform;

    //RectTransform of the container.
    private RectTransform containerRectTransform;

    private Button ReturnButton;

    private AudioSource audioSource;

    void Awake()
    {
        textRectTransform = transform.Find("Background/Scroll View/Viewport/Content/Container/Text").GetComponent<RectTransform>();
        containerRectTransform = transform.Find("Background/Scroll View/Viewport/Content/Container").GetComponent<RectTransform>();
        // Vector2 is a struct, so Scroll edits this cached copy and must write it back to the
        // RectTransform every frame.
        position = textRectTransform.anchoredPosition;

        ReturnButton = transform.Find("ReturnButton").GetComponent<Button>();
        ReturnButton.onClick.AddListener(OnReturnButton);
        audioSource = GetComponent<AudioSource>();
    }

    void OnReturnButton()
    {
    }

    IEnumerator Scroll()
    {
        yield return new WaitForSeconds(startupDelayTime);

        while (true)
        {

            // The text moves only while y is at or below endPosition, so endPosition must be above
            // the start.
            if (position.y <= endPosition)
            {
                // With scrollSpeed 100 at 50 frames per second, each frame adds 2, so the text can
                // stop up to one frame's step beyond endPosition.
                position.y += scrollSpeed * Time.deltaTime;
            }

            textRectTransform.anchoredPosition = position;

            yield return 0;
        }
    }

    public void TikTak()
    {
    }
}
