/*
 * Fills one leaderboard row. InitLeaderboardData shows a numeric position, and
 * InitSpecialLeaderboardData hides that number and sets a rank sprite instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_LeaderboardPrefabInfo : MonoBehaviour
{
    public Text number;
    public Text playerName;
    public Text playerTrophy;
    public Image rankImage;


    public void InitLeaderboardData(int num, string pName, int pTrophy)
    {
        number.text = num.ToString(); ;
        playerName.text = pName;
        playerTrophy.text = pTrophy.ToString();
    }

    public void InitSpecialLeaderboardData(Sprite rankSprite, string pName, int pTrophy)
    {
        // Nothing here makes the number visible again, so it stays hidden if InitLeaderboardData
        // is later called on the same row.
        number.gameObject.SetActive(false);
        rankImage.sprite = rankSprite;
        playerName.text = pName;
        playerTrophy.text = pTrophy.ToString();
    }
}
