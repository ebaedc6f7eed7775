/*
 * Shows one hero's details in a pop-up. SetParams takes the saved hero data, its static card info
 * and an ExtraHeroInfo, fills the texts, and restarts a coroutine that spawns the hero's unit
 * under heroSpritePos behind a beam effect. DisplayDataToUI turns level, stats and card count into
 * labels, next-level increments and the card progress bar; RefreshUI calls it again when
 * BottomMainMenuPanel.RefreshHeroCardUI fires for the shown hero. Upgrading spends cards and gold
 * through G_FormulaOne, then broadcasts refresh events and saves. The left and right buttons walk
 * the DeckPanel list holding the card that opened the panel, calling SetParams again with the
 * neighbouring card.
 */
using Framework.Common.Event;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroDetailPanel : PopUpPanel
{
	/// <summary>
	/// Beam spawned by the latest SpawnHeroSprite run; RemoveListener destroys it.
	/// </summary>
	GameObject referredParticle;
	/// <summary>
	/// Instantiated under contUpgradeParticle after each upgrade and destroyed 2 seconds later;
	/// OnPanelClosed removes any copies still alive.
	/// </summary>
	public GameObject upgradeParticlePrefab;
	public Transform contUpgradeParticle;

	/// <summary>
	/// GreenBar fills the progress bar once the card count reaches totalCard; BlueBar is used below
	/// that and at max level.
	/// </summary>
	public Sprite GreenBar;
	public Sprite BlueBar;

	Image HeroImage;
	[SerializeField]
	private GameObject callingBeamPrefab;
	/// <summary>
	/// Parent of the spawned unit and beam, so ClearHeroAnim can remove both by emptying it.
	/// </summary>
	[SerializeField]
	private GameObject heroSpritePos;
	/// <summary>
	/// Supplies only the beam's world position.
	/// </summary>
	[SerializeField]
	private GameObject heroSpawnBeamPos;

	//Button Panel

	Toggle ATKTabToggle;
	Toggle SUPTabToggle;
	Toggle DESCTabToggle;

	RectTransform ATKTypePanel;
	RectTransform DescPanel;

	//TextPanel
	Text HeroLevelText;
	Text HeroNameText;


	//BottomPanel

	Slider EXPSlider;
	Text CardText;
	GameObject ProgressSliderGO;
	GameObject ProgressGlow;
	GameObject ProgressUp;
	GameObject ProgressDown;
	Image BarComponent;

	Button XButton;
	Button UpgradeButton;

	Button LeftButton;
	Button RightButton;

	Text UpgradeButtonCostText;

	Button UseButton;
	Text UseButtonText;

	Text HPText;
	Text DMGText;
	Text SPDText;

	Text RARITYText;
	Text DescriptionText;
	Text ExpRewardText;
	Text AttSpecialText;
	Text SupSpecialText;

	Text _hpIncrementText;
	Text _speedIncrementText;
	Text _dmgIncrementText;


	/// <summary>
	/// Mutable saved data for the shown hero; RefreshUI replaces it and an upgrade copies the new
	/// level and card count into it. _heroStaticInfo changes only in SetParams.
	/// </summary>
	PD_HeroData _heroStoredInfo;
	HeroStaticCardInfo _heroStaticInfo;

	[SerializeField]
	Localize localizeHeroName;
	[SerializeField]
	Localize localizeHeroDesc;
	[SerializeField]
	Localize localizeHeroAttDesc;
	[SerializeField]
	Localize localizeHeroDefDesc;
	[SerializeField]
	Localize localizeUseBtn;
	[SerializeField]
	Localize localizeRareDesc;

	/// <summary>
	/// After SetParams at most one of these two is set, when ExtraHeroInfo carries a card. That one
	/// decides which DeckPanel list the arrows walk and which card's buttons are reset after an
	/// upgrade.
	/// </summary>
	CollectionCardPrefab collectionCardPrefab;
	CurrentCardPrefab currentCardPrefab;
	DeckPanel deckPanel;
	OnPointerClickClosePanel onPointerClickClosePanel;

	/// <summary>
	/// Children are resolved once by hierarchy path. If a child used with transform.Find is renamed
	/// or moved, Find returns null and Awake throws.
	/// </summary>
	private void Awake()
	{
		onPointerClickClosePanel = transform.GetComponent<OnPointerClickClosePanel>("OnPointerClickClose");
		XButton = transform.GetComponent<Button>("Panel/XButton");
		XButton.onClick.AddListener(OnXButton);

		HeroImage = transform.GetComponent<Image>("Panel/HeroPart/HeroImage");

		HeroLevelText = transform.GetComponent<Text>("Panel/LevelText");
		HeroNameText = transform.GetComponent<Text>("Panel/Hero Name");

		ATKTabToggle = transform.GetComponent<Toggle>("Panel/TabBody/ATKTab");
		SUPTabToggle = transform.GetComponent<Toggle>("Panel/TabBody/SUPTab");
		DESCTabToggle = transform.GetComponent<Toggle>("Panel/TabBody/DESCTab");

		ATKTypePanel = transform.GetComponent<RectTransform>("Panel/TypeBody/ATKTypePanel");
		DescPanel = transform.GetComponent<RectTransform>("Panel/TypeBody/DescPanel");

		EXPSlider = transform.GetComponent<Slider>("Panel/HeroPart/EXPSlider");
		ProgressSliderGO = transform.Find("Panel/HeroPart/EXPSlider").gameObject;
		ProgressGlow = transform.Find("Panel/HeroPart/EXPSlider/Glow").gameObject;
		ProgressUp = transform.Find("Panel/HeroPart/EXPSlider/UpIcon").gameObject;
		ProgressDown = transform.Find("Panel/HeroPart/EXPSlider/DownIcon").gameObject;
		BarComponent = transform.Find("Panel/HeroPart/EXPSlider/Fill Area/Fill").gameObject.GetComponent<Image>();
		CardText = EXPSlider.GetComponentInChildren<Text>();

		HPText = transform.GetComponent<Text>("HPPart/HPAmount");
		DMGText = transform.GetComponent<Text>("AttackPart/AttackAmount");
		SPDText = transform.GetComponent<Text>("SpeedPart/SpeedAmount");

		RARITYText = transform.GetComponent<Text>("RarityPart/RarityAmount");
		DescriptionText = transform.GetComponent<Text>("Panel/TypeBody/DescPanel/DescriptionText");
		ExpRewardText = transform.GetComponent<Text>("Panel/RewardText");
		AttSpecialText = transform.GetComponent<Text>("Panel/TypeBody/AtkPanel/AtkText");
		SupSpecialText = transform.GetComponent<Text>("Panel/TypeBody/SupPanel/SupText");

		UpgradeButton = transform.GetComponent<Button>("Panel/UpgradeButton");
		UpgradeButtonCostText = UpgradeButton.transform.Find("CostText").GetComponent<Text>();

		UseButton = transform.GetComponent<Button>("Panel/UseButton");
		UseButtonText = UseButton.transform.Find("ButtonText").GetComponent<Text>();

		LeftButton = transform.GetComponent<Button>("Panel/LeftButton");
		RightButton = transform.GetComponent<Button>("Panel/RightButton");

		UseButton.onClick.AddListener(OnUseButton);
		// Advances the tutorial and turns the X button back on, since a tutorial click disables
		// it, then upgrades against the player's full hero list.
		UpgradeButton.onClick.AddListener(() =>
		{
			EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");
			XButton.interactable = true;
			OnUpdgradeButton(C_PlayerManager.Instance.playerData.PlayerHeroes.allHeroCollections);
		});

		_hpIncrementText = transform.GetComponent<Text>("HPPart/HPAmount/NextHPAmount");
		_speedIncrementText = transform.GetComponent<Text>("SpeedPart/SpeedAmount/NextSpeedAmount");
		_dmgIncrementText = transform.GetComponent<Text>("AttackPart/AttackAmount/NextAttackAmount");
		
		// Fetched once here; OnLeftButton and OnRightButton read its two card lists.
		deckPanel = Locator.UIManager.GetPanel(typeof(DeckPanel)).GetComponent<DeckPanel>();
	}

	void Update()
	{
		// Escape acts like the X button, except while a tutorial runs, so the key cannot leave a
		// tutorial step.
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			if (Locator.TutorialUIManager.IsTutorialRunning) { return; }

			OnXButton();
		}
	}

	/// <summary>
	/// Expects args in the order saved data, static info, ExtraHeroInfo. A wrong type makes an
	/// as-cast give null, and the member access after it throws. The arrow buttons call this again
	/// to swap heroes without reopening the panel.
	/// </summary>
	public override void SetParams(params object[] args)
	{
		this._heroStoredInfo = args[0] as PD_HeroData;
		this._heroStaticInfo = args[1] as HeroStaticCardInfo;

		HeroImage.sprite = this._heroStaticInfo.heroSprite;

		DescriptionText.text = this._heroStaticInfo.heroDes;
		AttSpecialText.text = this._heroStaticInfo.atkDes;
		SupSpecialText.text = this._heroStaticInfo.supDes;

		DisplayDataToUI();

		ExtraHeroInfo extra = args[2] as ExtraHeroInfo;

		// The gold and card checks below overwrite this value.
		UpgradeButton.interactable = extra.IsUpgradable;

		// OnLeftButton and OnRightButton set IsInUse to false for deck cards and true for
		// collection cards. Deck cards therefore show a disabled "In Use" button, and collection
		// cards show "Use".
		if (extra.IsInUse == false)
		{
			UseButtonText.text = "In Use";
			UseButton.interactable = false;
			C_LocalizationManager.instance.LocalizeGeneralUse(localizeUseBtn, true);
		}
		else
		{
			UseButtonText.text = "Use";
			UseButton.interactable = true;
			C_LocalizationManager.instance.LocalizeGeneralUse(localizeUseBtn, false);
		}

		// A locked hero hides the use and upgrade buttons and both reward texts.
		UseButton.gameObject.SetActive(!_heroStoredInfo.isLocked);
		UpgradeButton.gameObject.SetActive(!_heroStoredInfo.isLocked);
		ExpRewardText.gameObject.SetActive(!_heroStoredInfo.isLocked);
		transform.GetComponent<Text>("Panel/RewardHeaderText").gameObject.SetActive(!_heroStoredInfo.isLocked);

		// If both cards are supplied, the current card wins, because the second block runs last
		// and clears the collection card.
		if (extra.CollectionCardPrefab != null)
		{
			collectionCardPrefab = extra.CollectionCardPrefab;
			currentCardPrefab = null;
		}

		if (extra.CurrentCardPrefab != null)
		{
			currentCardPrefab = extra.CurrentCardPrefab;
			collectionCardPrefab = null;
		}

		if (C_PlayerManager.Instance.playerData.PlayerGold < this._heroStoredInfo.heroStats.upgradeGold)
		{
			UpgradeButton.interactable = false;
		}
		else
		{
			UpgradeButton.interactable = true;
		}

		// Example: 8 cards against a totalCard of 10 disables the button even with enough gold.
		// This also re-disables it at max level after the gold branch above turned it on.
		if (this._heroStoredInfo.heroCardCount < this._heroStoredInfo.heroStats.totalCard || C_PlayerManager.Instance.playerData.PlayerGold < this._heroStoredInfo.heroStats.upgradeGold || this._heroStoredInfo.heroLevel >= D_AllStaticDatas.GetHeroMaxLevel())
		{
			UpgradeButton.interactable = false;
		}

		// localization!
		C_LocalizationManager.instance.LocalizeHeroDetails(_heroStaticInfo,
														   localizeRareDesc,
														   localizeHeroName,
														   localizeHeroDesc,
														   localizeHeroAttDesc,
														   localizeHeroDefDesc);

		// Stopping the old run keeps it from resuming after its wait and nulling spawnHeroIEn
		// while the new run is still pending.
		if (this.spawnHeroIEn != null)
		{
			StopCoroutine(this.spawnHeroIEn);
		}
		ClearHeroAnim();
		this.spawnHeroIEn = SpawnHeroSprite(_heroStoredInfo.heroId);
		StartCoroutine(this.spawnHeroIEn);
	}

	/// <summary>
	/// Each refresh reopens on the description tab. SetAsLastSibling draws DescPanel above
	/// ATKTypePanel.
	/// </summary>
	protected override void OnRefresh()
	{
		DESCTabToggle.isOn = true;
		ATKTabToggle.isOn = false;
		SUPTabToggle.isOn = false;
		DescPanel.SetAsLastSibling();
	}

	/// <summary>
	/// Must stay paired with RemoveListener. Otherwise RefreshUI stays on the static
	/// RefreshHeroCardUI delegate and is added again each time.
	/// </summary>
	public override void AddListener()
	{
		EventDispatcher.AddListener("TutorialEvent.OnClickButton", OnDisableInteractable);
		BottomMainMenuPanel.RefreshHeroCardUI += RefreshUI;
	}

	public override void RemoveListener()
	{
		// Removes the beam here because the panel may close before ClearHeroAnim runs.
		Destroy(referredParticle);
		referredParticle = null;

		EventDispatcher.RemoveListener("TutorialEvent.OnClickButton", OnDisableInteractable);
		BottomMainMenuPanel.RefreshHeroCardUI -= RefreshUI;
	}

	/// <summary>
	/// A tutorial click blocks both the click-outside close and the X button. The upgrade listener
	/// restores only the X button.
	/// </summary>
	private void OnDisableInteractable()
	{
		onPointerClickClosePanel.enabled = false;
		XButton.interactable = false;
	}

	/// <summary>
	/// Ignores refreshes for other heroes. For the shown hero it reloads data from G_FormulaOne, so
	/// an upgrade made elsewhere shows here too.
	/// </summary>
	public void RefreshUI(HeroId _heroId)
	{
		if (_heroStoredInfo != null)
		{
			if (_heroId == this._heroStoredInfo.heroId)
			{
				_heroStoredInfo = G_FormulaOne.GetThisHeroData(_heroId);
				DisplayDataToUI();
			}
		}
	}

	/// <summary>
	/// Does nothing until SetParams has stored data. The speed label comes from UnitSpecialGainRate
	/// for the level, not from heroStats.
	/// </summary>
	public void DisplayDataToUI()
	{
		if (_heroStoredInfo != null)
		{
			int HeroLevel = _heroStoredInfo.heroLevel;
			HeroRarity HeroRareColor = _heroStaticInfo.rarity;
			double HeroHpStat = System.Math.Round(_heroStoredInfo.heroStats.hp);
			double HeroDmgStat = System.Math.Round(_heroStoredInfo.heroStats.dmg);
			double HeroSpdStat = D_AllStaticDatas.UnitSpecialGainRate(_heroStaticInfo.heroId, _heroStoredInfo.heroLevel);

			HeroLevelText.text = HeroLevel.ToString();
			HPText.text = HeroHpStat.ToString();
			DMGText.text = HeroDmgStat.ToString();
			SPDText.text = HeroSpdStat.ToString();

			UpgradeButtonCostText.text = _heroStoredInfo.heroStats.upgradeGold.ToString();

			ExpRewardText.text = _heroStoredInfo.heroStats.expGain.ToString() + " " + C_LocalizationManager.instance.GetLocalizeExp();

			// At max level the bar is emptied and frozen, increments are hidden, and the cost and
			// reward texts are replaced after being set above.
			if (HeroLevel >= D_AllStaticDatas.GetHeroMaxLevel())
			{
				ProgressSliderGO.GetComponent<Animator>().enabled = false;
				ProgressUp.SetActive(false);
				ProgressDown.SetActive(true);
				ProgressGlow.SetActive(false);
				BarComponent.sprite = BlueBar;

				_hpIncrementText.enabled = false;
				_dmgIncrementText.enabled = false;
				_speedIncrementText.enabled = false;

				EXPSlider.maxValue = 0;
				EXPSlider.value = 0;
				CardText.text = "Max";
				UpgradeButton.interactable = false;
				UpgradeButtonCostText.text = "Maxed";
				ExpRewardText.text = "0 Exp";
			}
			else
			{
				// Card count serves as experience. Example: 7 of 10 gives a slider at 7 of 10,
				// label "7/10" and a blue bar; 10 or more turns on the animator, glow and up icon
				// with the green bar.
				int expNeededForNextLevel = _heroStoredInfo.heroStats.totalCard;
				int currentExperience = _heroStoredInfo.heroCardCount;

				if (_heroStoredInfo.heroCardCount >= _heroStoredInfo.heroStats.totalCard)
				{
					ProgressSliderGO.GetComponent<Animator>().enabled = true;
					ProgressUp.SetActive(true);
					ProgressDown.SetActive(false);
					ProgressGlow.SetActive(true);
					BarComponent.sprite = GreenBar;
				}
				else
				{
					ProgressSliderGO.GetComponent<Animator>().enabled = false;
					ProgressUp.SetActive(false);
					ProgressDown.SetActive(true);
					ProgressGlow.SetActive(false);
					BarComponent.sprite = BlueBar;
				}

				if (!_heroStoredInfo.isLocked)
				{
					_hpIncrementText.enabled = true;
					_dmgIncrementText.enabled = true;
					_speedIncrementText.enabled = true;

					// The increment is the formula at the next level minus the rounded current
					// stat, rounded again. Example: current HP 120.4 shows as 120, and next-level
					// 131.7 gives 11.7, shown as "+12".
					_hpIncrementText.text = "+" + System.Math.Round(G_FormulaOne.HeroHp(HeroLevel + 1, _heroStaticInfo.baseStats.health) - HeroHpStat);
					_dmgIncrementText.text = "+" + System.Math.Round(G_FormulaOne.HeroDamage(HeroLevel + 1, _heroStaticInfo.baseStats.damage) - HeroDmgStat);

					if (D_AllStaticDatas.heroLevel == 10 || D_AllStaticDatas.heroLevel == 20) { _speedIncrementText.text = "-1"; }
					else { _speedIncrementText.text = "-0"; }
				}
				else
				{
					_hpIncrementText.enabled = false;
					_dmgIncrementText.enabled = false;
					_speedIncrementText.enabled = false;
				}

				EXPSlider.maxValue = expNeededForNextLevel;
				EXPSlider.value = currentExperience;
				CardText.text = currentExperience + "/" + expNeededForNextLevel;
			}
		}
	}

	/// <summary>
	/// Picks the skill-ready sound for the shown hero. A HeroId with no case leaves clip null, and
	/// that null is still passed to PlaySound.
	/// </summary>
	private void AddSoundsHeroPanel()
	{
		string clip = null;
		switch (_heroStoredInfo.heroId)
		{
			case HeroId.COMBATWOMBAT:
				clip = GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Ready;
				break;

			case HeroId.GUERRILIPHANT:
				clip = GameDefine.AudioDefine.SOUND_SFX_Elephant_Skill_Ready;
				break;

			case HeroId.HAPPYHORSIE:
				clip = GameDefine.AudioDefine.SOUND_SFX_Horsie_Skill_Ready;
				break;

			case HeroId.LAZYLARVAE:
				clip = GameDefine.AudioDefine.SOUND_SFX_Larva_Skill_Ready;
				break;

			case HeroId.PENGUINATOR:
				clip = GameDefine.AudioDefine.SOUND_SFX_Penguin_Skill_Ready;
				break;

			case HeroId.PLATYPUSREX:
				clip = GameDefine.AudioDefine.SOUND_SFX_Platypus_Skill_Ready;
				break;

			case HeroId.PONYTALE:
				clip = GameDefine.AudioDefine.SOUND_SFX_Ponytale_Skill_Ready;
				break;

			case HeroId.PSYCHICCAT:
				clip = GameDefine.AudioDefine.SOUND_SFX_Cat_Skill_Ready;
				break;

			case HeroId.SONICBELUGA:
				clip = GameDefine.AudioDefine.SOUND_SFX_Beluga_Skill_Ready;
				break;

			case HeroId.SPACEMONKEY:
				clip = GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Ready;
				break;

			case HeroId.SQUARREL:
				clip = GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Ready;
				break;

			case HeroId.STRANGECREATURE:
				clip = GameDefine.AudioDefine.SOUND_SFX_Strange_Skill_Ready;
				break;
		}

		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(clip);
		}

	}

	/// <summary>
	/// Lets the collection card perform the use, then closes and tells listeners the pop-up is no
	/// longer open.
	/// </summary>
	void OnUseButton()
	{
		collectionCardPrefab.OnUseButton();
		Locator.UIManager.ClosePanel(this.GetType(), false);
		EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);
	}

	/// <summary>
	/// Stops and forgets the spawn coroutine and removes the unit before closing. A later SetParams
	/// therefore starts from an empty heroSpritePos.
	/// </summary>
	void OnXButton()
	{
		if (spawnHeroIEn != null)
		{
			StopCoroutine(spawnHeroIEn);
			spawnHeroIEn = null;
		}
		ClearHeroAnim();
		EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");
		Locator.UIManager.ClosePanel(this.GetType(), false);
		EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);

		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
		}
	}

	/// <summary>
	/// Reads fresh hero data and passes its card count, gold cost and exp gain to UpgradeHeroCard.
	/// </summary>
	void OnUpdgradeButton(List<PD_HeroData> myHeroList)
	{
		C_GameManager.Instance.UpgradeSFX();
		PD_HeroData getHeroData = G_FormulaOne.GetThisHeroData(_heroStoredInfo.heroId);
		G_FormulaOne.UpgradeHeroCard(_heroStoredInfo.heroId, myHeroList, getHeroData.heroStats.totalCard, getHeroData.heroStats.upgradeGold, getHeroData.heroStats.expGain);
		// Plays the bounce animation on every object tagged HeroLevelUp; each needs an Animator.
		GameObject[] arrayGO = GameObject.FindGameObjectsWithTag("HeroLevelUp");
		for (int i = 0; i < arrayGO.Length; i++)
		{
			arrayGO[i].GetComponent<Animator>().Play("bounce");
		}

		_heroStoredInfo.heroLevel = getHeroData.heroLevel;
		_heroStoredInfo.heroCardCount = getHeroData.heroCardCount;

		// The static delegates are null with no subscribers, hence the checks. While this panel
		// listens, RefreshHeroCardUI also runs its own RefreshUI and redraws the stats.
		if (BottomMainMenuPanel.RefreshHeroCardUI != null)
			BottomMainMenuPanel.RefreshHeroCardUI(_heroStoredInfo.heroId);

		if (MainMenuPanel.RefreshPlayerUI != null)
			MainMenuPanel.RefreshPlayerUI(false);

		C_PlayerManager.Instance.SaveHeroCard(false, 1);

		// The button stays enabled only while the upgraded hero still has enough cards and the
		// player enough gold for the next level.
		if (_heroStoredInfo.heroCardCount < getHeroData.heroStats.totalCard || C_PlayerManager.Instance.playerData.PlayerGold < getHeroData.heroStats.upgradeGold)
		{
			UpgradeButton.interactable = false;
		}

		// Only the card that opened the panel has its buttons reset.
		if (collectionCardPrefab != null)
		{
			collectionCardPrefab.ResetButtons();
		}
		else if (currentCardPrefab != null)
		{
			currentCardPrefab.ResetButton();
		}

		// Parented without keeping world position, so it appears at the container's local origin.
		GameObject upgradeParticle = Instantiate(upgradeParticlePrefab, contUpgradeParticle, false);
		Destroy(upgradeParticle, 2f);
	}
	public void buttonSound()
	{
		C_GameManager.Instance.ButtonSFX();
	}

	/// <summary>
	/// IndexOf gives -1 for a card not in the list, and that fails the &gt; 0 test just like the
	/// first entry, so nothing changes. Example: index 3 shows index 2.
	/// </summary>
	public void OnLeftButton()
	{
		int currentPrefabIndex = 0;

		buttonSound();

		// if current deck is active
		if (currentCardPrefab != null)
		{
			currentPrefabIndex = deckPanel.currentCardPrefabList.IndexOf(currentCardPrefab);

			// is not the first in the list?
			if (currentPrefabIndex > 0)
			{
				CurrentCardPrefab previousCardPrefab = deckPanel.currentCardPrefabList[currentPrefabIndex - 1];
				ExtraHeroInfo extraHeroInfo = previousCardPrefab.extraHeroInfo;

				// set as last current card prefab
				extraHeroInfo.IsInUse = false;
				// Passing the card back through ExtraHeroInfo keeps SetParams on the deck list, so
				// the next arrow press walks the same list.
				extraHeroInfo.CurrentCardPrefab = previousCardPrefab;

				SetParams(previousCardPrefab.thisSavedInfo, previousCardPrefab.thisStaticInfo, extraHeroInfo);
			}
		}
		else if (collectionCardPrefab != null)
		{
			currentPrefabIndex = deckPanel.collectionCardPrefabList.IndexOf(collectionCardPrefab);

			// is not the first in the list?
			if (currentPrefabIndex > 0)
			{
				CollectionCardPrefab previousCardPrefab = deckPanel.collectionCardPrefabList[currentPrefabIndex - 1];
				ExtraHeroInfo extraHeroInfo = previousCardPrefab.extraHeroInfo;

				// set as last collection prefab
				extraHeroInfo.IsInUse = true;
				extraHeroInfo.CollectionCardPrefab = previousCardPrefab;

				SetParams(previousCardPrefab.thisSavedInfo, previousCardPrefab.thisStaticInfo, extraHeroInfo);
			}
		}
	}
		
	/// <summary>
	/// Stops at the last entry. Example: with 5 cards, index 4 does nothing. A card missing from a
	/// non-empty list gives -1, so the first entry is shown.
	/// </summary>
	public void OnRightButton()
	{
		int currentPrefabIndex = 0;

		buttonSound();

		// if current deck is active
		if (currentCardPrefab != null)
		{
			currentPrefabIndex = deckPanel.currentCardPrefabList.IndexOf(currentCardPrefab);

			// is not the final in the list?
			if (currentPrefabIndex < deckPanel.currentCardPrefabList.Count - 1 )
			{
				CurrentCardPrefab nextCardPrefab = deckPanel.currentCardPrefabList[currentPrefabIndex + 1];
				ExtraHeroInfo extraHeroInfo = nextCardPrefab.extraHeroInfo;

				// set as last current card prefab
				extraHeroInfo.IsInUse = false;
				extraHeroInfo.CurrentCardPrefab = nextCardPrefab;

				SetParams(nextCardPrefab.thisSavedInfo, nextCardPrefab.thisStaticInfo, extraHeroInfo);
			}
		}
		else if (collectionCardPrefab != null)
		{
			currentPrefabIndex = deckPanel.collectionCardPrefabList.IndexOf(collectionCardPrefab);

			// is not the final in the list?
			if (currentPrefabIndex < deckPanel.collectionCardPrefabList.Count - 1 )
			{
				CollectionCardPrefab nextCardPrefab = deckPanel.collectionCardPrefabList[currentPrefabIndex + 1];
				ExtraHeroInfo extraHeroInfo = nextCardPrefab.extraHeroInfo;

				// set as last collection prefab
				extraHeroInfo.IsInUse = true;
				extraHeroInfo.CollectionCardPrefab = nextCardPrefab;

				SetParams(nextCardPrefab.thisSavedInfo, nextCardPrefab.thisStaticInfo, extraHeroInfo);
			}
		}
	}
	#region Particle life cycle.
	/// <summary>
	/// Removes upgrade particles whose 2-second timed destroy has not run yet.
	/// </summary>
	public override void OnPanelClosed()
	{
		for (int i = 0; i < contUpgradeParticle.childCount; ++i)
		{
			Destroy(contUpgradeParticle.GetChild(i).gameObject);
		}
	}
	#endregion

	#region Spawning Hero and Bullet
	/// <summary>
	/// Loads the hero's unit prefab from Resources and keeps it inactive under heroSpritePos,
	/// scaled 200 on each axis, while the beam plays. Its sprites move to the second sorting layer
	/// in the project's list, which must exist.
	/// </summary>
	private IEnumerator SpawnHeroSprite(HeroId _heroId)
	{
		var go = Instantiate(Resources.Load<GameObject>(D_AllStaticDatas.GetUnitPrefabLoadPath(_heroId)));
		var _unitInstance = go.GetComponent<S_Unit>();
		_unitInstance.objectSpecialReadyUnitBubble.SetActive(false);

		go.transform.SetParent(heroSpritePos.transform, false);
		go.SetActive(false);
		Vector3 scaleFactor = new Vector3(200.0f, 200.0f, 200.0f);
		go.transform.localScale = scaleFactor;
		// Renderer layer.
		int layerId = SortingLayer.layers[1].id;
		var renderers = go.GetComponentsInChildren<SpriteRenderer>();
		foreach (var r in renderers)
		{
			r.sortingLayerID = layerId;
		}

		/*Sound*/
		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Teleport);
		}

		// Parenting the beam under heroSpritePos lets ClearHeroAnim destroy it with the unit.
		// referredParticle keeps it for RemoveListener.
		var _heroBeam = Instantiate(callingBeamPrefab.gameObject);
		_heroBeam.transform.SetParent(heroSpritePos.transform);
		referredParticle = _heroBeam;
		_heroBeam.transform.position = heroSpawnBeamPos.transform.position;

		// After half a second the skill-ready sound plays and the unit is shown with its shoot
		// animation. The null check covers a unit destroyed during the wait.
		yield return new WaitForSeconds(0.5f);

		AddSoundsHeroPanel();
		/*Enable hero after 0.5 sec*/
		if (_unitInstance != null)
		{
			_unitInstance.gameObject.SetActive(true);
			_unitInstance.DoShootAnim();
		}
		// Clearing the field tells OnXButton and SetParams that nothing is left to stop.
		spawnHeroIEn = null;
		yield return null;
	}
	/// <summary>
	/// Destroy only takes effect at the end of the frame. Detaching each child first lowers
	/// childCount at once; without it the loop would never end.
	/// </summary>
	private void ClearHeroAnim()
	{
		while (heroSpritePos.transform.childCount > 0)
		{
			var go = heroSpritePos.transform.GetChild(0);
			go.transform.SetParent(null);
			Destroy(go.gameObject);
		}
	}
	/// <summary>
	/// The running spawn coroutine, or null when none is pending.
	/// </summary>
	private IEnumerator spawnHeroIEn;
	#endregion
}
