/*
 * Leaderboard panel that loads a row prefab and medal sprites from Resources. It keeps a display
 * scrollbar in step with a slider that drives scrolling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OldLeaderboardPanel : MonoBehaviour
{
    public Scrollbar dummyScrollbar;
    public Slider realScrollbar;
    GameObject content;
    GameObject rowPrefab;

    Button ReturnButton;
    AudioSource audioSource;
    Sprite[] medals = new Sprite[3];

    void Awake()
    {
        content = transform.Find("ScrollRect/Viewport/Content").gameObject;
        rowPrefab = Resources.Load<GameObject>("00_UI/LeaderboardRow");
        // LoadAll replaces the three-slot array with every sprite found at this path, so the
        // array's length follows the asset and not the initializer.
        medals = Resources.LoadAll<Sprite>("00_UI/LeaderboardMedals");

        ReturnButton = transform.Find("ReturnButton").GetComponent<Button>();
        ReturnButton.onClick.AddListener(OnReturnButton);

        audioSource = GetComponent<AudioSource>();
    }

    public void sliderValChange()
    {
        // The directions are inverted: a slider value of 0.25 sets the scrollbar to 0.75.
        dummyScrollbar.value = 1 - realScrollbar.value;
    }

    void OnReturnButton()
    {
    }


    public void TikTak()
    {
    }

}
