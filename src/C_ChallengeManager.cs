/*
 * Runs the friend-challenge handshake through MatchmakingManager commands and drives the challenge
 * UI panels. The challenger calls ChallengeFriend, which creates a room and sends an invite to
 * target. On the friend's side, OnCommandReceived shows an accept prompt with a ten-second
 * countdown. The friend's buttons answer with accept or reject, and accepting also joins a room
 * using the challenger's id. Replies from the other side come back through OnCommandReceived,
 * which updates or closes the waiting and message panels. The countdown coroutine and the last
 * received command are shared state that the button handlers read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_ChallengeManager : MonoBehaviour
{

    [SerializeField]
    private GameObject acceptChallengeGO;
    [SerializeField]
    private UnityEngine.UI.Text acceptChallengeText;
    [SerializeField]
    private UnityEngine.UI.Text challengeCountDownText;
    [SerializeField]
    private UnityEngine.UI.Image challengeCountDownImg;
    [SerializeField]
    private GameObject cancelButton;

    [SerializeField]
    private UnityEngine.UI.Text messageText;
    [SerializeField]
    private GameObject messageWindow;
    [SerializeField]
    private GameObject waitingForOpponentGO;

    /// <summary>
    /// Set in Awake, so Instance is null before this component wakes and points to the most
    /// recently awoken copy if several exist.
    /// </summary>
    private static C_ChallengeManager _instance;
    public static C_ChallengeManager Instance { get { return _instance; } }
    /// <summary>
    /// Id of the friend being challenged. ChallengeFriend and BtnCancelChallenge send their
    /// commands to it, and BtnCancelChallenge skips sending while it is null.
    /// </summary>
    public static string target { get; set; }

    /// <summary>
    /// Overwritten by every command received, so the accept and reject buttons reply to the sender
    /// of the latest command.
    /// </summary>
    private ChallengeCommandData dataReceived;

    private Coroutine countDownCoroutine;
    /// <summary>
    /// Localization key whose text is used as a format string, with the friend's name filled in by
    /// OnCommandReceived.
    /// </summary>
    private string challengeText = "ChallengePanel/Challenge";
    private void Awake()
    {
        _instance = this;
    }

    public void BtnAcceptChallenge()
    {
        // Stops the auto-reject countdown first; otherwise it would still run out and send a
        // reject after this accept.
        if(countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
        }

        acceptChallengeGO.SetActive(false);
        waitingForOpponentGO.SetActive(true);
        cancelButton.SetActive(false);
        MatchmakingManager.instance.StartFriendlyGame();
        MatchmakingManager.instance.SendCommand(new ChallengeCommandData { sender = C_PlayFabManager.playFabId.Value, command = "accept" }, dataReceived.sender);
        // Uses the challenger's id as the room identifier to join the room the challenger opened
        // in ChallengeFriend.
        MatchmakingManager.instance.JoinRoom(dataReceived.sender);

        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    /// <summary>
    /// Called by the reject button, by the countdown when it runs out, and by OnCommandReceived to
    /// turn down invites while already in a match.
    /// </summary>
    public void BtnRejectchallenge()
    {
        if (countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
        }

        acceptChallengeGO.SetActive(false);
        MatchmakingManager.instance.SendCommand(new ChallengeCommandData { sender = C_PlayFabManager.playFabId.Value, command = "reject" }, dataReceived.sender);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    /// <summary>
    /// Undoes ChallengeFriend on the challenger's side: stops the friendly game, notifies target,
    /// leaves the room and hides the waiting panel.
    /// </summary>
    public void BtnCancelChallenge()
    {
        MatchmakingManager.instance.StopFriendlyGame();
        // The cancel goes to the friend who was challenged.
        if (target != null)
        {
            MatchmakingManager.instance.SendCommand(new ChallengeCommandData { sender = C_PlayFabManager.playFabId.Value, command = "cancel" }, target);
        }
        MatchmakingManager.instance.LeaveRoom();
        waitingForOpponentGO.SetActive(false);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    public void BtnCloseMessageWindow()
    {
        messageWindow.SetActive(false);
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    public void ToggleWaitingForOpponent(bool _active)
    {
        waitingForOpponentGO.SetActive(_active);
    }


    public void OpenMessageWindow(string _message)
    {
        messageText.text = _message;
        messageWindow.SetActive(true);
    }

    public void ChallengeFriend()
    {
        waitingForOpponentGO.SetActive(true);
        cancelButton.SetActive(true);
        // The room is created before the invite goes out, so it exists when the friend accepts and
        // joins it.
        MatchmakingManager.instance.CreateNewRoom();
        MatchmakingManager.instance.SendCommand(new ChallengeCommandData { sender = C_PlayFabManager.playFabId.Value, command = "invite" }, target);
        MatchmakingManager.instance.StartFriendlyGame();
    }

    public void OnCommandReceived(string _data)
    {
        dataReceived = JsonUtility.FromJson<ChallengeCommandData>(_data);
        Debug.Log(dataReceived);
        // Input that deserializes to null is ignored, and unknown command strings fall through the
        // switch with no effect.
        if(dataReceived == null)
        {
            return;
        }

        switch(dataReceived.command)
        {
            case "invite":
                // A player already in a match never sees the prompt, because the invite is
                // answered with reject at once.
                if(MatchmakingManager.inMatch)
                {
                    BtnRejectchallenge();
                }
                else
                {
                    // Invites are shown only from players in the friend list. Others get an
                    // invalid reply, which makes their side leave the room.
                    if (C_SocialManager.Instance.InFriendList(dataReceived.sender))
                    {
                        countDownCoroutine = StartCoroutine(IEnCountDown());
                        acceptChallengeText.text = string.Format(I2.Loc.ScriptLocalization.Get(challengeText), C_SocialManager.Instance.GetFriendName(dataReceived.sender));
                        acceptChallengeGO.SetActive(true);
                    }
                    else
                    {
                        MatchmakingManager.instance.SendCommand(new ChallengeCommandData { sender = C_PlayFabManager.playFabId.Value, command = "invalid" }, dataReceived.sender);
                    }
                }
                break;
            case "accept":
                Debug.Log("Opponent Accept");
                // Once the friend has accepted, the challenger can no longer cancel, and the
                // waiting panel stays open.
                cancelButton.SetActive(false);
                break;
            case "reject":
                MatchmakingManager.instance.StopFriendlyGame();
                MatchmakingManager.instance.LeaveRoom();
                waitingForOpponentGO.SetActive(false);
                OpenMessageWindow(I2.Loc.ScriptLocalization.Get("ChallengePanel/Rejected"));
                break;
            case "cancel":
                // Acts only while a prompt or waiting panel is open, so a cancel that arrives
                // after the player already answered is ignored.
                if(acceptChallengeGO.activeInHierarchy || waitingForOpponentGO.activeInHierarchy)
                {
                    MatchmakingManager.instance.StopFriendlyGame();
                    if (countDownCoroutine != null)
                    {
                        StopCoroutine(countDownCoroutine);
                    }
                    waitingForOpponentGO.SetActive(false);
                    acceptChallengeGO.SetActive(false);
                    OpenMessageWindow(I2.Loc.ScriptLocalization.Get("ChallengePanel/Cancelled"));
                }
                break;

            case "invalid":
                waitingForOpponentGO.SetActive(false);
                OpenMessageWindow(I2.Loc.ScriptLocalization.Get("ChallengePanel/HavenAdded"));
                MatchmakingManager.instance.StopFriendlyGame();
                MatchmakingManager.instance.LeaveRoom();
                break;
        }
    }

    public void OpponentCancel()
    {
        // Only closes the panels and shows the message while the accept prompt is visible.
        if (acceptChallengeGO.activeInHierarchy)
        {
            waitingForOpponentGO.SetActive(false);
            acceptChallengeGO.SetActive(false);
            OpenMessageWindow(I2.Loc.ScriptLocalization.Get("ChallengePanel/Cencelled"));
        }
    }

    /// <summary>
    /// Counts down ten seconds of frame time. The text shows the whole seconds remaining rounded
    /// up, and the image loses a tenth of its fill per second; for example, at timer 4.2 the text
    /// is 5 and fillAmount is 0.42.
    /// </summary>
    private IEnumerator IEnCountDown()
    {
        float timer = 10f;
        challengeCountDownText.text = "10";
        challengeCountDownImg.fillAmount = 1f;

        while (timer > 0)
        {
            yield return null;
            timer -= Time.deltaTime;
            challengeCountDownText.text = Mathf.CeilToInt(timer).ToString();
            challengeCountDownImg.fillAmount = timer * 0.1f;
        }

        // Cleared before BtnRejectchallenge runs, so the null check there skips stopping the
        // coroutine that is calling it.
        countDownCoroutine = null;
        BtnRejectchallenge();
    }
}
