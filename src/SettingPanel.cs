/*
 * Shows the settings popup: four toggles for music, vibration, sound effects and auto-skill, plus
 * buttons for the Google login switch, hints, credits, rating and language. Each toggle handler
 * writes its state into a C_GameManager flag, changes audio or vibration, and sets its button
 * sprite and localized on/off text. Awake caches the controls and attaches the handlers. Start
 * then copies the stored flags into the toggles through OnPanelClosed and sets the labels in
 * InitButtonsStatus. _panelActive keeps those startup writes from vibrating the device or playing
 * most click sounds, and m_isPopUpPanelOpen decides whether Escape may close the panel while a
 * hint or credit panel exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : PopUpPanel
{
	#region Private Fields

	/// <summary>
	/// False until OnPanelClosed finishes and again after OnXButton. While false, the vibrate, SFX,
	/// auto-skill and login handlers skip their feedback.
	/// </summary>
	private bool _panelActive;

	private Button XButton;

	private Button CreditButton;

	private Toggle MusicToggle;
	private Toggle VibrateToggle;
	private Toggle SFXToggle;
	private Toggle AutoSkillToggle;

	private Button GoogleConnectToggle;

	private Button RateUsButton;
	private Button HintButton;

	////////////
	private C_LocalizationManager localizeManagerInst;

	private const string connectedText = "CONNECTED";
	private const string disconnectedText = "DISCONNECTED";

	private const string onText = "ON";
	private const string offText = "OFF";
	////////////

	#endregion

	#region Public Field


	////////////////
	public Text vibrateBtnText;
	public I2.Loc.Localize vibrateLocalizeInst;

	public Text musicBtnText;
	public I2.Loc.Localize musicLocalizeInst;

	public Text sfxBtnText;
	public I2.Loc.Localize sfxLocalizeInst;

	public Text autoSkillBtnText;
	public I2.Loc.Localize autoSkillLocalizeInst;


	public Text socialHeaderTxt;
	public Text socialStatusTxt;
	public Image socialButtonImg;
	public Image socialIconImg;
	public I2.Loc.Localize socialLocalizeInst;


	///////////////
	public string websiteRateUsDefault = string.Empty;
	public string websiteRateUsAndroid = string.Empty;
	public string websiteRateUs_iOS = string.Empty;
	///////////////
	public Text textLanguage = null;
	public Button buttonLanguage = null;
	///////////////
	public Sprite googleIconSprite=null;
	public Sprite gCIconSprite=null;
	public Sprite redButton;
	public Sprite greenButton;


	/// <summary>
	/// Holds whichever panel ran Awake most recently.
	/// </summary>
	public static SettingPanel instance;

	/// <summary>
	/// Set true when the hint or credit panel is opened here, and overwritten by every
	/// PanelEvent.OnOpenPopUpPanel event while the listener is registered.
	/// </summary>
	private bool m_isPopUpPanelOpen;

	public bool isClose;
	#endregion

	#region Unity M.

	private void Awake()
	{    
		
		// With no S_TelreraOnlyBuild instance, the Android rate-us address replaces the default
		// one.
		if (S_TelreraOnlyBuild.Instance == null)
		{
			websiteRateUsDefault = websiteRateUsAndroid;
		}


		XButton = transform.GetComponent<Button>("Panel/XButton");
		XButton.onClick.AddListener(OnXButton);

		

		MusicToggle = transform.GetComponent<Toggle>("Panel/MusicToggle");
		MusicToggle.onValueChanged.AddListener(OnMusicToggle);
		VibrateToggle = transform.GetComponent<Toggle>("Panel/VibrateToggle");
		VibrateToggle.onValueChanged.AddListener(OnVibrateToggle);
		SFXToggle = transform.GetComponent<Toggle>("Panel/SFXToggle");
		SFXToggle.onValueChanged.AddListener(OnSFXToggle);
		AutoSkillToggle = transform.GetComponent<Toggle>("Panel/AutoSkillToggle");
		AutoSkillToggle.onValueChanged.AddListener(OnAutoSkillToggle);

		GoogleConnectToggle = transform.GetComponent<Button>("Panel/GoogleConnectToggle");
		GoogleConnectToggle.onClick.AddListener(OnGoogleConnectToggle);


		HintButton = transform.GetComponent<Button>("Panel/HintButton");
		HintButton.onClick.AddListener(OnHintButton);

		CreditButton = transform.GetComponent<Button>("Panel/CreditButton");
		CreditButton.onClick.AddListener(OnCreditButton);

		RateUsButton = transform.GetComponent<Button>("Panel/RateUsButton");
		RateUsButton.onClick.AddListener(OnRateUs);
		// The rate button works only when an address string is present after the swap above.
		RateUsButton.interactable = websiteRateUsDefault.Length > 0;

		// Language controls are shown only when there is no S_TelreraOnlyBuild instance, matching
		// the check in OnLanguageChange.
		textLanguage.gameObject.SetActive(S_TelreraOnlyBuild.Instance == null);
		buttonLanguage.gameObject.SetActive(S_TelreraOnlyBuild.Instance == null);

		instance = this;
		InitSocialButton();
	}



	/// <summary>
	/// Registration happens in this override, so m_isPopUpPanelOpen follows the shared popup event
	/// only while the panel's base class keeps it registered.
	/// </summary>
	public override void AddListener()
	{
		Framework.Common.Event.EventDispatcher.AddListener<bool>("PanelEvent.OnOpenPopUpPanel", OnOpenPopUpPanel);
	}

	public override void RemoveListener()
	{
		Framework.Common.Event.EventDispatcher.RemoveListener<bool>("PanelEvent.OnOpenPopUpPanel", OnOpenPopUpPanel);
	}

	private void Start()
	{
		localizeManagerInst = C_LocalizationManager.instance;
		// localizeManagerInst must be set first because InitButtonsStatus calls it without a null
		// check. Setting Toggle.isOn fires onValueChanged only when the value changes, so
		// InitButtonsStatus sets every label for toggles whose value stayed the same.
		OnPanelClosed();
		InitButtonsStatus();
	}



	private void Update()
	{


		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the panel when neither the hint nor the credit panel exists. If one
			// does exist, it closes only when the last recorded popup state is closed.
			if (HintPanel.instance == null && CreditPanel.instance==null)
			{
				OnXButton();
			}
			else if(!m_isPopUpPanelOpen)
			{
				OnXButton();
			}
		}
	}

	private void OnOpenPopUpPanel(bool isPopUpPanelOpen)
	{
		m_isPopUpPanelOpen = isPopUpPanelOpen;
	}


	private void OnMusicToggle(bool isOn)
	{
		Debug.Log("Toggle Music start..");
		// This is the only toggle that plays the click sound even when _panelActive is false, so
		// startup syncing can play it.
		Locator.AudioManager.MuteMusicAudio(!isOn);
		C_GameManager.Instance.MusicActive = isOn;
		C_GameManager.Instance.ButtonSFX();

		if (isOn)
		{
			MusicToggle.image.sprite = greenButton;
			musicBtnText.text = onText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOn(musicLocalizeInst);
			}
		}
		else
		{
			MusicToggle.image.sprite = redButton;
			musicBtnText.text = offText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOff(musicLocalizeInst);
			}
		}
	}

	private void InitSocialButton()
	{
		socialIconImg.sprite = googleIconSprite;
		socialHeaderTxt.text = "Google Play";

		// Session 1 gives the red sprite and 0 the green one. Any other value keeps the current
		// sprite, but the status text is still localized from the session cast to LoginType.
		if(C_PlayerManager.Instance.CurrentLoginSession==1)
		{
			socialButtonImg.sprite = redButton;
		}
		else if (C_PlayerManager.Instance.CurrentLoginSession == 0) 
		{
			socialButtonImg.sprite = greenButton;
		}

		C_LocalizationManager.instance.LocalizeSettingSocialStatus(socialLocalizeInst, (LoginType)C_PlayerManager.Instance.CurrentLoginSession);
	}

	private void OnVibrateToggle(bool isOn)
	{
		
		// The phone vibrates only when the toggle is switched on by the user while the panel is
		// active.
		if (isOn && _panelActive)
		{
			Handheld.Vibrate();
			C_GameManager.Instance.ButtonSFX();
		}

		if (isOn)
		{
			VibrateToggle.image.sprite = greenButton;
			vibrateBtnText.text = onText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOn(vibrateLocalizeInst);
			}
		}
		else
		{
			VibrateToggle.image.sprite = redButton;
			vibrateBtnText.text = offText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOff(vibrateLocalizeInst);
			}
		}
		// The flag event and the stored flag are set for both on and off.
		Framework.Common.Event.EventDispatcher.TriggerEvent<bool>("PhoneEvent.SetVibrationFlag", isOn);
		C_GameManager.Instance.VibrationActive = isOn;
	}

	

	private void OnSFXToggle(bool isOn)
	{
		if (_panelActive)
		{
			C_GameManager.Instance.ButtonSFX();
		}
		
		// The click sound plays before muting, so turning effects off still plays it. The mute
		// covers both one-shot and looping effects.
		Locator.AudioManager.MuteSoundAudio(!isOn);
		Locator.AudioManager.MuteLoopEffectAudio(!isOn);
		C_GameManager.Instance.SFXActive = isOn;
		if (isOn)
		{
			SFXToggle.image.sprite = greenButton;
			sfxBtnText.text = onText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOn(sfxLocalizeInst);
			}
		}
		else
		{
			SFXToggle.image.sprite = redButton;
			sfxBtnText.text = offText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOff(sfxLocalizeInst);
			}
		}
	}

	private void OnAutoSkillToggle(bool isOn)
	{
		if (_panelActive)
		{
			C_GameManager.Instance.ButtonSFX();
		}

		C_GameManager.Instance.AutoSkillActive = isOn;
		if (isOn)
		{
			AutoSkillToggle.image.sprite = greenButton;
			autoSkillBtnText.text = onText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOn(autoSkillLocalizeInst);
			}
		}
		else
		{
			AutoSkillToggle.image.sprite = redButton;
			autoSkillBtnText.text = offText;

			if (localizeManagerInst != null)
			{
				localizeManagerInst.LocalizeGeneralOff(autoSkillLocalizeInst);
			}
		}
	}

	private void OnGoogleConnectToggle()
	{
		if (_panelActive)
		{
			C_GameManager.Instance.ButtonSFX();
		}

		// Removes the stored login session, then loads LoginScreen with a fade-image transition,
		// using FakeLoad as the loading routine.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("CurrentLoginSession");

		Locator.AudioManager.StopMusic();
		StartCoroutine(C_GameManager.Instance.SwitchScene("LoginScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE), C_GameManager.Instance.FakeLoad()));
	}

	private void OnCreditButton()
	{
		Locator.UIManager.OpenPanel<CreditPanel>();
		m_isPopUpPanelOpen = true;
		C_GameManager.Instance.ButtonSFX();
	}

	private void OnHintButton()
	{
		Locator.UIManager.OpenPanel<HintPanel>();
		m_isPopUpPanelOpen = true;
		C_GameManager.Instance.ButtonSFX();
	}

	private void OnXButton()
	{
		_panelActive = false;
		Locator.UIManager.ClosePanel(GetType());
		Framework.Common.Event.EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);
		// Invoke finds DelayEvent by its name string, so renaming that method makes this call
		// silently do nothing.
		Invoke("DelayEvent", 0.2f);
		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
		}
	}

	private void DelayEvent()
	{
		isClose = true;
	}

	#endregion

	#region Private M.

	#region Buttons C.

	/// <summary>
	/// Only the text is set here, not the sprites, and it reads the toggles after OnPanelClosed has
	/// already copied in the stored flags.
	/// </summary>
	private void InitButtonsStatus()
	{
		if (VibrateToggle.isOn)
		{
			vibrateBtnText.text = onText;
			localizeManagerInst.LocalizeGeneralOn(vibrateLocalizeInst);
		}
		else
		{
			vibrateBtnText.text = offText;
			localizeManagerInst.LocalizeGeneralOff(vibrateLocalizeInst);
		}

		if (MusicToggle.isOn)
		{
			musicBtnText.text = onText;
			localizeManagerInst.LocalizeGeneralOn(musicLocalizeInst);
		}
		else
		{
			musicBtnText.text = offText;
			localizeManagerInst.LocalizeGeneralOff(musicLocalizeInst);
		}

		if (SFXToggle.isOn)
		{
			sfxBtnText.text = onText;
			localizeManagerInst.LocalizeGeneralOn(sfxLocalizeInst);
		}
		else
		{
			sfxBtnText.text = offText;
			localizeManagerInst.LocalizeGeneralOff(sfxLocalizeInst);
		}

		if (AutoSkillToggle.isOn)
		{
			autoSkillBtnText.text = onText;
			localizeManagerInst.LocalizeGeneralOn(autoSkillLocalizeInst);
		}
		else
		{
			autoSkillBtnText.text = offText;
			localizeManagerInst.LocalizeGeneralOff(autoSkillLocalizeInst);
		}
	}

	public void OnLanguageChange()
	{
		C_GameManager.Instance.ButtonSFX();
		if (S_TelreraOnlyBuild.Instance == null)
		{
			C_LocalizationManager.instance.ToggleLanguage();
		}
	}
	#endregion

	public void OnRateUs()
	{
		C_GameManager.Instance.ButtonSFX();
		// Opens whatever websiteRateUsDefault holds after Awake, which is the Android address when
		// no S_TelreraOnlyBuild instance exists.
		Application.OpenURL(websiteRateUsDefault);
	}


	#endregion

	public override void OnPanelClosed()
	{
		// Each assignment fires its toggle handler if the value changes. When the panel is still
		// inactive, as at startup or after OnXButton, those handlers skip the gated feedback, and
		// _panelActive is set true only after all four writes.
		VibrateToggle.isOn = C_GameManager.Instance.VibrationActive;
		MusicToggle.isOn = C_GameManager.Instance.MusicActive;
		SFXToggle.isOn = C_GameManager.Instance.SFXActive;
		AutoSkillToggle.isOn = C_GameManager.Instance.AutoSkillActive;
		_panelActive = true;
	}
}
