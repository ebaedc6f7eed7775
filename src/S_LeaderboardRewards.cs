/*
 * Shows one leaderboard reward's sprite and description. The OK button asks C_PlayFabManager to
 * grant the reward by item instance id and passes DestroyThisObj as both callback arguments, so
 * the popup removes itself whichever callback is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_LeaderboardRewards : MonoBehaviour
{
    private LeaderboardRewardInfo thisRewardInfo;
    private string thisRewardItemInst;

    [SerializeField] private Image rewardImg;
    [SerializeField] private Text rewardDescription;
    [SerializeField] private Button okBtn;

    public void Initialize(LeaderboardRewardInfo _rewardInfo, string _itemInstId)
    {
        rewardImg.sprite = _rewardInfo.rewardSprite;
        rewardDescription.text = _rewardInfo.rewardDescription;

        okBtn.onClick.AddListener(() => C_PlayFabManager.Instance.GiveLeaderboardRewards(_itemInstId, DestroyThisObj, DestroyThisObj));
    }

    private void DestroyThisObj()
    {
        Debug.Log("Destroy gameobject...");
        Destroy(gameObject);
    }
}
