/*
 * Builds the deck page's cards and keeps them in step with the player data. Start builds the
 * current slots, the collection and the consumable buttons; PlaceMovingCard rebuilds the cards,
 * and BottomMainMenuPanel events add or refresh single heroes. The move state is just the
 * movingCard field: StartMoveCard sets it and shows the overlay, the cards read IsMovingCard, and
 * OnCancelMoveCard clears it. AddListener and RemoveListener subscribe and unsubscribe the same
 * four handlers and must stay matched.
 */
using System.Collections.Generic;
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page 1 of the main menu: the current deck of six, the hero collection (owned heroes not in the
/// deck) and the consumables. Use on a collection hero starts a move; the next tap on a current card
/// puts the hero in its place and saves the deck, and a tap on the overlay cancels the move.
/// </summary>
public class DeckPanel : BasePanel
{
    /// <summary>
    /// Only the slots holding a hero, in deck order; HeroDetailPanel pages through both lists.
    /// </summary>
    public List<CurrentCardPrefab> currentCardPrefabList = new List<CurrentCardPrefab>();
    /// <summary>
    /// Owned heroes absent from the deck, in allHeroCollections order, plus any appended later by
    /// OnSetNewHeroCard.
    /// </summary>
    public List<CollectionCardPrefab> collectionCardPrefabList = new List<CollectionCardPrefab>();

    [SerializeField]
    private CurrentCardPrefab currentCardPrefab;
    [SerializeField]
    private CollectionCardPrefab collectionCardPrefab;
    [SerializeField]
    private Button consumablePrefab;

    private Transform currentCardContent;
    private Transform collectionCardContent;
    private Transform consumableContent;
    private Text DeckCostText;
    private GameObject SelectedCardOverlay;
    private Image SelectedCardImage;

    /// <summary>
    /// The collection card waiting for a target slot; null when no move is under way.
    /// </summary>
    private CollectionCardPrefab movingCard;

    public bool IsMovingCard
    {
        get { return movingCard != null; }
    }

    void Awake()
    {
        currentCardContent = transform.Find("CurrentDeck/Content");
        collectionCardContent = transform.Find("Collection/Viewport/Content");
        consumableContent = transform.Find("Consumables/Viewport/Content");
        DeckCostText = transform.GetComponent<Text>("CurrentDeck/DeckCost/Text");
        SelectedCardOverlay = transform.Find("SelectedCardOverlay").gameObject;
        SelectedCardImage = transform.GetComponent<Image>("SelectedCardOverlay/HeroImage");
    }

    void Start()
    {
        // Consumable buttons are built only here; the cards are rebuilt again only by
        // PlaceMovingCard.
        InitCardsUI();
        InitConsumablesUI();
    }

    public override void AddListener()
    {
        EventDispatcher.AddListener("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons", OnDisableCollectionAndCurrentCardsButtons);
        EventDispatcher.AddListener("DeckPanelEvent.CancelMoveCard", OnCancelMoveCard);
        BottomMainMenuPanel.SetNewHeroCard += OnSetNewHeroCard;
        BottomMainMenuPanel.RefreshHeroCardUI += OnRefreshHeroCardUI;
    }

    public override void RemoveListener()
    {
        EventDispatcher.RemoveListener("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons", OnDisableCollectionAndCurrentCardsButtons);
        EventDispatcher.RemoveListener("DeckPanelEvent.CancelMoveCard", OnCancelMoveCard);
        BottomMainMenuPanel.SetNewHeroCard -= OnSetNewHeroCard;
        BottomMainMenuPanel.RefreshHeroCardUI -= OnRefreshHeroCardUI;
    }

    private void InitCardsUI()
    {
        D_PlayerData playerData = C_PlayerManager.Instance.playerData;

        // Destroy waits for the end of the frame, so the loop sees only the old cards.
        for (int i = 0; i < currentCardContent.childCount; i++)
        {
            Destroy(currentCardContent.GetChild(i).gameObject);
        }
        // Collection cards are destroyed through their list, but current slots through their
        // parent, because empty slots are not in currentCardPrefabList.
        for (int i = 0; i < collectionCardPrefabList.Count; i++)
        {
            Destroy(collectionCardPrefabList[i].gameObject);
        }
        currentCardPrefabList.Clear();
        collectionCardPrefabList.Clear();

        List<HeroId> currentDeck = playerData.CurrentDeck.currentDeckHeroes;
        foreach (HeroId heroId in currentDeck)
        {
            // A slot whose hero data is null still gets a card, shown empty, but stays out of
            // currentCardPrefabList.
            PD_HeroData savedInfo = G_FormulaOne.GetThisHeroData(heroId);
            CurrentCardPrefab card = Instantiate(currentCardPrefab, currentCardContent, false);
            card.Initialize(this, savedInfo, D_AllStaticDatas.GetHeroCardInfo(heroId));
            if (savedInfo != null)
            {
                currentCardPrefabList.Add(card);
            }
        }

        foreach (PD_HeroData savedInfo in playerData.PlayerHeroes.allHeroCollections)
        {
            // A hero in the deck gets only its slot card, never a collection card as well.
            if (!currentDeck.Contains(savedInfo.heroId))
            {
                AddCollectionCard(savedInfo);
            }
        }

        // The deck cost is recomputed and stored in playerData on each rebuild, so it follows
        // every swap.
        playerData.CurrentDeckCost = C_PlayerManager.Instance.CurrentDeckCost(currentDeck);
        DeckCostText.text = playerData.CurrentDeckCost.ToString();
    }

    private void AddCollectionCard(PD_HeroData savedInfo)
    {
        CollectionCardPrefab card = Instantiate(collectionCardPrefab, collectionCardContent, false);
        card.Initialize(this, savedInfo, D_AllStaticDatas.GetHeroCardInfo(savedInfo.heroId));
        collectionCardPrefabList.Add(card);
    }

    private void InitConsumablesUI()
    {
        // Existing buttons are not cleared first; Start is the only caller, so they are built
        // once.
        foreach (ConsumableStaticInfo consInfo in D_AllStaticDatas.GetAllConsumablesInfo())
        {
            Button consumableButton = Instantiate(consumablePrefab, consumableContent, false);
            consumableButton.image.sprite = consInfo.consumableSprite;
            // C# captures a fresh foreach variable per iteration, so each button opens its own
            // consumable.
            consumableButton.onClick.AddListener(() => OnConsumableButton(consInfo));
        }
    }

    private void OnConsumableButton(ConsumableStaticInfo consInfo)
    {
        // Hides any card's open buttons before the item popup opens.
        EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
        Locator.UIManager.OpenPanel<ItemDetailPanel>(consInfo);
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);
        C_GameManager.Instance.ButtonSFX();
    }

    public void StartMoveCard(CollectionCardPrefab card)
    {
        movingCard = card;
        // The overlay shows the moving hero's sprite until the move is placed or cancelled.
        SelectedCardImage.sprite = card.thisStaticInfo.heroSprite;
        SelectedCardOverlay.SetActive(true);
    }

    /// <summary>
    /// ReplaceCardToDeck swaps the first slot holding the picked hero, so picking an empty slot
    /// fills the first empty one.
    /// </summary>
    public void PlaceMovingCard(CurrentCardPrefab card)
    {
        // An empty slot has no saved data, so HERO_ID_NOHERO is passed for it.
        HeroId removeHeroId = card.thisSavedInfo != null ? card.thisSavedInfo.heroId : HeroId.HERO_ID_NOHERO;
        List<HeroId> currentDeck = C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes;
        // ReplaceCardToDeck may swap the list through ref, so the result is written back to
        // CurrentDeck before saving.
        C_PlayerManager.Instance.ReplaceCardToDeck(movingCard.thisSavedInfo.heroId, removeHeroId, ref currentDeck);
        C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes = currentDeck;
        C_PlayerManager.Instance.SaveCurrentDeck(false);

        // Ends the move, then the rebuild destroys the moved card and lists the swapped-out hero
        // in the collection: moving G onto B's slot puts G in the deck and B in the collection.
        OnCancelMoveCard();
        InitCardsUI();
        C_GameManager.Instance.ButtonSFX();
    }

    private void OnCancelMoveCard()
    {
        movingCard = null;
        SelectedCardOverlay.SetActive(false);
    }

    /// <summary>
    /// Empty slots are not listed, but they never show their Info button, so none is missed.
    /// </summary>
    private void OnDisableCollectionAndCurrentCardsButtons()
    {
        foreach (CurrentCardPrefab card in currentCardPrefabList)
        {
            card.ResetButton();
        }
        foreach (CollectionCardPrefab card in collectionCardPrefabList)
        {
            card.ResetButtons();
        }
    }

    /// <summary>
    /// Chest and event rewards raise this also for heroes already owned, which keep their card.
    /// </summary>
    private void OnSetNewHeroCard(HeroId heroId)
    {
        // Only slots with data are listed, so thisSavedInfo is never null in these loops.
        foreach (CurrentCardPrefab card in currentCardPrefabList)
        {
            if (card.thisSavedInfo.heroId == heroId)
            {
                return;
            }
        }
        foreach (CollectionCardPrefab card in collectionCardPrefabList)
        {
            if (card.thisSavedInfo.heroId == heroId)
            {
                return;
            }
        }

        // A hero with no saved data gets no card.
        PD_HeroData savedInfo = G_FormulaOne.GetThisHeroData(heroId);
        if (savedInfo != null)
        {
            AddCollectionCard(savedInfo);
        }
    }

    /// <summary>
    /// Refreshes every listed card of the hero, re-reading level, card count and whether the gold
    /// covers the upgrade.
    /// </summary>
    private void OnRefreshHeroCardUI(HeroId heroId)
    {
        foreach (CurrentCardPrefab card in currentCardPrefabList)
        {
            if (card.thisSavedInfo.heroId == heroId)
            {
                card.RefreshCard();
            }
        }
        foreach (CollectionCardPrefab card in collectionCardPrefabList)
        {
            if (card.thisSavedInfo.heroId == heroId)
            {
                card.RefreshCard();
            }
        }
    }
}
