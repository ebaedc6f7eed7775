/*
 * Shows a paged set of hint sections in a scrollable view and keeps the page counter, the previous
 * and next buttons and the scrollbar in step. Each page gets an evenly spaced stop on the
 * scrollbar between 0 and 1. The buttons change the page index and animate the scrollbar to that
 * page's stop. When the scrollbar is dragged, a value listener moves the page index once the value
 * comes near a neighbouring stop. The pageIsChanging flag is shared by the animation and the
 * listener, so a button move is not counted twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HintPanel : PopUpPanel
{
    [SerializeField]
    private GameObject[] hintSections;

    [SerializeField]
    private Button prevPage;
    [SerializeField]
    private Button nextPage;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Text pageNumber;
    [SerializeField]
    private Scrollbar transitionView;
    /// <summary>
    /// Initialize overwrites this with one stop per hint section, so values set in the inspector
    /// are not kept.
    /// </summary>
    [SerializeField]
    private float[] hintValueSections;

    public int currentHintPage = 0;

    /// <summary>
    /// True while MoveView animates the scrollbar; during that time UpdateValue only refreshes the
    /// page label and does not step the page again.
    /// </summary>
    private bool pageIsChanging;

    public static HintPanel instance;

    void Awake()
    {
        instance = this;
        Initialize();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButton();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void Initialize()
    {
        hintValueSections = new float[hintSections.Length];
        for (int i = 0; i < hintValueSections.Length; i++)
        {
            // Stops are i/(n-1), so with 5 sections they are 0, 0.25, 0.5, 0.75 and 1.
            hintValueSections[i] = (1f / (hintValueSections.Length - 1)) * i;
        }

        prevPage.onClick.AddListener(delegate { ChangeHint(-1); });
        nextPage.onClick.AddListener(delegate { ChangeHint(1); });
        closeButton.onClick.AddListener(OnCloseButton);

        if (currentHintPage == 0)
        {
            prevPage.interactable = false;
        }
        else if (currentHintPage == hintValueSections.Length - 1)
        {
            nextPage.interactable = false;
        }

        transitionView.onValueChanged.AddListener(UpdateValue);
    }

    private void UpdateValue(float listen)
    {
        if (currentHintPage < hintValueSections.Length - 1)
        {
            // The next page counts as reached once the value is within 0.08 of its stop; with 5
            // sections on page 1, dragging to 0.42 reaches 0.5 - 0.08 and moves to page 2.
            if (transitionView.value >= hintValueSections[currentHintPage + 1] - 0.08f)
            {
                if (!pageIsChanging)
                {
                    currentHintPage++;
                }
                pageNumber.text = (currentHintPage + 1).ToString() + "/8";
            }
        }

        if (currentHintPage > 0)
        {
            if (transitionView.value <= hintValueSections[currentHintPage - 1] + 0.08f)
            {
                if (!pageIsChanging)
                {
                    currentHintPage--;
                }
                pageNumber.text = (currentHintPage + 1).ToString() + "/8";
            }
        }

        if (currentHintPage == 0)
        {
            prevPage.interactable = false;
        }
        else if (currentHintPage == hintValueSections.Length - 1)
        {
            nextPage.interactable = false;
        }
        else
        {
            prevPage.interactable = true;
            nextPage.interactable = true;
        }
    }

    public IEnumerator MoveView(float startView, int endView, float time)
    {
        pageIsChanging = true;
        float elapsedTime = 0;
        transitionView.value = startView;
        while (elapsedTime < time)
        {
            transitionView.value = Mathf.Lerp(transitionView.value, hintValueSections[endView], (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        pageIsChanging = false;
    }

    private void ChangeHint(int changeType)
    {
        Locator.AudioManager?.PlaySound(GameDefine.AudioDefine.SFX_SwitchPanel);
        // Cancels any running slide, so a quick second click restarts the animation from the
        // current scrollbar value.
        StopAllCoroutines();
        currentHintPage += changeType;
        StartCoroutine(MoveView(transitionView.value, currentHintPage, 1));
    }

    private void OnCloseButton()
    {
        Locator.UIManager.ClosePanel(GetType());
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", false);
        Locator.AudioManager?.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
    }
}
