/*
 * Shows one summary reward, setting the slot's icon and writing the count as "+count", e.g. "+42".
 */
using UnityEngine;
using UnityEngine.UI;

public class S_RewardOne : MonoBehaviour
{
    [Header("References")]
    public Image imgRewardIcon;
    public Text txtRewardCount;

    public void InitializeReward(Sprite icon, int count)
    {
        this.imgRewardIcon.sprite = icon;

        this.txtRewardCount.text = "+" + count.ToString();
    }
}
