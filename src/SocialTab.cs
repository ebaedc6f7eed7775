/*
 * One row of the friends list. SetupOnline and SetUpOffLine fill the level, name and trophy texts
 * from a Friend and store it, so both button handlers must run after one of them. The remove
 * button selects the friend in C_SocialManager and asks the first SocialPanel found in the scene
 * to prompt removal. The invite button sets the static challenge target to the friend's playFabId
 * and then calls ChallengeFriend.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialTab : MonoBehaviour
{
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text playerNameText;
    [SerializeField]
    private GameObject inLobby;
    [SerializeField]
    private GameObject playing;
    [SerializeField]
    private Text trophyText;
    [SerializeField]
    private GameObject inviteButton;
    private Friend friend;

    public void SetupOnline(Friend _friend)
    {
        levelText.text = string.Format("Lv {0}", _friend.level);
        playerNameText.text = _friend.displayName;
        inLobby.SetActive(!_friend.isPlaying);
        playing.SetActive(_friend.isPlaying);
        trophyText.text = _friend.trophy.ToString();
        // The invite button is shown only while the friend is not in a room.
        inviteButton.SetActive(!_friend.isPlaying);

        friend = _friend;
    }

    public void SetUpOffLine(Friend _friend)
    {
        levelText.text = string.Format("Lv {0}",_friend.level);
        playerNameText.text = _friend.displayName;
        // Offline rows hide both status markers and leave the invite button as it was.
        inLobby.SetActive(false);
        playing.SetActive(false);
        trophyText.text = _friend.trophy.ToString();

        friend = _friend;
    }

	public void BtnRemoveFriend()
	{
        C_SocialManager.Instance.SetFriendSelected(friend);
        FindObjectOfType<SocialPanel>().PromptRemoveFriend(friend.displayName);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    public void BtnInviteFriendToBattle()
    {
        C_ChallengeManager.target = friend.playFabId;
        C_ChallengeManager.Instance.ChallengeFriend();

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }
}
