/*
 * Runs one side of a battle: it builds the tower's batteries and their indicators, creates the
 * player or AI controller, places and removes hero units on platforms, and hands out bullets.
 * InitializeTowerSettings must set the id, control type and level first. InitializeController (or
 * ReconnectController), then PostInitSetting, then StartTower are called in that order, because
 * each reads state the one before it set. Battery-destroyed events update the main-core reference
 * and the normal-core count. The regen coroutine started by StartTower reads both of them each
 * tick. Queries about the other side go through controllerBattle.GetOpponentTower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class C_Tower : C_GameController
{
    public string playerName;
    public int playerLevel;

    /// <summary>
    /// 0 picks the blue assets and 1 the red ones in both initializers; any other value loads no
    /// beam prefab and leaves every battery without an indicator, without Initialize and without
    /// event handlers.
    /// </summary>
    public int towerId;
    public ControlPanelType controlType;
    /// <summary>
    /// Stays null for NONE and for any control type that PostInitSetting does not handle, so every
    /// use below checks for null first.
    /// </summary>
    public C_TowerControl towerControl;

    /// <summary>
    /// Set only by OnOvertimeInit; while true, OnHeroDoNormalShoot uses the settings multiplier
    /// instead of 1.
    /// </summary>
    public bool overtime;

    public C_Battle controllerBattle;

    public Vector3 direction;

    [HideInInspector]
    public GameObject consumableInstance;

    private SO_TowerSettings _towerSettings;

    public GameObject stunPrefab;
    public GameObject heroBeamPrefab;

    /// <summary>
    /// Set in PostInitSetting when the board data carries the "disablespecial" tag; it then stops
    /// normal shots from granting special bullets.
    /// </summary>
    private bool disableSpecial;

    private bool _mainCoreRegen;
    /// <summary>
    /// Number of NORMAL batteries still alive: counted up while batteries are initialized, lowered
    /// in OnBatteryDestroyed, and used as the multiplier for main-core regen.
    /// </summary>
    private int _normalCoresLeft;
    /// <summary>
    /// Points at the MAIN battery until it is destroyed, then becomes null, which ends the regen
    /// coroutine and makes HasMainCore false.
    /// </summary>
    private S_BattleBattery _mainCore;

	private PlayerBattleScore _playerBattleScore;

	/// <summary>
	/// One instance created at the end of initialization and reused on every regen tick; only
	/// regenAmount changes between ticks.
	/// </summary>
	private RegenInfo regenInfo;

    [Header("References")]
    public Transform wallSpawnPoint;
    public S_BattlePlatform[] battlePlatforms;
    public S_BattleBattery[] battleBatteries;
    /// <summary>
    /// Kept in step with the placed heroes: PlaceHero adds, and OnUnitRemoved (called from
    /// RemoveHero and OnUnitDestroyed) removes.
    /// </summary>
    public List<S_Unit> unitList;

    [Header("Prefabs")]
    public GameObject heroDeathPrefab;
    public GameObject heroDeathBubblePrefab;

    private GameObject _platformPrefab;

    /// <summary>
    /// True only when no platform is available and every platform holds a unit; it is also true for
    /// an empty platform array, since the loop never runs.
    /// </summary>
    public bool PlatformsFull {
        get {
            for (int i = 0; i < battlePlatforms.Length; i++) {
                if (battlePlatforms[i].PlatformAvailable || !battlePlatforms[i].UnitExists)
                    return false;
            }

            return true;
        }
    }

    public bool HasUnit {
        get {
            return unitList.Count > 0;
        }
    }

    public bool MainCoreRegenActive {
        get {
            return _mainCoreRegen;
        }
        set {
            _mainCoreRegen = value;
        }
    }

    public bool HasMainCore {
        get {
            return (_mainCore == null) ? false : true;
        }
    }

    public event System.EventHandler<PlayHeroInfo> OnHeroPlayed;
    public event System.EventHandler<UnitStateInfo> OnHeroSpawned;
    public event System.EventHandler<UnitStateInfo> OnHeroDestroyed;

	public int GetPlayerCoreGain() {
		return (int)_playerBattleScore.coreGain;
	}

	public PlayerBattleScore GetPlayerBattleScore() {
		return _playerBattleScore;
	}

	/// <summary>
	/// Records 0 once the main core is gone, otherwise the battery's own normalized health;
	/// _playerBattleScore must already exist, so call this only after PostInitSetting.
	/// </summary>
	public void SetCoreNormalizedHealthToBattleScore() {
		if (_mainCore == null) {
			_playerBattleScore.coreNormalizedHealth = 0f;
		} else {
			_playerBattleScore.coreNormalizedHealth = (float)_mainCore.BatteryNormalizedHealth;
		}
	}

    /// <summary>
    /// Waits intervalTime before each check, so the first heal comes one interval after StartTower.
    /// It heals only when regen is switched on, at least one normal core survives and the main core
    /// is not full. After each heal it reports to controllerBattle.
    /// </summary>
    private IEnumerator MainCoreRegen(float intervalTime, double regenPerTick) {
        while(true) {
            yield return new WaitForSeconds(intervalTime);

			// Losing the main core ends the coroutine for good; restoring _mainCore later does not
			// restart it.
			if (_mainCore == null) {
				yield break;
			} else {
				if (_mainCoreRegen && _normalCoresLeft > 0 && !_mainCore.BatteryFull) {
                    // The heal scales with the surviving normal cores: with regenPerTick 2.5 and
                    // three normal cores left, each tick adds 7.5; with none left, the tick is
                    // skipped.
                    regenInfo.regenAmount = regenPerTick * _normalCoresLeft;
                    _mainCore.IncrementBatteryValue(regenInfo.regenAmount);

                    controllerBattle.OnTowerRegen(regenInfo);
				}
			}
        }
    }

    public override IEnumerator InitializeController()
    {
        // Loads the settings and the stun prefab synchronously, and the beam and indicator prefabs
        // asynchronously, yielding until each load finishes.
        _towerSettings = Resources.Load<SO_TowerSettings>("21_ScriptableObjects/00_Global/TowerSettings");
        stunPrefab = Resources.Load<GameObject>("Battle/Tower/Generic/P_M_Generic_Stunned");

        unitList = new List<S_Unit>();
        controllerBattle = screenManager.GetGameController<C_Battle>();

        ResourceRequest req = null;

        // Only tower ids 0 and 1 have a beam prefab; otherwise heroBeamPrefab keeps whatever value
        // it already had.
        if (towerId == 0)
        {
            req = Resources.LoadAsync<GameObject>("Battle/Tower/Platform/P_HeroBeam_Blue");
        }

        else if (towerId == 1)
        {
            req = Resources.LoadAsync<GameObject>("Battle/Tower/Platform/P_HeroBeam_Red");
        }

        if (req != null)
        {
            yield return req;
            heroBeamPrefab = (GameObject)req.asset;
        }

        // Cleared before the loop so the count and main reference come only from the batteries
        // processed below.
        _normalCoresLeft = 0;
        _mainCore = null;

        // Indicator prefabs go into five slots per colour: slots 0, 1, 3 and 4 for the non-main
        // positions and slot 2 for the main one, matching the battery's index in battleBatteries.
        GameObject[] battleBatteryPrefabBlue = new GameObject[5];
        GameObject[] battleBatteryPrefabRed = new GameObject[5];

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_RookUp");
        yield return req;
        battleBatteryPrefabBlue[0] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_BishopUp");
        yield return req;
        battleBatteryPrefabBlue[1] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_BishopDown");
        yield return req;
        battleBatteryPrefabBlue[3] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_RookDown");
        yield return req;
        battleBatteryPrefabBlue[4] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_RookUp");
        yield return req;
        battleBatteryPrefabRed[0] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_BishopUp");
        yield return req;
        battleBatteryPrefabRed[1] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_BishopDown");
        yield return req;
        battleBatteryPrefabRed[3] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_RookDown");
        yield return req;
        battleBatteryPrefabRed[4] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_MainRed");
        yield return req;
        battleBatteryPrefabRed[2] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_MainBlue");
        yield return req;
        battleBatteryPrefabBlue[2] = (GameObject)req.asset;

        float batteryMinValue = 0.0f;
        // Maximum health for normal and main batteries comes from the player level; every battery
        // starts its range at 0.
        float batteryNormalMaxValue = G_FormulaOne.GetNormalBatteryHealth(playerLevel);
        float batteryMainMaxValue = G_FormulaOne.GetMainBatteryHealth(playerLevel);

        S_BatteryIndicator indicator = null;

        for (int i = 0; i < battleBatteries.Length; i++) {
            S_BattleBattery battleBattery = battleBatteries[i];

            if (towerId == 0) {
                // A MAIN battery always gets slot 2; any other battery takes the slot equal to its
                // array index, so a non-main battery at index 2 would get the main indicator, and
                // an index of 5 or more is outside the arrays.
                if(battleBattery.batteryRank == BatteryRank.MAIN)
                    indicator = Instantiate(battleBatteryPrefabBlue[2], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();
                else
                    indicator = Instantiate(battleBatteryPrefabBlue[i], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();
            
                // Waits one frame after creating each indicator before parenting it, so
                // initialization spans at least one frame per battery.
                yield return null;
                indicator.transform.SetParent(battleBattery.transform);

                // A battery whose rank is neither MAIN nor NORMAL still gets an indicator and
                // event handlers, but is not initialized and is not counted.
                if (battleBattery.batteryRank == BatteryRank.MAIN)
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryMainMaxValue);

                else if (battleBattery.batteryRank == BatteryRank.NORMAL) {
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryNormalMaxValue);
                    ++_normalCoresLeft;
                }

                // Destruction feeds the core bookkeeping here, while damage goes straight to the
                // battle controller.
                battleBattery.OnBatteryDestroyed += OnBatteryDestroyed;
                battleBattery.OnBatteryTakeDamage += controllerBattle.OnTowerObjectTakeDamage;

                if (battleBattery.batteryRank == BatteryRank.MAIN) {
                    _mainCore = battleBattery;
                }
            } else if (towerId == 1) {
                if(battleBattery.batteryRank == BatteryRank.MAIN)
                    indicator = Instantiate(battleBatteryPrefabRed[2], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();
                else
                    indicator = Instantiate(battleBatteryPrefabRed[i], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();
                
                yield return null;

                indicator.transform.SetParent(battleBattery.transform);

                if (battleBattery.batteryRank == BatteryRank.MAIN)
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryMainMaxValue);

                else if (battleBattery.batteryRank == BatteryRank.NORMAL) {
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryNormalMaxValue);
                    ++_normalCoresLeft;
                }

                battleBattery.OnBatteryDestroyed += OnBatteryDestroyed;
                battleBattery.OnBatteryTakeDamage += controllerBattle.OnTowerObjectTakeDamage;

                if (battleBattery.batteryRank == BatteryRank.MAIN) {
                    _mainCore = battleBattery;
                }
            }
        }

        // Created only after every battery is set up, and tagged with the tower id so the battle
        // controller knows which side regenerated.
        regenInfo = new RegenInfo();
        regenInfo.towerId = towerId;

        // Regen is switched on here but only begins when StartTower launches the coroutine.
        MainCoreRegenActive = true;
    }

    /// <summary>
    /// Repeats InitializeController step for step: same loads, same slot layout, same counting and
    /// subscriptions. A change to one of them keeps the two paths matching only if the same change
    /// is made to both.
    /// </summary>
    public override IEnumerator ReconnectController()
    {
        _towerSettings = Resources.Load<SO_TowerSettings>("21_ScriptableObjects/00_Global/TowerSettings");
        stunPrefab = Resources.Load<GameObject>("Battle/Tower/Generic/P_M_Generic_Stunned");

        unitList = new List<S_Unit>();
        controllerBattle = screenManager.GetGameController<C_Battle>();

        ResourceRequest req = null;

        if (towerId == 0) {
            req = Resources.LoadAsync<GameObject>("Battle/Tower/Platform/P_HeroBeam_Blue");
        } else if (towerId == 1) {
            req = Resources.LoadAsync<GameObject>("Battle/Tower/Platform/P_HeroBeam_Red");
        }

        if (req != null) {
            yield return req;
            heroBeamPrefab = (GameObject)req.asset;
        }

        _normalCoresLeft = 0;
        _mainCore = null;

        GameObject[] battleBatteryPrefabBlue = new GameObject[5];
        GameObject[] battleBatteryPrefabRed = new GameObject[5];

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_RookUp");
        yield return req;
        battleBatteryPrefabBlue[0] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_BishopUp");
        yield return req;
        battleBatteryPrefabBlue[1] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_BishopDown");
        yield return req;
        battleBatteryPrefabBlue[3] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Blue_RookDown");
        yield return req;
        battleBatteryPrefabBlue[4] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_RookUp");
        yield return req;
        battleBatteryPrefabRed[0] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_BishopUp");
        yield return req;
        battleBatteryPrefabRed[1] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_BishopDown");
        yield return req;
        battleBatteryPrefabRed[3] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_Red_RookDown");
        yield return req;
        battleBatteryPrefabRed[4] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_MainRed");
        yield return req;
        battleBatteryPrefabRed[2] = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/BatteryIndicator/P_BatteryIndicator_MainBlue");
        yield return req;
        battleBatteryPrefabBlue[2] = (GameObject)req.asset;

        float batteryMinValue = 0.0f;
        float batteryNormalMaxValue = G_FormulaOne.GetNormalBatteryHealth(playerLevel);
        float batteryMainMaxValue = G_FormulaOne.GetMainBatteryHealth(playerLevel);

        S_BatteryIndicator indicator = null;

        for (int i = 0; i < battleBatteries.Length; i++) {
            S_BattleBattery battleBattery = battleBatteries[i];

            if (towerId == 0) {
                if (battleBattery.batteryRank == BatteryRank.MAIN)
                    indicator = Instantiate(battleBatteryPrefabBlue[2], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();
                else
                    indicator = Instantiate(battleBatteryPrefabBlue[i], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();

                yield return null;
                indicator.transform.SetParent(battleBattery.transform);

                if (battleBattery.batteryRank == BatteryRank.MAIN)
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryMainMaxValue);

                else if (battleBattery.batteryRank == BatteryRank.NORMAL) {
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryNormalMaxValue);
                    ++_normalCoresLeft;
                }

                battleBattery.OnBatteryDestroyed += OnBatteryDestroyed;
                battleBattery.OnBatteryTakeDamage += controllerBattle.OnTowerObjectTakeDamage;

                if (battleBattery.batteryRank == BatteryRank.MAIN) {
                    _mainCore = battleBattery;
                }
            } else if (towerId == 1) {
                if (battleBattery.batteryRank == BatteryRank.MAIN)
                    indicator = Instantiate(battleBatteryPrefabRed[2], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();
                else
                    indicator = Instantiate(battleBatteryPrefabRed[i], battleBattery.transform.position, battleBattery.transform.rotation).GetComponent<S_BatteryIndicator>();

                yield return null;

                indicator.transform.SetParent(battleBattery.transform);

                if (battleBattery.batteryRank == BatteryRank.MAIN)
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryMainMaxValue);

                else if (battleBattery.batteryRank == BatteryRank.NORMAL) {
                    battleBattery.Initialize(this, indicator, batteryMinValue, batteryNormalMaxValue);
                    ++_normalCoresLeft;
                }

                battleBattery.OnBatteryDestroyed += OnBatteryDestroyed;
                battleBattery.OnBatteryTakeDamage += controllerBattle.OnTowerObjectTakeDamage;

                if (battleBattery.batteryRank == BatteryRank.MAIN) {
                    _mainCore = battleBattery;
                }
            }
        }

        regenInfo = new RegenInfo();
        regenInfo.towerId = towerId;

        MainCoreRegenActive = true;
    }

    /// <summary>
    /// Builds the controller for the control type, then the score record and the platforms. It must
    /// run after an initializer, because it reads controllerBattle and towerId.
    /// </summary>
    public override IEnumerator PostInitSetting()
    {
        ResourceRequest req = null;

        // Cleared first so NONE and unknown types end with no controller.
        towerControl = null;

        switch (controlType) {
            case ControlPanelType.NONE:
                break;
            case ControlPanelType.PLAYER:
                req = Resources.LoadAsync<GameObject>("Battle/Tower/P_TowerController_Player");
                yield return req;
                towerControl = ((GameObject)Instantiate(req.asset)).GetComponent<C_TowerControl>();
                yield return null;
                // The player controller's canvas is given the main camera before it is
                // initialized.
                towerControl.GetComponent<Canvas>().worldCamera = Camera.main;
                towerControl.InitializeTowerControl(this);
                towerControl.transform.SetParent(transform);
                // Deck and player data are taken from the board entry at this tower's id, so the
                // board's players list must be indexed by tower id.
                towerControl.deck = controllerBattle.battleBoardData.players[towerId].playerDeck;
                // Waits for the player controller to finish its own setup before the platforms are
                // initialized below.
                yield return StartCoroutine(((C_TowerControl_Player)towerControl).InitializePlayerControl(controllerBattle.battleBoardData.players[towerId]));
                break;
            case ControlPanelType.AI:
                req = Resources.LoadAsync<GameObject>("Battle/Tower/P_TowerController_AI");
                yield return req;
                towerControl = ((GameObject)Instantiate(req.asset)).GetComponent<C_TowerControl>();
                yield return null;
                towerControl.InitializeTowerControl(this);
                towerControl.transform.SetParent(transform);
                // The AI controller receives the player's battle settings and AI settings from the
                // same board entry.
                yield return StartCoroutine(((C_TowerControl_AI)towerControl).InitializeAIControl(controllerBattle.battleBoardData.players[towerId].playerBattleSettings, controllerBattle.battleBoardData.players[towerId].aiSettings));
                break;
            default:
                break;
        }

		// A fresh score is created on every call, so any core gain recorded earlier is discarded.
		_playerBattleScore = new PlayerBattleScore();
		_playerBattleScore.playerName = playerName;

        // Each platform learns its index and tower; only PLAYER towers pass their controller, and
        // the others pass null.
        for (int i = 0; i < battlePlatforms.Length; i++) {
            if (controlType == ControlPanelType.PLAYER) {
                battlePlatforms[i].Initialize(i, towerId, this, (C_TowerControl_Player)towerControl);
            } else {
                battlePlatforms[i].Initialize(i, towerId, this, null);
            }
        }

        if (controllerBattle.battleBoardData.ContainsTag("disablespecial"))
        {
            disableSpecial = true;
        }
    }

    public void InitializeTowerAssets(GameObject platformPrefab) {
        _platformPrefab = platformPrefab;
    }

    /// <summary>
    /// InitializeController, ReconnectController and PostInitSetting read these values, so this
    /// must be called before any of them.
    /// </summary>
    public void InitializeTowerSettings(int towerId, ControlPanelType controlType, string playerName, int playerLevel) {
        this.controlType = controlType;
        this.towerId = towerId;
        this.playerName = playerName;
        this.playerLevel = playerLevel;
    }

    /// <summary>
    /// Any non-null controller is cast to C_TowerControl_Player. Call this only for PLAYER towers,
    /// because an AI controller would throw InvalidCastException here.
    /// </summary>
    public void InitializeGridLink(C_Grid controllerGrid) {
        if (towerControl != null) {
            controllerGrid.OnTileSwiped += ((C_TowerControl_Player)towerControl).OnTileSwiped;
            controllerGrid.OnPowerTileSwiped += ((C_TowerControl_Player)towerControl).OnPowerTileSwiped;
            controllerGrid.OnTilesCleared += ((C_TowerControl_Player)towerControl).OnTilesCleared;
            controllerGrid.OnTileSwapEnd += ((C_TowerControl_Player)towerControl).OnTileSwapEnd;
            controllerGrid.OnFillDone += ((C_TowerControl_Player)towerControl).OnFillDone;
        }
    }

    /// <summary>
    /// Needs _towerSettings, which the initializers load. The regen coroutine runs until the main
    /// core is destroyed or this object stops its coroutines.
    /// </summary>
    public void StartTower() {
        StartCoroutine(MainCoreRegen(_towerSettings.mainCoreRegenIntervalTime, _towerSettings.mainCoreRegenPerTick));

        if (towerControl != null) {
            towerControl.StartTowerControl();
        }
    }

    /// <summary>
    /// Adds to the running total on the score created in PostInitSetting; GetPlayerCoreGain returns
    /// it truncated to int.
    /// </summary>
    public void IncrementPlayerCoreGain(int value) {
		_playerBattleScore.coreGain += value;

        if (value > 5)
        {
            value = 5;
        }
    }

    /// <summary>
    /// With a colour, each platform receives that colour along with the flag; without one, the flag
    /// applies with no colour.
    /// </summary>
    public void SetPlatformSelections(bool value, HeroType? platformTargetColor = null) {
        if(platformTargetColor.HasValue) {
            for(int i = 0; i < battlePlatforms.Length; i++) {
                battlePlatforms[i].SetPlatformSelectionActive(value, platformTargetColor.Value);
            }
        } else {
            for (int i = 0; i < battlePlatforms.Length; i++) {
                battlePlatforms[i].SetPlatformSelectionActive(value);
            }
        }
    }

    /// <summary>
    /// The same test whose failure on any platform makes PlatformsFull false: available and still
    /// empty.
    /// </summary>
    public bool CheckPlatformAvailable(int platformId) {
        return battlePlatforms[platformId].PlatformAvailable && !battlePlatforms[platformId].UnitExists;
    }

    /// <summary>
    /// The unit leaves unitList and its platform before Destroy. Unity defers the actual
    /// destruction to the end of the frame, so the object can still be read until then.
    /// </summary>
    public void RemoveHero(int platformId) {
        S_Unit unit = battlePlatforms[platformId].Unit;
        OnUnitRemoved(unit);
        battlePlatforms[platformId].OnUnitLeavePlatform();
        Destroy(unit.gameObject);
    }

    public S_Unit PlaceHero(HeroCard heroCard, int platformId, bool showEnergyDeductVisual = false, bool showBeamEffect = true, System.Action<S_TowerObject> OnPlaceEnd = null, bool isPlayer = true, bool playSound = true) {
        // When Photon is connected, a local placement is forwarded to the network controller
        // before it is applied here; passing isPlayer false applies it without sending.
        if(PhotonNetwork.connected && isPlayer) {
            NetworkBattleController.instance.PlaceHero(heroCard, platformId);
        }

        // An occupied platform is cleared first, so each platform holds at most one hero.
        if (battlePlatforms[platformId].UnitExists)
        {
            RemoveHero(platformId);
            OnUnitReplaced(battlePlatforms[platformId].Unit);
        }

        if(OnHeroPlayed != null) {
            OnHeroPlayed.Invoke(this, new PlayHeroInfo(heroCard, platformId));
        }
        
        if(playSound && Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Hero_Spawn);
        }

        GameObject heroPrefab = controllerBattle.GetUnitPrefab(heroCard.heroId);
        // The prefab's own scale is saved so it can be restored after SetParent, which keeps world
        // scale and can change the local scale under a scaled platform.
        Vector3 originalScale = heroPrefab.transform.localScale;

        S_Unit unit = Instantiate(heroPrefab, battlePlatforms[platformId].transform.position, Quaternion.identity).GetComponent<S_Unit>();
        unit.transform.SetParent(battlePlatforms[platformId].transform);
        // The offset is added in platform-local space after parenting, so it moves with the
        // platform's orientation.
        unit.transform.localPosition += unit.positionOffset;
        unit.transform.localScale = originalScale;

        unitList.Add(unit);

        unit.InitializeUnit(this, heroCard, battlePlatforms[platformId]);
        unit.SetUnitImmunity(true);

        battlePlatforms[platformId].InitPlatform(unit);

        unit.OnUnitTakeDamage += controllerBattle.OnTowerObjectTakeDamage;

        // With a beam, the unit stays hidden and both OnHeroBeamEnd and OnPlaceEnd run when the
        // beam ends. Without a beam, both run at once.
        if (showBeamEffect) {
            if (heroBeamPrefab != null) {
                unit.gameObject.SetActive(false);
                S_HeroBeam beam = Instantiate(heroBeamPrefab, battlePlatforms[platformId].transform.position, Quaternion.identity).GetComponent<S_HeroBeam>();
                // The beam is given the unit and a small vertical offset of 0.55.
                beam.Initialize(unit, new Vector3(0.0f, 0.55f, 0.0f));
                beam.OnBeamEnd += OnHeroBeamEnd;
                beam.OnBeamEnd += OnPlaceEnd;
            }
        }
        else {
            OnHeroBeamEnd(unit);
            if (OnPlaceEnd != null) {
                OnPlaceEnd.Invoke(unit);
            }
        }

        // Raised as soon as the unit exists, even while the beam is still playing.
        if (OnHeroSpawned != null)
            OnHeroSpawned.Invoke(this, new UnitStateInfo(unit));

        return unit;
    }

    public S_Consumable PlaceConsumable(ConsumableType consumableType, Vector3 position) {
        GameObject consumablePrefab = controllerBattle.GetConsumableObjectPrefab(consumableType);

        S_Consumable consumableObject = Instantiate(consumablePrefab, position, Quaternion.identity).GetComponent<S_Consumable>();
        // towerId and controllerTower are assigned after Initialize returns, so Initialize cannot
        // depend on this method having set them.
        consumableObject.Initialize(this);
        consumableObject.towerId = towerId;
        consumableObject.controllerTower = this;

        return consumableObject;
    }

    // Bullet Managements
    public BulletInfo DistributeBulletToHero(S_Unit unit, int chargeCount, bool fromYellow) {
        // The new BulletInfo goes to the given unit and is also returned so the caller can follow
        // it.
        BulletInfo newBulletInfo = new BulletInfo(chargeCount, fromYellow);

        unit.AddBullet(newBulletInfo, true);
        return newBulletInfo;
    }

    public void DistributeBullets(HeroType type, int chargeCount, bool fromYellow) {
        // Built once and passed to every unit of the matching type; an empty unitList or no
        // matching unit adds nothing.
        BulletInfo newBulletInfo = new BulletInfo(chargeCount, fromYellow);

        for (int i = 0; i < unitList.Count; i++) {
            if(unitList[i].heroType == type) {
                unitList[i].AddBullet(newBulletInfo, true);
            }
        }
    }

    public void DistributeSpecialBullets(HeroType type, int chargeCount) {
        // Same type filter as DistributeBullets, but it feeds the special-bullet path and uses no
        // fromYellow flag.
        BulletInfo newBulletInfo = new BulletInfo(chargeCount);

        for (int i = 0; i < unitList.Count; i++) {
            if (unitList[i].heroType == type) {
                unitList[i].AddSpecialBullet(newBulletInfo);
            }
        }
    }

    // Tower Object Misc
    public S_Unit[] GetTowerUnits() {
        // Returns a new array, so callers who change it do not touch unitList, though the units
        // are the same objects.
        S_Unit[] unitArray = new S_Unit[unitList.Count];
        for (int i = 0; i < unitList.Count; ++i) {
            unitArray[i] = unitList[i];
        }

        return unitArray;
    }

    public S_Unit GetTowerUnitAtPlatform(int platformId) {
        return battlePlatforms[platformId].Unit;
    }

    public S_Unit[] GetOpponentTowerUnits() {
        // Goes through the battle controller to the other side's tower and returns its copied
        // array.
        return controllerBattle.GetOpponentTower(towerId).GetTowerUnits();
    }

    public S_Unit GetOpponentTowerUnitAtPlatform(int platformId) {
        return controllerBattle.GetOpponentTower(towerId).GetTowerUnitAtPlatform(platformId);
    }

    /// <summary>
    /// Collects each distinct hero type on this side; an empty unitList gives an empty set.
    /// </summary>
    public HashSet<HeroType> GetTowerUnitTypes() {
        HashSet<HeroType> typeSet = new HashSet<HeroType>();

        for (int i = 0; i < unitList.Count; i++) {
            if (!typeSet.Contains(unitList[i].heroType))
                typeSet.Add(unitList[i].heroType);
        }

        return typeSet;
    }

    // Batteries
    public S_BattleBattery[] GetTowerBatteries() {
        // A copy, as for units, so the serialized array cannot be reordered through the result.
        S_BattleBattery[] batteryArray = new S_BattleBattery[battleBatteries.Length];
        for (int i = 0; i < battleBatteries.Length; ++i) {
            batteryArray[i] = battleBatteries[i];
        }

        return batteryArray;
    }

    public S_BattleBattery GetTowerBattery(int batteryId) {
        // An id past the end falls back to battery 0: with five batteries, id 7 returns
        // battleBatteries[0]. A negative id or an empty array still throws.
        if (battleBatteries.Length <= batteryId)
        {
            return battleBatteries[0];
        }
        return battleBatteries[batteryId];
    }

    public S_BattleBattery[] GetOpponentTowerBatteries() {
        return controllerBattle.GetOpponentTower(towerId).GetTowerBatteries();
    }

    public S_BattleBattery GetOpponentTowerBattery(int batteryId) {
        return controllerBattle.GetOpponentTower(towerId).GetTowerBattery(batteryId);
    }

    // Platforms
    public S_BattlePlatform[] GetTowerPlatforms() {
        // A copy of the platform array, as for units and batteries.
        S_BattlePlatform[] platformArray = new S_BattlePlatform[battlePlatforms.Length];
        for (int i = 0; i < battlePlatforms.Length; ++i) {
            platformArray[i] = battlePlatforms[i];
        }

        return platformArray;
    }

    public S_BattlePlatform GetTowerPlatform(int platformId) {
        return battlePlatforms[platformId];
    }

    public S_BattlePlatform[] GetOpponentTowerPlatforms() {
        return controllerBattle.GetOpponentTower(towerId).GetTowerPlatforms();
    }

    public S_BattlePlatform GetOpponentTowerPlatform(int platformId) {
        return controllerBattle.GetOpponentTower(towerId).GetTowerPlatform(platformId);
    }

    /// <summary>
    /// Returns null when there are no platforms; otherwise it scans every platform by straight-line
    /// distance.
    /// </summary>
    public S_BattlePlatform GetClosestPlatform(Vector3 pos)
    {
        S_BattlePlatform closestPlatform = null;
        float minDist = 0.0f;

        if (battlePlatforms != null && battlePlatforms.Length > 0)
        {
            closestPlatform = battlePlatforms[0];
            minDist = Vector3.Distance(closestPlatform.transform.position, pos);

            if (battlePlatforms.Length > 1)
            {
                for (int i = 1; i < battlePlatforms.Length; i++)
                {
                    float dist = Vector3.Distance(battlePlatforms[i].transform.position, pos);

                    // The strict comparison keeps the earlier platform on a tie: platforms at
                    // distances 3, 2 and 2 give index 1.
                    if (dist < minDist)
                    {
                        closestPlatform = battlePlatforms[i];
                        minDist = dist;
                    }
                }
            }
        }

        return closestPlatform;
    }

    /// <summary>
    /// Also used as the beam-end handler; only S_Unit instances are given the spawn invulnerability
    /// time from the settings.
    /// </summary>
    public void OnHeroBeamEnd(S_TowerObject instance) {
        S_Unit unit = instance as S_Unit;
        if(unit != null) {
            unit.OnSpawnIn(_towerSettings.unitSpawnInvulTime);
        }
    }

    /// <summary>
    /// Subscribed in both initializers; the sender is cast directly, so it must be an
    /// S_BattleBattery.
    /// </summary>
    public void OnBatteryDestroyed(System.Object sender, System.EventArgs args) {
        S_BattleBattery battery = (S_BattleBattery)sender;

        // Clearing the main core stops regen at the next tick, makes HasMainCore false and sets
        // normalized health to 0 for the score.
        if(battery.batteryRank == BatteryRank.MAIN) {
            Debug.Log("Tower " + towerId + " lost Main Core");
            _mainCore = null;
        } else if(battery.batteryRank == BatteryRank.NORMAL) {
            // Each lost normal core lowers the regen multiplier by one.
            --_normalCoresLeft;
        }

        // The battle controller is told which side and which battery was lost, with a count of 1.
        controllerBattle.OnCoreDestroyed(towerId, battery.batteryId, 1);
    }

    /// <summary>
    /// List.Remove returns false for a unit that is not listed, so removing twice is harmless.
    /// </summary>
    public void OnUnitRemoved(S_Unit unit) {
        if (unitList.Count > 0) {
            unitList.Remove(unit);
        }
    }

    public void OnUnitReplaced(S_Unit unit) {

    }

    /// <summary>
    /// Does nothing while unitList is empty. Otherwise it spawns a death bubble and a death effect
    /// at the unit's position, removes the unit and raises OnHeroDestroyed.
    /// </summary>
    public void OnUnitDestroyed(S_Unit unit) {
        if (unitList.Count > 0) {
            GameObject deathBubble = Instantiate(heroDeathBubblePrefab, unit.transform.position, Quaternion.identity);
            deathBubble.GetComponent<S_HeroDeath>().AssignDeathBubble(unit);
            deathBubble.SetActive(false);

            // For every tower other than 0 the bubble is mirrored by negating its x scale.
            if(towerId != 0)
            {
                deathBubble.transform.localScale = new Vector3(deathBubble.transform.localScale.x * -1, deathBubble.transform.localScale.y, deathBubble.transform.localScale.z);
            }

            OnUnitRemoved(unit);
            // Unity delays the actual destruction until later in the frame, so
            // unit.transform.position can still be read below.
            Destroy(unit.gameObject);

            GameObject deathEffect = Instantiate(heroDeathPrefab, unit.transform.position, Quaternion.identity);
            deathBubble.SetActive(true);
            
            // The effect is removed after 2 seconds and the bubble after 2.5.
            Destroy(deathEffect, 2.0f);
            Destroy(deathBubble, 2.5f);
            
            if (OnHeroDestroyed != null)
                OnHeroDestroyed.Invoke(this, new UnitStateInfo(unit));
        }
    }

    /// <summary>
    /// NONE and ONLINE towers have no towerControl to tell.
    /// </summary>
    public void OnOvertimeInit() {
        // Later normal shots by this tower's heroes then use the overtime multiplier.
        overtime = true;

        if(towerControl != null) {
            towerControl.overtime = true;
        }
    }

    public void SetDoubleEnergy(bool _val)
    {
        if (towerControl != null)
        {
            towerControl.doubleEnergy = true;
        }
    }

    /// <summary>
    /// Each normal shot adds a special bullet charge unless specials are disabled. In overtime the
    /// charge is the settings multiplier plus the unit's skill-gain modifier, otherwise 1 plus that
    /// modifier: with a multiplier of 2 and a modifier of 1, 3 in overtime and 2 otherwise.
    /// </summary>
    public void OnHeroDoNormalShoot(S_Unit unit, BulletInfo currentBulletInfo) {
		if (!disableSpecial) {
            if (overtime) {
                unit.AddSpecialBullet(new BulletInfo(_towerSettings.powerAmmoGainMultiplier + unit.statsModContainer.SkillGainModValue));
            } else {
                unit.AddSpecialBullet(new BulletInfo(1 + unit.statsModContainer.SkillGainModValue));
            }
		}
    }

    public void OnHeroActivateSpecial(S_Unit unit) {

    }

    /// <summary>
    /// Stops an AI controller and stuns every listed unit for float.MaxValue seconds. The direct
    /// cast assumes an AI tower's controller is a C_TowerControl_AI.
    /// </summary>
    public void OnGameEnd() {
        if (controlType == ControlPanelType.AI) {
            ((C_TowerControl_AI)towerControl).stopAi = true;
        }

        for (int i = 0; i < unitList.Count; i++) {
            unitList[i].StunUnit(false, float.MaxValue);
        }
    }
}
