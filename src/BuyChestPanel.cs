/*
 * Shows a popup offering one chest for gems and, on purchase, pays for it, grants its rewards and
 * hands the result to ChestCardPanel. Awake caches the child controls; SetParams then takes the
 * chest distribution and price, builds the owned-chest info, fills the labels and enables or
 * disables the buy button. PurchaseChest checks the gem balance, deducts the price and rolls the
 * chest through the ChestSystem on the same object. It then adds gold, gems, hero cards and
 * consumables to the player data and refreshes other panels through their static delegates. Last,
 * it saves and opens the result panel from the save callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyChestPanel : PopUpPanel
{
	private ChestSystem _chestSystem;

	private Button XButton;

	private Button _buyButton;

	private Image _chestImage;
	private Text _priceText;
	private Text _dimensionText;
	private Text _goldChanceText;
	private Text _cardChanceText;
	private Text _rareCardText;
	private Text _epicCardText;

	private ChestDistribution _thisChestDist;
	
	/// <summary>
	/// Built in SetParams from the distribution's rarity and area, and passed with the chest result
	/// to ChestCardPanel once saving calls back.
	/// </summary>
	private PD_OwnedChestInfo _thisChestInfo;

	private int _thisChestPrice;

	[Header("References")]
	public Transform starShinerTransform;

	private static System.Action aks;

	/// <summary>
	/// args[0] must be a ChestDistribution and args[1] a boxed int, or the casts throw. InitThisUI
	/// uses the controls cached in Awake, so this must run after Awake.
	/// </summary>
	public override void SetParams(params object[] args)
	{
		_thisChestDist = (ChestDistribution)args[0];
		_thisChestPrice = (int)args[1];

		_thisChestInfo = new PD_OwnedChestInfo(_thisChestDist.rarity, _thisChestDist.area);

		InitThisUI();
		SetActiveButton();
	}

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		XButton = transform.GetComponent<Button>("Panel/XButton");
		XButton.onClick.AddListener(OnXButton);

		_goldChanceText = transform.GetComponent<Text>("Panel/GoldPart/ValueText");
		_cardChanceText = transform.GetComponent<Text>("Panel/CardPart/ValueText");
		_rareCardText = transform.GetComponent<Text>("Panel/HowManyRarePart/AmountText");
		_epicCardText = transform.GetComponent<Text>("Panel/HowManyEpicPart/AmountText");

		_buyButton = transform.GetComponent<Button>("Panel/BuyButton");
		_chestImage = transform.GetComponent<Image>("Panel/ChestImage");
		_priceText = transform.GetComponent<Text>("Panel/BuyButton/CostText");
		_dimensionText = transform.GetComponent<Text>("Panel/DimensionText");

		_chestSystem = transform.GetComponent<ChestSystem>();
	}

	CanvasGroup canvasGroup;
	/// <summary>
	/// Seconds the whole panel stays non-interactable after the buy button is pressed, which blocks
	/// repeated clicks.
	/// </summary>
	const float delayAfterButtonPushed = 1.5f;
	private void Start()
	{
		_buyButton.onClick.AddListener(PurchaseChest);
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnXButton();
		}
	}
	private void PurchaseChest()
	{
			
		// The lock and its timed release happen even when the balance check below fails.
		canvasGroup.interactable = false;
		LeanTween.delayedCall(delayAfterButtonPushed, () => canvasGroup.interactable = true);
		// A balance equal to the price is enough.
		if (C_PlayerManager.Instance.playerData.PlayerGems >= _thisChestPrice)
		{
			C_GameManager.Instance.ButtonSFX();
			if (Locator.AudioManager != null)
			{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_OpenChest);
			}
			C_PlayerManager.Instance.playerData.PlayerGems -= _thisChestPrice;

			Chest result = _chestSystem.GenerateChest(_thisChestDist);

			C_PlayerManager.Instance.playerData.PlayerGold += result.goldamount;
			C_PlayerManager.Instance.playerData.PlayerGems += result.gemAmount;

			// If GetThisHeroData returns null for the id, the hero is treated as new: besides
			// adding the cards, its stats are refreshed and SetNewHeroCard is told. Every hero
			// then gets RefreshHeroCardUI.
			foreach (Hero component in result.heroget)
			{
				if (G_FormulaOne.GetThisHeroData(component.heroidget) == null)
				{
					C_PlayerManager.Instance.AddCardToCollection(component.heroidget, component.count);
					C_PlayerManager.Instance.RefreshThisHeroStats(component.heroidget);
					if (BottomMainMenuPanel.SetNewHeroCard != null)
					{
						BottomMainMenuPanel.SetNewHeroCard(component.heroidget);
					}

				}
				else
				{
					C_PlayerManager.Instance.AddCardToCollection(component.heroidget, component.count);
				}

				if (BottomMainMenuPanel.RefreshHeroCardUI != null)
				{
					BottomMainMenuPanel.RefreshHeroCardUI(component.heroidget);
				}
			}
			foreach (ConsumableGain component in result.consumableGains)
			{
				C_PlayerManager.Instance.AddPlayerConsumables(component.consId, component.count);
			}
			
			if (MainMenuPanel.RefreshPlayerUI != null)
			{
				MainMenuPanel.RefreshPlayerUI(false);
			}
			if (ShopPanel.RefreshShopButtons != null)
			{
				ShopPanel.RefreshShopButtons();
			}

			// Runs after the rewards are applied, so gems won from the chest count toward buying
			// another.
			SetActiveButton();
			// The first callback opens ChestCardPanel with the rolled result; the second does
			// nothing.
			C_PlayerManager.Instance.SaveChestRewards(false, () => 
			{
				Locator.UIManager.OpenPanel<ChestCardPanel>(result, _thisChestInfo);
			}, () => {});

		}
	}

	private void InitThisUI()
	{
		int level = C_PlayerManager.Instance.PlayerLevel;

		_chestImage.sprite = _thisChestDist.chestSprite;
		_priceText.text = _thisChestPrice.ToString();
		_dimensionText.text = D_AllStaticDatas.GetChestDataTranslation(_thisChestDist.area, _thisChestDist.rarity);

		// Shows a range built from reward indices 0 and 1 for this chest type and the player
		// level, for example "100 - 250".
		_goldChanceText.text = G_FormulaOne.GetChestGoldRewardCount(_thisChestDist.chestType, 0, level).ToString() + " - " +
												G_FormulaOne.GetChestGoldRewardCount(_thisChestDist.chestType, 1, level).ToString();
		
		_cardChanceText.text = "X " + _thisChestDist.GetTotalCardNum().ToString();

		// Unity's Destroy takes effect at the end of the frame, so childCount stays the same
		// during this loop and every old shiner is removed before the new one is added. ChestType
		// values outside these four cases get no shiner.
		for (int i = 0; i < starShinerTransform.childCount; i++)
		{
			Destroy(starShinerTransform.GetChild(i).gameObject);
		}
		switch (_thisChestDist.chestType)
		{
			case ChestType.COMMON:
				Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Common"), starShinerTransform, false);	
				break;
			case ChestType.RARE:
				Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Rare"), starShinerTransform, false);
				break;
			case ChestType.EPIC:
				Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Epic"), starShinerTransform, false);
				break;
			case ChestType.CELL:
				Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Cell"), starShinerTransform, false);
				break;
			default:
				break;
		}
		
		int rareNum = 0;
		int epicNum = 0;

		HeroRaritySet heroSet = G_FormulaOne.GetGuaranteedHeroCards(_thisChestDist.chestType, level);
		ConsumableRaritySet consSet = G_FormulaOne.GetGuaranteedConsCards(_thisChestDist.chestType, level);

		// Guaranteed hero and consumable packs are added together by rarity, with each value cast
		// to int. For example, hero RARE 2 and EPIC 1 plus consumable RARE 1 gives rare 3 and epic
		// 1.
		foreach (var item in heroSet.packs)
		{
			if (item.heroRarity == HeroRarity.RARE)
			{
				rareNum += (int)item.value;
			}
			else if (item.heroRarity == HeroRarity.EPIC)
			{
				epicNum += (int)item.value;
			}
		}

		foreach (var item in consSet.packs)
		{
			if (item.consRarity == ConsumableRarity.RARE)
			{
				rareNum += (int)item.value;
			}
			else if (item.consRarity == ConsumableRarity.EPIC)
			{
				epicNum += (int)item.value;
			}
		}

		_rareCardText.text = rareNum.ToString();
		_epicCardText.text = epicNum.ToString();
	}

	private void SetActiveButton()
	{
		// Uses the same gem-versus-price rule as PurchaseChest.
		if (C_PlayerManager.Instance.playerData.PlayerGems < _thisChestPrice)
		{
			_buyButton.interactable = false;
		}
		else
		{
			_buyButton.interactable = true;
		}
	}

	#region Buttons
	private void OnXButton()
	{
		Locator.UIManager.ClosePanel(GetType());
		Framework.Common.Event.EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);
		if (Locator.AudioManager != null)
		{
			Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
		}
	}

	#endregion
}
