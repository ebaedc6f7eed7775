/*
 * Shows a leaderboard pop-up filled from PlayFab. Update waits until the panel reaches its opened
 * scale before fetching. It rearms that check when the scale returns to zero or the panel closes.
 * InitLeaderboard clears the old rows, shows a loading pop-up, asks the PlayFab manager for the
 * leaderboard and builds one row per entry, with medal sprites for the first three.
 */
using UnityEngine;
using UnityEngine.UI;

using PlayFab;
using PlayFab.ClientModels;

public class LeaderboardPanel : PopUpPanel
{
    private Button XButton;
    private RectTransform rectTransform;
    public Transform scrollRectContent;
    public GameObject leaderboardPrefab;

    public Sprite firstPlaceSprite;
    public Sprite secondPlaceSprite;
    public Sprite thirdPlaceSprite;

    /// <summary>
    /// True until the current opening has triggered its fetch; OnPanelClosed and the zero-scale
    /// check in Update reset it.
    /// </summary>
    private bool _justOpen = true;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();

        XButton = transform.GetComponent<Button>("XButton");
        XButton.onClick.AddListener(OnXButton);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }

        // Loads only once the open animation reaches scale (1,1,0); closing rearms it, so each
        // opening fetches one time.
        if (_justOpen && transform.localScale == new Vector3(1, 1, 0))
        {
            Debug.Log("Init leaderboard");
            _justOpen = false;
            // In test mode no request is made, and the list keeps whatever rows it already had.
            if (!C_PlayFabManager.Instance.testMode)
            {
                InitLeaderboard();
            }
        }
        else if(!_justOpen && transform.localScale == Vector3.zero)
        {
            _justOpen = true;
        }
    }

    void InitLeaderboard()
    {
        C_GameManager.Instance.SetActiveLoadingPopUp(true);
        for (int i = 0; i < scrollRectContent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during
            // this loop and every old row is removed.
            Destroy(scrollRectContent.GetChild(i).gameObject);
        }
        

        C_PlayFabManager.Instance.GetPlayerLeaderboard(result =>
        {
            // The loading pop-up is hidden on both success and failure; on failure the list stays
            // empty.
            C_GameManager.Instance.SetActiveLoadingPopUp(false);
            for (int i = 0; i < result.Leaderboard.Count; i++)
            {
                GameObject tempGO = Instantiate(leaderboardPrefab, scrollRectContent, false);

                switch (i)
                {
                    case 0:
                        tempGO.GetComponent<S_LeaderboardPrefabInfo>().InitSpecialLeaderboardData(firstPlaceSprite, result.Leaderboard[i].DisplayName, result.Leaderboard[i].StatValue);
                        break;
                    case 1:
                        tempGO.GetComponent<S_LeaderboardPrefabInfo>().InitSpecialLeaderboardData(secondPlaceSprite, result.Leaderboard[i].DisplayName, result.Leaderboard[i].StatValue);
                        break;
                    case 2:
                        tempGO.GetComponent<S_LeaderboardPrefabInfo>().InitSpecialLeaderboardData(thirdPlaceSprite, result.Leaderboard[i].DisplayName, result.Leaderboard[i].StatValue);
                        break;
                    default:
                        // From the fourth entry on, rows show the rank number i + 1, so index 3
                        // shows rank 4.
                        tempGO.GetComponent<S_LeaderboardPrefabInfo>().InitLeaderboardData(i + 1, result.Leaderboard[i].DisplayName, result.Leaderboard[i].StatValue);
                        break;
                }
            }
        }, fail => 
        { 
            C_GameManager.Instance.SetActiveLoadingPopUp(false); 
        });
    }

    public override void OnPanelClosed()
    {
        _justOpen = true;
    }

    private void OnXButton()
    {
        Locator.UIManager.ClosePanel<LeaderboardPanel>();
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", false);
        Locator.AudioManager?.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
    }
}
