/*
 * Runs a loading screen that survives scene loads, fades its images and texts in or out at a rate
 * given by LoadingTransitionInfo, and drives a progress slider. Call Initialize before
 * StartLoading or StopLoading, because both switch on the stored transition type and take the fade
 * speed from its floatValue. StopLoading destroys the object after its fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct LoadingTransitionInfo
{
    public LoadingTransitionType loadingTransitionType;
    public float floatValue;

    /// <summary>
    /// floatValue is the alpha change per second; the default of 1 makes a full fade from 0 to 1
    /// take about one second, and a value of 2 halves that.
    /// </summary>
    public LoadingTransitionInfo(LoadingTransitionType loadingTransitionType, float floatValue = 1f)
    {
        this.loadingTransitionType = loadingTransitionType;
        this.floatValue = floatValue;
    }
}

public class S_LoadingTransition : MonoBehaviour
{
    public Slider loadingSlider;
    public Image[] loadingImages;
    public Text loadingText;
    public Text loadingPercentage;
    public Text loadingHints;
    public Sprite[] backgroundSprite;

    private LoadingTransitionInfo _loadingTransitionInfo;
    private float _loadingMaxValue;

    private void Awake()
    {
        // Kept across scene loads so the screen can cover the switch; the slider's maximum is
        // cached here for IncrementLoadingValue.
        DontDestroyOnLoad(gameObject);
        _loadingMaxValue = loadingSlider.maxValue;
    }

    IEnumerator FadeLoadingImageTo(float fromAlpha, float toAlpha)
    {
        if (loadingImages == null || loadingImages.Length <= 0)
            yield break;

        Color[] imagesColor = new Color[loadingImages.Length];
        Color[] toColor = new Color[loadingImages.Length];

        int countToComplete = imagesColor.Length;
        int countCompleted = 0;

        #region Init values, Set first sprite

        // Each image starts at fromAlpha and keeps its own RGB, so the fade always begins from a
        // known value.
        for (int a = 0; a < imagesColor.Length; a++)
        {
            imagesColor[a] = loadingImages[a].color;
            toColor[a] = loadingImages[a].color;
            toColor[a].a = fromAlpha;

            loadingImages[a].color = toColor[a];
        }

        // All three texts take their RGB from loadingText; only the alpha of this shared color
        // changes.
        Color tempColor = loadingText.color;
        tempColor.a = fromAlpha;
        loadingText.color = tempColor;
        loadingHints.color = tempColor;
        loadingPercentage.color = tempColor;

        #endregion

        // The loop ends once every image has reached toAlpha; the texts move at the same rate from
        // the same start, so they finish together with the images.
        while (countCompleted != countToComplete)
        {
            yield return null;

            if (loadingText.color.a != toAlpha)
            {
                tempColor.a = Mathf.MoveTowards(loadingText.color.a, toAlpha, _loadingTransitionInfo.floatValue * Time.deltaTime);
                loadingText.color = tempColor;
            }

            if (loadingHints.color.a != toAlpha)
            {
                tempColor.a = Mathf.MoveTowards(loadingHints.color.a, toAlpha, _loadingTransitionInfo.floatValue * Time.deltaTime);
                loadingHints.color = tempColor;
            }

            if (loadingPercentage.color.a != toAlpha)
            {
                tempColor.a = Mathf.MoveTowards(loadingPercentage.color.a, toAlpha, _loadingTransitionInfo.floatValue * Time.deltaTime);
                loadingPercentage.color = tempColor;
            }

            for (int a = 0; a < countToComplete; a++)
            {
                if (toColor[a].a != toAlpha)
                {
                    toColor[a].a = Mathf.MoveTowards(toColor[a].a, toAlpha, _loadingTransitionInfo.floatValue * Time.deltaTime);
                    loadingImages[a].color = toColor[a];

                    // An image is counted only on the step that lands exactly on toAlpha;
                    // MoveTowards reaches the target without overshooting, so each image is
                    // counted once.
                    if (toColor[a].a == toAlpha)
                        countCompleted++;
                }
            }
        }
    }

    public void Initialize(LoadingTransitionInfo loadingTransitionInfo)
    {
        this._loadingTransitionInfo = loadingTransitionInfo;
    }

    public IEnumerator StartLoading()
    {
        switch (_loadingTransitionInfo.loadingTransitionType)
        {
            case LoadingTransitionType.FADE_IN_OUT:
                // 배경음 off
                if (Locator.AudioManager != null)
                    StartCoroutine(Locator.AudioManager.FadeOutMusic(0.05f));

                yield return StartCoroutine(FadeLoadingImageTo(0.0f, 1.0f));
                break;
        }
    }

    public IEnumerator StopLoading()
    {
        switch (_loadingTransitionInfo.loadingTransitionType)
        {
            case LoadingTransitionType.FADE_IN_OUT:
                yield return StartCoroutine(FadeLoadingImageTo(1.0f, 0.0f));
                break;
        }

        // This runs for every transition type; for types with no fade, the object is destroyed at
        // once.
        Destroy(gameObject);
    }

    public bool IncrementLoadingValue(float value)
    {
        // Once the slider is full, further calls change nothing and keep returning true. For
        // example, with a maximum of 1 and a value of 0.9, adding 0.3 reaches at least 1, which is
        // clamped to 1 and reported as done.
        if (loadingSlider.value == _loadingMaxValue)
            return true;

        loadingSlider.value += value;

        if (loadingSlider.value >= _loadingMaxValue)
        {
            loadingSlider.value = _loadingMaxValue;
            return true;
        }

        return false;
    }
}
