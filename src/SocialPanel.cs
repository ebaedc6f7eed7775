/*
 * Handles the social tab's friend actions by opening SocialPopUpPanel with different argument
 * arrays. A two-element array gives a yes/no confirmation; a three-element array gives a single OK
 * button whose style is chosen by the third element. Confirmations pass the work to
 * C_SocialManager, which receives the tab parent in Awake and the typed friend name before an add.
 * Button handlers play a button or close sound when an audio manager exists. The hint tooltip
 * plays its animation and is hidden by a coroutine after the clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SocialPanel:BasePanel
{
    [SerializeField]
    private Transform tabParent;
    [SerializeField]
    private GameObject removeFriendGO;
    [SerializeField]
    private Text removeFriendText;
    [SerializeField]
    private GameObject addFriendGO;
    [SerializeField]
    private Text addFriendText;
    [SerializeField]
    private InputField addFriendInputField;
    [SerializeField]
    private GameObject addFriendSuccessGO;
    [SerializeField]
    private GameObject addFriendFailedGO;
    [SerializeField]
    private Text addFriendFailedText;
    [SerializeField]
    private Animator hint;

    [SerializeField]
    private GameObject AddfriendFailedPanel;

    [SerializeField]
    private LeanTweenType tweenType = LeanTweenType.easeOutCirc;
    [SerializeField]
    private float openUITime = 0.5f;
    [SerializeField]
    private Vector2 openUIPosition = new Vector2(5760f, 0f);
    [SerializeField]
    private float closeUITime = 0.2f;
    [SerializeField]
    private Vector2 closeUIPosition = new Vector2(-1920f, 0f);

    private RectTransform rectTransform;
    private Vector2 zeroPosition = new Vector2(0f, 0f);
    private bool isSwipeLeft;

    private Coroutine disableHintCoroutine;
    private float disableTimer;


    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().socialPanel = this;
        C_SocialManager.Instance.SetTabParent(tabParent);

    }

    public void OnCommandReceived(string _data)
    {
        ChallengeCommandData commandData = JsonUtility.FromJson<ChallengeCommandData>(_data);
    }

    /// <summary>
    /// Opens a yes/no pop-up. No name is passed on, because RemoveFriend takes no argument and acts
    /// on what C_SocialManager already holds.
    /// </summary>
    public void PromptRemoveFriend(string _friendName)
    {
        UnityEngine.Events.UnityAction a = new UnityEngine.Events.UnityAction(BtnConfirmRemoveFriend);
        Framework.Base.Managers.Locator.UIManager.OpenPanel<SocialPopUpPanel>(new object[] { string.Format(I2.Loc.ScriptLocalization.Get("SocialPanel/ConfirmRemove"), _friendName), a});
    }

    /// <summary>
    /// Ignores _active and opens a style-0 OK pop-up, whose OK button closes silently and then runs
    /// BtnAddFriendSuccess.
    /// </summary>
    public void ToggleAddFriendSuccess(bool _active)
    {
        UnityEngine.Events.UnityAction a = new UnityEngine.Events.UnityAction(BtnAddFriendSuccess);
        Framework.Base.Managers.Locator.UIManager.OpenPanel<SocialPopUpPanel>(new object[] { I2.Loc.ScriptLocalization.Get("SocialPanel/AddSuccess") , a,0});
    }

    /// <summary>
    /// Ignores _active. Style 1 makes the pop-up's OK button only close with a sound, so the null
    /// callback is never added as a listener.
    /// </summary>
    public void ToggleAddFriendFailed(bool _active, string _message = "")
    {
        Framework.Base.Managers.Locator.UIManager.OpenPanel<SocialPopUpPanel>(new object[] { _message,null,1 });
    }

    public void BtnAddFriendSuccess()
    {
        addFriendSuccessGO.SetActive(false);
        C_SocialManager.Instance.LoadFriendList(true);
        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    public void BtnCloseAddFriendFailed()
    {
        addFriendFailedGO.SetActive(false);
        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    public void BtnPromptAddFriend()
    {
        if (string.IsNullOrEmpty(addFriendInputField.text))
            return;
        // The typed name goes to C_SocialManager now because AddFriend, run on confirmation, takes
        // no argument, and the field is cleared right after.
        C_SocialManager.Instance.SetNameSelected(addFriendInputField.text);
        UnityEngine.Events.UnityAction a = new UnityEngine.Events.UnityAction(BtnConfirmAddFriend);
        Framework.Base.Managers.Locator.UIManager.OpenPanel<SocialPopUpPanel>(new object[] { string.Format(I2.Loc.ScriptLocalization.Get("SocialPanel/ConfirmAdd"), addFriendInputField.text), a });
        addFriendInputField.text = string.Empty;

        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    public void BtnConfirmAddFriend()
    {
        addFriendGO.SetActive(false);
        C_SocialManager.Instance.AddFriend();

        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    public void BtnCloseConfirmAddFriend()
    {
        addFriendGO.SetActive(false);
        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    public void BtnConfirmRemoveFriend()
    {
        C_SocialManager.Instance.RemoveFriend();
        removeFriendGO.SetActive(false);
        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    public void BtnCloseConfirmRemoveFriend()
    {
        removeFriendGO.SetActive(false);
        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }
    }

    public void BtnShowHintTooltip()
    {
        
        // Starts only while the tooltip is hidden, so repeat taps don't restart it or stack
        // coroutines.
        if (!hint.gameObject.activeSelf)
        {
            hint.gameObject.SetActive(true);
            hint.enabled = true;
            hint.Play("ShowTooltip");
            // Update(0) applies the Play at once, so the state info below reports the ShowTooltip
            // clip's length instead of the previous state's.
            hint.Update(0f);
            disableTimer = hint.GetCurrentAnimatorStateInfo(0).length;
            disableHintCoroutine = StartCoroutine(IEnDisableHints());
        }

        if (Framework.Base.Managers.Locator.AudioManager != null)
        {
            Framework.Base.Managers.Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }

    /// <summary>
    /// Counts down by frame time from the clip length, then hides the tooltip and clears the
    /// coroutine handle.
    /// </summary>
    IEnumerator IEnDisableHints()
    {
        while (disableTimer > 0)
        {
            disableTimer -= Time.deltaTime;
            yield return null;
        }
        hint.gameObject.SetActive(false);
        disableHintCoroutine = null;
    }

}
