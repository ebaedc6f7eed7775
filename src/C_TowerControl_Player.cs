using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.UI;

public class C_TowerControl_Player : C_TowerControl {
    private bool _energyFullFlag;
    private bool _drawingCard;
    private int _cardsInDeck;
    private HeroId _currentHeroId;

    [SerializeField] private PlayerBattleSettings _playerBattleSettings;
    [SerializeField] private EnergyState _energyState;
    [SerializeField] private C_BattleHand _battleHand;
    [SerializeField] private Animator comebackImage;
    [SerializeField] private Transform _energyCollectPos;
    
    private S_BattleCard _currentBattleCard;

    private S_ConsumableCard _consumableCard;
    private Animator _anim;

    private C_TileParticle _controllerTileParticle;

    private S_BattleCard[] _battleCards;

    private List<HeroId> _lastPlayedHeroIdList = new List<HeroId>();

    private int _redCount;
    private int _greenCount;
    private int _blueCount;
    private int _purpleCount;
    private int _yellowCount;
    
    public bool networkOn;
    public Transform transDeck;
    public Transform transConsumables;

    [Header("References")]
    public Text energyText;
    public Slider energyBar;
    public Slider energyOverlayBar;
    public Image energyOverlayFill;

    public GameObject consumableBackground;
    public GameObject consumableBackgroundGrayscale;

    public Transform panelHand;
    public Transform transformConsGrayscale;
    public Transform transformConsCard;
    public Mask cooldownMask;
    public Slider requiredHeroEnergySlider;
    public Image panelBackground;
    public Button btnCanceller;
    public Image defaultDeck;

    public C_BattleHand controllerBattleHand;

    public C_GameController[] battleControllers;

    public int CurrentEnergyCount
    {
        get
        {
            return _energyState.Value;
        }
    }

    private void Awake()
    {
        requiredHeroEnergySlider.value = 0;
        comebackImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passing null only deselects the current card; _currentBattleCard itself keeps the old
    /// reference until a new card is set or a hero is placed.
    /// </summary>
    public void SetCurrentBattleCard(S_BattleCard battleCard)
    {
        if (_currentBattleCard != null) {
            _currentBattleCard.anim.SetBool("Selected", false);
            controllerBattleHand.OnBattleCardUnSelected(_currentBattleCard.handId);
        }
        if (battleCard != null) {
            _currentBattleCard = battleCard;
            _currentBattleCard.anim.SetBool("Selected", true);
            controllerBattleHand.OnBattleCardSelected(_currentBattleCard.handId);
        }
    }

    public event EventHandler<EnergyState> OnEnergyValueChanged;

    void OnEnable() {
        EventDispatcher.AddListener<int>("TowerControllerPlayerEvent.OnBattleCardPressed", OnBattleCardPressed);
    }

    void OnDisable() {
        EventDispatcher.RemoveListener<int>("TowerControllerPlayerEvent.OnBattleCardPressed", OnBattleCardPressed);
    }

    public override void StartTowerControl() {
        StartCoroutine(DrawCardRoutine((float)_playerBattleSettings.initialDrawWaitTime));
    }

    public override void ActivateComeback()
    {
        comebackImage.gameObject.SetActive(true);
        comebackImage.Play("UIComeBack", 0);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Catchup_Lightning);
        }
        _battleHand.ActivateComeback();
    }

    public IEnumerator InitializePlayerControl(PlayerAssets playerAsset) {
        C_BattleScreenManager battleScreenManager = (C_BattleScreenManager)controllerTower.screenManager;

        _playerBattleSettings = playerAsset.playerBattleSettings;
        _anim = GetComponent<Animator>();

        ResourceRequest req1 = null;
        ResourceRequest req2 = null;

        GameObject battleCardPrefab = Resources.Load<GameObject>("Battle/Tower/Generic/P_Card");
        // One card object exists per deck entry and is reused; drawing activates it and returning
        // to deck hides it again, so the deck never instantiates more cards during battle.
        _cardsInDeck = deck.cards.Length;
        _battleCards = new S_BattleCard[_cardsInDeck];
        for (int i = 0; i < _cardsInDeck; ++i) {
            _battleCards[i] = Instantiate(battleCardPrefab).GetComponent<S_BattleCard>();
            S_BattleCard battleCard = _battleCards[i];
            // One frame is yielded per card to spread the instantiation cost across frames.
            yield return null;
            battleCard.transform.SetParent(transDeck, false);
            battleCard.Initialize(controllerTower.towerId, this);
            battleCard.InitCard(G_FormulaOne.GenerateHeroCard((int)deck.cards[i].level, D_AllStaticDatas.GetHeroCardInfo(deck.cards[i].heroId)));
            battleCard.gameObject.SetActive(false);

            // Each card listens to energy changes, so it can react to the current value, for
            // example to show whether it is affordable.
            OnEnergyValueChanged += battleCard.OnEnergyValueChanged;
        }

        yield return StartCoroutine(controllerBattleHand.InitializeBattleHand(this));

        int playerLevel = 0;
        if (C_PlayerManager.Instance != null) {
            playerLevel = D_AllStaticDatas.ExpToLevel(C_PlayerManager.Instance.playerData.PlayerExperience);
        }
        // Maximum energy grows with player level; with no player manager the level-0 maximum is
        // used.
        _energyState = new EnergyState(_playerBattleSettings.minEnergy, G_FormulaOne.GetMaxEnergy(playerLevel));
        _energyState.Value = _playerBattleSettings.initialEnergy;
        energyBar.minValue = _energyState.minValue;
        energyBar.maxValue = _energyState.maxValue;

        requiredHeroEnergySlider.minValue = _energyState.minValue;
        requiredHeroEnergySlider.maxValue = _energyState.maxValue;

        energyOverlayBar.minValue = _energyState.minValue;
        energyOverlayBar.maxValue = _energyState.maxValue;

        OnEnergyValueChanged += OnEnergyChanged;
        // Raised once right away so the text, bars and cards start from the initial energy.
        OnEnergyValueChanged(this, _energyState);

        req1 = Resources.LoadAsync<GameObject>("Battle/FX/P_ControllerTileParticle");
        yield return req1;
        _controllerTileParticle = (Instantiate(req1.asset) as GameObject).GetComponent<C_TileParticle>();
        _controllerTileParticle.transform.SetParent(controllerTower.transform);
        yield return _controllerTileParticle.InitializeController();
        _controllerTileParticle.Initialize(_controllerTileParticle.transform);

        controllerTower.OnHeroPlayed += OnTowerPlayedHero;

        BattleBoard boardData = battleScreenManager.GetGameController<C_Battle>().battleBoardData;
        SystemSetting inst = null;
        // Controllers skipped in debug mode or switched off in the board settings are left
        // uninitialized; the second pass must apply the same filter so PostInitSetting only runs
        // on initialized controllers.
        foreach (C_GameController battleController in battleControllers) {
            if (battleScreenManager.debugMode && battleController.disableWhenDebug) {
                continue;
            }
            inst = boardData.GetSystemSetting(battleController.tag);
            if (inst != null) {
                if (inst.systemActive == false) {
                    continue;
                }
            }

            battleController.screenManager = battleScreenManager;

            if (battleController.GetType () == typeof(C_ConsumableSelection)) {
                ((C_ConsumableSelection)battleController).controllerPlayer = this;
                ((C_ConsumableSelection)battleController).consumableInfos = playerAsset.consumableInfos;
            }
            yield return StartCoroutine(battleController.InitializeController());
        }
        // PostInitSetting runs only after every controller has finished InitializeController, so a
        // controller can rely on the others being set up.
        foreach (C_GameController battleController in battleControllers) {
            if (battleScreenManager.debugMode && battleController.disableWhenDebug) {
                continue;
            }
            inst = boardData.GetSystemSetting(battleController.tag);
            if (inst != null) {
                if (inst.systemActive == false) {
                    continue;
                }
            }

            battleController.screenManager = battleScreenManager;
            yield return StartCoroutine(battleController.PostInitSetting()); 
        }

        req1 = Resources.LoadAsync<Sprite>(controllerTower.controllerBattle.areaAssetsLoadPath.playerPanelBGLoadPath);
        req2 = Resources.LoadAsync<Sprite>(controllerTower.controllerBattle.areaAssetsLoadPath.playerPanelEnergyDeckLoadPath);
        yield return req1;
        yield return req2;
        panelBackground.sprite = req1.asset as Sprite;
        defaultDeck.sprite = req2.asset as Sprite;
        btnCanceller.onClick.AddListener(OnCancellerClicked);
    }

    public IEnumerator DrawCardRoutine(float drawWaitTime) {
        if (_battleCards.Length == 0) {
            Debug.Log("You have empty deck");
            yield break;
        }

        // Set before the first wait so OnHandStateChanged does not start a second routine while
        // this one is sleeping.
        _drawingCard = true;

        // Draws repeat after each wait until the hand is full, then the routine ends;
        // OnHandStateChanged restarts it with the refill wait.
        while (true) {
            yield return new WaitForSeconds(drawWaitTime);
            if (!controllerBattleHand.HandsFull) {
                // The search starts at a random index and walks forward with wrap-around, so each
                // card is checked at most once per draw.
                int randomNum = UnityEngine.Random.Range(0, _cardsInDeck);
                int initialNum = randomNum;

                // A card is skipped while it is already active, or, when the deck holds more than
                // four cards, while its hero is in the recently played list; smaller decks ignore
                // that list so a draw can always be found.
                while (_battleCards[randomNum].CardActive || (_battleCards.Length > 4 
                    && _lastPlayedHeroIdList.Contains(_battleCards[randomNum].cardInfo.heroId)) ) {

                    randomNum++;
                    if (randomNum >= _cardsInDeck) {
                        randomNum = 0;
                    }
                    // Having wrapped back to the starting index means every card was skipped, so
                    // drawing stops and _drawingCard is cleared so OnHandStateChanged can start a
                    // new routine later.
                    if (randomNum == initialNum) {
                        _drawingCard = false;
                        yield break;
                    }
                }

                // With six cards the recent list keeps at most two heroes, dropping the oldest
                // before this draw; with five cards it is emptied on every draw, so it only blocks
                // the single draw that follows a play.
                if (_battleCards.Length == 6) {
                    if (_lastPlayedHeroIdList.Count >= 2) {
                        _lastPlayedHeroIdList.RemoveAt(0);
                    }
                }
                else if (_battleCards.Length == 5) {
                    _lastPlayedHeroIdList.Clear();
                }
                controllerBattleHand.AddCardToHand(_battleCards[randomNum]);
            }
            else {
                break;
            }
        }

        _drawingCard = false;
    }

    /// <summary>
    /// Energy is added only while below full; the routine never ends on its own and stops only when
    /// stopped from outside or when this object is disabled.
    /// </summary>
    public IEnumerator EnergyGainRoutine(float waitTime, int countPerTick) {
        while (true) {
            yield return new WaitForSeconds(waitTime);
            if (!_energyState.EnergyFull) {
                SetEnergyValue(_energyState.Value + countPerTick);
            }
        }
    }

    public void SetEnergyValue(int value) {
        _energyState.Value = value;
    	if (OnEnergyValueChanged != null) {
    		OnEnergyValueChanged(this, _energyState);
    	}
    }

    public void IncrementEnergyValue(int value) {
        _energyState.Value += value;
        if (OnEnergyValueChanged != null)
        {
            OnEnergyValueChanged(this, _energyState);
        }
    }

    public S_BattleCard[] GetBattleCards() {
        return _battleCards;
    }

    public S_BattleCard GetBattleCardByHeroId(HeroId heroId) {
        foreach (S_BattleCard card in _battleCards) {
            if (card.cardInfo.heroId == heroId) {
                return card;
            }
        }
        return null;
    }

    #region C_GameController
    public void DeselectBattleCard() {
        SetCurrentBattleCard(null);
        controllerTower.SetPlatformSelections(false, null);
    }

    /// <summary>
    /// Matches the exact runtime type only, so a subclass of T is not returned.
    /// </summary>
    public T GetController<T>() where T : C_GameController
    {
        foreach (C_GameController battleController in battleControllers)
        {
            if (battleController.GetType() == typeof(T))
            {
                return (T)Convert.ChangeType(battleController, typeof(T));
            }
        }
        return null;
    }
    #endregion

    #region Events
    public void OnCancellerClicked() {
        DeselectBattleCard();
    }

    public void OnBattleCardPressed(int value) {
        requiredHeroEnergySlider.value = value;
    }

    /// <summary>
    /// Pressing a consumable card cancels any hero card selection and platform highlighting.
    /// </summary>
    public void OnConsCardPressed(object sender, EventArgs args) {
        DeselectBattleCard();
    }

    /// <summary>
    /// Only one draw routine runs at a time; _drawingCard is true for the whole life of a running
    /// DrawCardRoutine.
    /// </summary>
    public void OnHandStateChanged() {
        if (!_drawingCard) {
            if (!controllerBattleHand.HandsFull) {
                StartCoroutine(DrawCardRoutine((float)_playerBattleSettings.refillDrawWaitTime));
            }
        }
    }
    
    public void OnBattleCardPressed(S_BattleCard battleCard) {
        SetCurrentBattleCard(battleCard);

        controllerTower.SetPlatformSelections(true, battleCard.cardInfo.type);
    }

    public void OnConsumableCardActivated(S_ConsumableCard consumableCard, params object[] initArgs) {
        Vector3 pos = consumableCard.transform.position;
        // z is zeroed so the consumable is placed on the battle plane, not at the card's depth in
        // the UI.
        pos.z = 0;

        // When connected, the placement is also sent over the network, and it is always placed
        // locally too.
        if (PhotonNetwork.connected) {
            NetworkBattleController.instance.PlaceConsumable(consumableCard.consumableInfo.consumableType, pos, initArgs);
        }
        controllerTower.PlaceConsumable(consumableCard.consumableInfo.consumableType, pos).InitializeConsumableObject(initArgs);
    }

    public void OnConsumableCardActivated(S_ConsumableCard consumableCard, Vector3 pos, params object[] initArgs)
    {
        if (PhotonNetwork.connected)
        {
            NetworkBattleController.instance.PlaceConsumable(consumableCard.consumableInfo.consumableType, pos, initArgs);
        }
        controllerTower.PlaceConsumable(consumableCard.consumableInfo.consumableType, pos).InitializeConsumableObject(initArgs);
    }


    public void OnPlatformPressedDuringSelection(S_BattlePlatform platform) {
        if (_currentBattleCard != null) {
            // The card stays selected when energy is short, and only a sound plays, so the player
            // can retry once energy rises.
            if (_energyState.Value >= _currentBattleCard.cardInfo.energyCost) {
                if (_currentBattleCard != null) {

                    _currentBattleCard.anim.SetBool("Selected", false);
                    controllerTower.controllerBattle.SpawnEnergyDeductVisual(new EnergyDeductInfo(_currentBattleCard.cardInfo.energyCost, platform.transform.position));

                    // Energy is not deducted here; PlaceHero raises OnHeroPlayed, which
                    // OnTowerPlayedHero turns into the negative increment.
                    controllerTower.PlaceHero(_currentBattleCard.cardInfo, platform.platformId, true, true);
                    controllerTower.SetPlatformSelections(false, null);

                    controllerBattleHand.ReturnCardToDeck(_currentBattleCard.handId, transDeck);

                    // The hero joins the recent list so DrawCardRoutine avoids drawing it again
                    // soon in decks of five or more cards.
                    if (!_lastPlayedHeroIdList.Contains(_currentBattleCard.cardInfo.heroId)) {
                        _lastPlayedHeroIdList.Add(_currentBattleCard.cardInfo.heroId);
                    }

                    _currentBattleCard = null;
                }
            }
            else {
                if (Locator.AudioManager != null) {
                    Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
                }
            }
        }
    }

    // Normal placement, straight from hand to battle slot
    public void OnPlatformMouseUpDuringSelection(S_BattlePlatform platform) {
        if (_currentBattleCard != null) {
            if (_energyState.Value >= _currentBattleCard.cardInfo.energyCost) {
                if (_currentBattleCard != null) {

                    _currentBattleCard.anim.SetBool("Selected", false);

                    controllerTower.PlaceHero(_currentBattleCard.cardInfo, platform.platformId, true, true);

                    controllerBattleHand.ReturnCardToDeck(_currentBattleCard.handId, transDeck);

                    _currentBattleCard = null;
                }
            }
        }
    }
    #endregion


    public void OnTowerPlayedHero(object sender, PlayHeroInfo info) {
        // energyCost is negated so the played hero's cost comes off the energy total.
        IncrementEnergyValue((int)info.energyCost * -1);
    }

    public void OnEnergyChanged(object sender, EnergyState info) {
        energyText.text = info.Value.ToString();

        // The full/not-full animations and card shakes are only toggled when the state flips, not
        // on every change.
        if (_energyFullFlag != info.EnergyFull) {
            if (info.EnergyFull) {
                _anim.SetBool("EnergyFull", true);
                foreach (S_BattleCard card in _battleCards) {
                    if (card.anim.isInitialized) {
                        card.anim.SetBool("Shake", true);
                    }
                }
            }
            else {
                _anim.SetBool("EnergyFull", false);
                foreach (S_BattleCard card in _battleCards) {
                    if (card.anim.isInitialized) {
                        card.anim.SetBool("Shake", false);
                    }
                }
            }
            _energyFullFlag = info.EnergyFull;
        }
        // _anim is null-checked here yet used unchecked above and below, so it is required to be
        // set by InitializePlayerControl before energy changes.
        if (_anim != null) {
            _anim.Play("EnergyChanged");
        }

        // On a loss the main bar stays at the old value while the animation plays;
        // OnEnergyLossAnimDone then snaps both bars to the current value. On a gain the bar moves
        // at once.
        if (energyBar.value > info.Value) {
            _anim.Play("EnergyLoss");

            energyOverlayBar.value = energyBar.value;
            requiredHeroEnergySlider.value = 0;
        }
        else {
            energyBar.value = info.Value;
        }
    }

    public void OnEnergyLossAnimDone() {
        energyBar.value = _energyState.Value;
        energyOverlayBar.value = energyBar.value;
    }

    public void OnTileSwapEnd(object sender, EventArgs args) {

    }

    public void OnTileSwiped(object sender, TileSwipedInfo args) {
        
    }

    public void OnPowerTileSwiped(object sender, TileSwipedInfo args) {

    }

    public void OnFillDone(object sender, EventArgs args) {
    }

    public void OnTilesCleared(object sender, ClearedTiles args) {
        // This random index is never used below.
        int index = UnityEngine.Random.Range(0, args.clearedPositions.Count);

        // The sender is expected to be a C_Grid; a different sender type throws here.
        C_Grid grid = (C_Grid)sender;
        Vector2 tilePos;

        // Each colour feeds one hero type: red to attackers, green to healers, blue to disruptors,
        // purple to defenders. Every cleared tile also sends one energy particle batch to the
        // energy counter.
        if (args.red > 0) {
            if (_controllerTileParticle != null && grid != null) {
                tilePos = args.GetTilePosition(ColorType.RED);
                tilePos = grid.GetWorldPosition(tilePos.x, tilePos.y);

                foreach (S_Unit unit in controllerTower.unitList) {
                    if (unit.heroType == HeroType.HERO_TYPE_ATTACKER) {
                        _controllerTileParticle.SpawnTileParticleToUnit(ColorType.RED, (Vector3)tilePos, unit.transform.position, unit, (int)args.red, false, OnTileParticleReachedHero);
                    }
                }


                _controllerTileParticle.SpawnTileParticleToEnergy(ColorType.ANY, (Vector3)tilePos, _energyCollectPos.position, (int)args.red, OnTileParticleReachedEnergy);
            }
            else {
                controllerTower.DistributeBullets(HeroType.HERO_TYPE_ATTACKER, (int)args.red, false);
            }
        }
        if (args.green > 0) {
            if (_controllerTileParticle != null && grid != null) {
                tilePos = args.GetTilePosition(ColorType.GREEN);
                tilePos = grid.GetWorldPosition(tilePos.x, tilePos.y);

                foreach (S_Unit unit in controllerTower.unitList) {
                    if (unit.heroType == HeroType.HERO_TYPE_HEALER) {
                        _controllerTileParticle.SpawnTileParticleToUnit(ColorType.GREEN, (Vector3)tilePos, unit.transform.position, unit, (int)args.green, false, OnTileParticleReachedHero);
                    }
                }

                _controllerTileParticle.SpawnTileParticleToEnergy(ColorType.ANY, (Vector3)tilePos, _energyCollectPos.position, (int)args.green, OnTileParticleReachedEnergy);
            }
            else {
                controllerTower.DistributeBullets(HeroType.HERO_TYPE_HEALER, (int)args.green, false);
            }
        }
        if (args.blue > 0) {
            if (_controllerTileParticle != null && grid != null) {
                tilePos = args.GetTilePosition(ColorType.BLUE);
                tilePos = grid.GetWorldPosition(tilePos.x, tilePos.y);

                foreach (S_Unit unit in controllerTower.unitList) {
                    if (unit.heroType == HeroType.HERO_TYPE_DISRUPTOR) {
                        _controllerTileParticle.SpawnTileParticleToUnit(ColorType.BLUE, (Vector3)tilePos, unit.transform.position, unit, (int)args.blue, false, OnTileParticleReachedHero);
                    }
                }

                _controllerTileParticle.SpawnTileParticleToEnergy(ColorType.ANY, (Vector3)tilePos, _energyCollectPos.position, (int)args.blue, OnTileParticleReachedEnergy);
            }
            else {
                controllerTower.DistributeBullets(HeroType.HERO_TYPE_DISRUPTOR, (int)args.blue, false);
            }
        }
        if (args.purple > 0) {
            if (_controllerTileParticle != null && grid != null) {
                tilePos = args.GetTilePosition(ColorType.PURPLE);
                tilePos = grid.GetWorldPosition(tilePos.x, tilePos.y);

                foreach (S_Unit unit in controllerTower.unitList) {
                    if (unit.heroType == HeroType.HERO_TYPE_DEFENDER) {
                        _controllerTileParticle.SpawnTileParticleToUnit(ColorType.PURPLE, (Vector3)tilePos, unit.transform.position, unit, (int)args.purple, false, OnTileParticleReachedHero);
                    }
                }

                _controllerTileParticle.SpawnTileParticleToEnergy(ColorType.ANY, (Vector3)tilePos, _energyCollectPos.position, (int)args.purple, OnTileParticleReachedEnergy);
            }
            else {
                controllerTower.DistributeBullets(HeroType.HERO_TYPE_DEFENDER, (int)args.purple, false);
            }
        }

        if (args.yellow > 0) {
            if (_controllerTileParticle != null && grid != null) {
                tilePos = args.GetTilePosition(ColorType.YELLOW);
                tilePos = grid.GetWorldPosition(tilePos.x, tilePos.y);
            }
            else {
                // With no particle controller or grid the position is unused, since the counts go
                // straight to DistributeBullets.
                tilePos = Vector2.zero;
            }

            // Without any hero type on the tower no yellow is handed to heroes, but the yellow
            // count still goes to energy below.
            HashSet<HeroType> types = controllerTower.GetTowerUnitTypes();
            if (types.Count > 0) {
                _redCount = 0;
                _greenCount = 0;
                _blueCount = 0;
                _purpleCount = 0;
                _yellowCount = (int)args.yellow;

                // Yellow tiles are dealt out one at a time in turn to attacker, healer, disruptor
                // and defender, skipping types the tower lacks. Example: 5 yellow with attackers
                // and healers only gives red 3, green 2. The loop only ends because types is not
                // empty, which the check above guarantees.
                while (_yellowCount > 0) {
                    if (types.Contains(HeroType.HERO_TYPE_ATTACKER)) {
                        _redCount++;
                        _yellowCount--;
                    }
                    if (types.Contains(HeroType.HERO_TYPE_HEALER) && _yellowCount > 0) {
                        _greenCount++;
                        _yellowCount--;
                    }
                    if (types.Contains(HeroType.HERO_TYPE_DISRUPTOR) && _yellowCount > 0) {
                        _blueCount++;
                        _yellowCount--;
                    }
                    if (types.Contains(HeroType.HERO_TYPE_DEFENDER) && _yellowCount > 0) {
                        _purpleCount++;
                        _yellowCount--;
                    }
                }

                if (_redCount > 0) {
                    if (_controllerTileParticle != null && grid != null) {
                        foreach (S_Unit unit in controllerTower.unitList) {
                            if (unit.heroType == HeroType.HERO_TYPE_ATTACKER) {
                                _controllerTileParticle.SpawnTileParticleToUnit(ColorType.YELLOW, (Vector3)tilePos, unit.transform.position, unit, _redCount, true, OnTileParticleReachedHero);
                            }
                        }
                    }
                    else {
                        controllerTower.DistributeBullets(HeroType.HERO_TYPE_ATTACKER, _redCount, true);
                    }
                }
                if (_greenCount > 0) {
                    if (_controllerTileParticle != null && grid != null) {
                        foreach (S_Unit unit in controllerTower.unitList) {
                            if (unit.heroType == HeroType.HERO_TYPE_HEALER) {
                                _controllerTileParticle.SpawnTileParticleToUnit(ColorType.YELLOW, (Vector3)tilePos, unit.transform.position, unit, _greenCount, true, OnTileParticleReachedHero);
                            }
                        }
                    }
                    else {
                        controllerTower.DistributeBullets(HeroType.HERO_TYPE_HEALER, _greenCount, true);
                    }
                }
                if (_blueCount > 0) {
                    if (_controllerTileParticle != null && grid != null) {
                        foreach (S_Unit unit in controllerTower.unitList) {
                            if (unit.heroType == HeroType.HERO_TYPE_DISRUPTOR) {
                                _controllerTileParticle.SpawnTileParticleToUnit(ColorType.YELLOW, (Vector3)tilePos, unit.transform.position, unit, _blueCount, true, OnTileParticleReachedHero);
                            }
                        }

                    }
                    else {
                        controllerTower.DistributeBullets(HeroType.HERO_TYPE_DISRUPTOR, _blueCount, true);
                    }
                }
                if (_purpleCount > 0) {
                    if (_controllerTileParticle != null && grid != null) {
                        foreach (S_Unit unit in controllerTower.unitList) {
                            if (unit.heroType == HeroType.HERO_TYPE_DEFENDER) {
                                _controllerTileParticle.SpawnTileParticleToUnit(ColorType.YELLOW, (Vector3)tilePos, unit.transform.position, unit, _purpleCount, true, OnTileParticleReachedHero);
                            }
                        }
                    }
                    else {
                        controllerTower.DistributeBullets(HeroType.HERO_TYPE_DEFENDER, _purpleCount, true);
                    }
                }
            }

            if (_controllerTileParticle != null && grid != null) {
                _controllerTileParticle.SpawnTileParticleToEnergy(ColorType.ANY, (Vector3)tilePos, _energyCollectPos.position, (int)args.yellow, OnTileParticleReachedEnergy);
            }
        }

        // Without the particle controller no energy particles fly, so the whole cleared count is
        // credited at once instead of on arrival. When the grid alone is missing, this branch is
        // not taken and the cleared tiles add no energy.
        if (_controllerTileParticle == null) {
            OnTileParticleReachedEnergy((int)args.TotalTileCount);
        }
    }

    public void OnTileParticleReachedEnergy(int count) {
        // With doubleEnergy the count is scaled by the tower's energyGainMultiplier, so 3 tiles
        // with a multiplier of 2 add 6 energy.
        if (doubleEnergy) {
            IncrementEnergyValue(count * towerControlSettings.energyGainMultiplier);
        }
        else {
            IncrementEnergyValue(count);
        }
    }

    public void OnTileParticleReachedHero(S_Unit unit, int count, bool fromYellow) {
        controllerTower.DistributeBulletToHero(unit, count, fromYellow);
    }

    void Update() {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.V)) {
            controllerTower.DistributeSpecialBullets(HeroType.HERO_TYPE_ATTACKER, 5);
        }



        if (Input.GetKeyDown(KeyCode.B)) {
            S_Unit[] units = controllerTower.GetTowerUnits();
            foreach (S_Unit unit in units) {
                unit.ActivateSpecial(false);
            }
        }
#endif
    }
}
