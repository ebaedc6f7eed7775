/*
 * Runs one two-player battle in two coroutine phases. InitializeController loads settings, area
 * art and tower setup, and PostInitSetting then loads unit prefabs, the UI controllers and the
 * pre-battle panel; they must run in that order because the second phase relies on towers and
 * board data prepared by the first. When OnBattleReady fires, either StartBattle or the tutorial
 * handler starts the towers and the shared energy timer, and StartBattle also starts the GameTime
 * countdown. The countdown raises tick events and switches on overtime and double energy at their
 * thresholds. It calls EndGame at zero, which is also reached when a tower loses battery 2;
 * EndGame runs once, resolves the winner, updates player data and shows the result panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameDefine;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

    /// <summary>
    /// Index 0 is the left player and index 1 the right throughout: controllerTowerPlayers,
    /// battleBoardData.players, tower ids and winner ids all assume exactly two entries in that
    /// order, and a winner id of -1 means the result is not yet decided.
    /// </summary>
    public class C_Battle : C_GameController
    {
        /*    Properties    */

        private bool _pauseGameTime;
        /// <summary>
        /// Set on resume from the background and cleared by GameTime once the paused time has been
        /// taken off the clock.
        /// </summary>
        private bool _pausedFromUnity;

        /// <summary>
        /// Latched by EndGame so the end sequence runs once; GameTime also checks it after each
        /// wait and stops without calling OnGameTimeEnd.
        /// </summary>
        private bool _gameEnd;

        /// <summary>
        /// Latched inside OnOvertimeInit, so the overtime check in GameTime fires at most once per
        /// battle.
        /// </summary>
        private bool _overtime;

        /// <summary>
        /// Latched inside OnDoubleEnergyInit, so double energy is switched on at most once per
        /// battle.
        /// </summary>
        private bool _doubleEnergy;

        /// <summary>
        /// Both thresholds are seconds remaining, truncated from the settings floats, so a
        /// threshold of 60.9 becomes 60.
        /// </summary>
        private int _overtimeThreshold;
        private int _doubleEnergyThreshold;

        /// <summary>
        /// Parsed from the "tutorial" tag value, then incremented in EndGameRoutine and stored as
        /// the player's tutorial progress.
        /// </summary>
        private int tutorialId;
        /// <summary>
        /// Seconds spent in the background, set on resume and grown in Update until GameTime
        /// subtracts it once.
        /// </summary>
        private float pauseTime;
        private float pauseStartTime;

        /// <summary>
        /// Seconds left in the match, counted down by GameTime in 0.25 steps.
        /// </summary>
        public float gameTime	{ get; set; }

        /// <summary>
        /// Shared by every GrantEnergy loop: StartTimer raises it once per second and all grant
        /// loops stop when it reaches _energyDuration.
        /// </summary>
        private int _secondsNow;
        /// <summary>
        /// Set by StartSupplyEnergy to _secondsPerTick * _numberOfTicks, which with the defaults is
        /// 1 * 360 = 360 seconds.
        /// </summary>
        private int _energyDuration;

        /// <summary>
        /// Loaded in PostInitSetting, instantiated and then cleared by PreBattleRoutine.
        /// </summary>
        private GameObject _preBattlePrefab;
        private SO_BattleSettings _battleSettings;
        // -------- Consumable -------- //
        private Dictionary<ConsumableType, GameObject> _consumableObjectPrefabDict = new Dictionary<ConsumableType, GameObject>();
        /// <summary>
        /// Filled lazily by AddConsumableCard, under the same lookup rule as the object dictionary.
        /// </summary>
        private Dictionary<ConsumableType, GameObject> _consumableCardPrefabDict = new Dictionary<ConsumableType, GameObject>();
        // -------- Unit -------- //
        private Dictionary<HeroId, GameObject> _unitPrefabDict = new Dictionary<HeroId, GameObject>();
        private Dictionary<HeroId, GameObject> _unitCardDict = new Dictionary<HeroId, GameObject>();

        private AreaId areaId;
        /* Other Reference */
        private GameTimeInfo _gameTimeInfo;
        private C_BattleUI_ScreenSize battleUI_ScreenSpace;
        private C_BattleUI_WorldSpace battleUI_WorldSpace;
        /// <summary>
        /// Expected to hold exactly two towers, left at index 0 and right at index 1, matching
        /// battleBoardData.players.
        /// </summary>
        public C_Tower[] controllerTowerPlayers;
        // -------- Battle Data -------- //
        public BattleBoard battleBoardData;
        /// <summary>
        /// Created empty in InitializeController; StartBattleRoutine runs each entry in list order,
        /// one after another.
        /// </summary>
        public List<PreBattleRoutine> preBattleRoutines;

        [HideInInspector] public AreaAssetsLoadPath areaAssetsLoadPath;

        [Header("References")]
        public Canvas CameraSpace;
        
        public SpriteRenderer _areaBackground;

        public GameObject overtimeIcons;
        public GameObject doubleEnergyIcon;
        public GameObject ooglyLoseAnim;
        public GameObject enemyOoglyLoseAnim;

        public bool timeStarted;
        
        /// <summary>
        /// With these defaults a tick grants 2 energy each second while the 360-second window
        /// lasts.
        /// </summary>
        private int _secondsPerTick = 1;
        private int _numberOfTicks = 360;
        private int _energyGainPerTick = 2;


        /*    Events    */

        public event EventHandler OnPreBattleReady;
        /// <summary>
        /// Raised by BattleReadyRoutine after the pre-battle animation; InitializeController
        /// subscribes either StartBattle or the tutorial handlers.
        /// </summary>
        public event EventHandler OnBattleReady;
        /// <summary>
        /// Raised on every 0.25 second step of GameTime and once more after the loop ends; each
        /// call passes the same reused GameTimeInfo instance.
        /// </summary>
        public event EventHandler<GameTimeInfo> OnGameTimeTick;
        public event EventHandler<CoreStateChangeInfo> OnCoreStateChanged;
        public event EventHandler<RegenInfo> OnTowerRegenHealth;
        public event EventHandler<BattleResult> OnBattleEnd;
        public event EventHandler<TowerFlag> OnMainCoreDestroyed;

        public event EventHandler<UnitStateInfo> OnUnitDestroyed;



        /* Public Method */

        public C_BattleUI_ScreenSize BattleUI_ScreenSpace
        {
            get { return battleUI_ScreenSpace; }
        }

        public C_BattleUI_WorldSpace BattleUI_WorldSpace
        {
            get { return battleUI_WorldSpace; }
        }

        /// <summary>
        /// Only heroes in one of the two decks are loaded by LoadUnitPrefabs, so any other hero
        /// throws KeyNotFoundException.
        /// </summary>
        public GameObject GetUnitPrefab(HeroId heroId)
        {
            return _unitPrefabDict[heroId];
        }

        public GameObject GetConsumableObjectPrefab(ConsumableType consumableType)
        {
            Debug.Log("GetConsumableObjectPrefab" + consumableType);
            return _consumableObjectPrefabDict[consumableType];
        }

        public GameObject GetConsumableCardPrefab(ConsumableType consumableType)
        {
            return _consumableCardPrefabDict[consumableType];
        }

        /// <summary>
        /// Passing false freezes the countdown at GameTime's next pause check; passing true lets it
        /// resume.
        /// </summary>
        public void SetGameTimeState(bool active)
        {
            _pauseGameTime = !active;
        }


        /// <summary>
        /// Runs before PostInitSetting. Each resource load is awaited before its asset is used, and
        /// every tower is initialized in array order, each finishing before the next starts.
        /// </summary>
        public override IEnumerator InitializeController()
        {
            ResourceRequest req = null;
            C_BattleScreenManager battleScreenMgr = (C_BattleScreenManager) this.screenManager;

			// Load static data
            _battleSettings = Resources.Load<SO_BattleSettings>("21_ScriptableObjects/00_Global/BattleSettings");
            // The (int) casts drop the fractional part of the thresholds from the settings asset.
            _overtimeThreshold = (int) _battleSettings.overtimeTimerThreshold;
            _doubleEnergyThreshold = (int) _battleSettings.doubleEnergyTimerThreshold;

			// Init class instance
            preBattleRoutines = new List<PreBattleRoutine>();


            // -------- Initialize Variable -------- //
            areaId = battleBoardData.areaId;


            /* Init prefabs */
            D_AllStaticDatas.InitializeStaticData();
            // GetValueOrDefault yields the default value of the path struct when the area has no
            // entry.
            areaAssetsLoadPath = D_AllStaticDatas.GetAreaAssetsLoadPath(areaId).GetValueOrDefault();

            req = Resources.LoadAsync<Sprite>(areaAssetsLoadPath.backgroundLoadPath);
            yield return req;
            _areaBackground.sprite = req.asset as Sprite;

            /* Init prefabs */
            yield return StartCoroutine(InitializeTowerSettings());


            /* Control towers */
            foreach (C_Tower controllerTower in controllerTowerPlayers)
            {
                // -------- Register Other Reference -------- //
                controllerTower.screenManager = screenManager;
                // A destroyed hero is relayed through OnUnitDestroyedCallback to OnUnitDestroyed,
                // which the world-space UI subscribes to in PostInitSetting.
                controllerTower.OnHeroDestroyed += OnUnitDestroyedCallback;
                // -------- Initialize Tower -------- //
                yield return StartCoroutine(controllerTower.InitializeController());
            }

            Resources.Load<AudioClip>(AudioDefine.PATH_SOUND + AudioDefine.SOUND_SFX_OoglyThud);
            Resources.Load<AudioClip>(AudioDefine.PATH_SOUND + AudioDefine.SOUND_SFX_Lose_Wilhelmscream);
            
            if (battleBoardData.ContainsTag("tutorial"))
            {
	            // int.Parse throws FormatException if the tag value is not an integer.
	            tutorialId = int.Parse(battleBoardData.GetTagValue("tutorial"));
	            
	            req = Resources.LoadAsync<GameObject>("Tutorial/P_Controller_Tutorial");
	            yield return req;

	            var inst = Instantiate(req.asset as GameObject).GetComponent<C_Tutorial>();
	            inst.InitializeTutorial(tutorialId); 
	            inst.transform.SetParent(screenManager.transform);
	            inst.screenManager = screenManager;
	            yield return StartCoroutine(inst.InitializeController());
	            yield return StartCoroutine(inst.PostInitSetting());

	            // In tutorials StartBattle is never subscribed, so pre-battle routines, the grid
	            // start and the GameTime countdown do not run; only the towers and their energy
	            // supply are started here.
	            OnBattleReady += inst.StartTutorial;
	            OnBattleReady += (sender, args) =>
	            {
		            foreach (var controllerTower in controllerTowerPlayers)
		            {
			            controllerTower.StartTower();
			            StartSupplyEnergy(controllerTower);
		            }
	            };

            }
            else
            {
	            OnBattleReady += StartBattle;
            }
            
            // disable server connection for AI battles 
            if (battleBoardData.players[1].controlType == ControlPanelType.AI)
            {
	            PhotonNetwork.Disconnect();
            }
        }

        /// <summary>
        /// Must follow InitializeController. It sets tower references, loads unit prefabs, builds
        /// both UI controllers and wires their event handlers, loads the pre-battle prefab, then
        /// links the grid.
        /// </summary>
        public override IEnumerator PostInitSetting()
        {
            // -------- Set Reference -------- //
            /* Control towers */
            foreach (C_Tower controllerTower in controllerTowerPlayers)
            {
                // -------- Set Reference -------- //
                if (controllerTower.towerId == 0)
                {
                    controllerTower.OnHeroPlayed += SetHeroPlacedCount;
                }
                yield return StartCoroutine(controllerTower.PostInitSetting());
            }   
            
            yield return StartCoroutine(LoadUnitPrefabs(battleBoardData));

            /* Controll UI */
            _gameTimeInfo = new GameTimeInfo();
            // UI_Screen Space
            ResourceRequest req = Resources.LoadAsync<GameObject>("Battle/P_Controller_BattleUI_ScreenSize");
            yield return req;
            battleUI_ScreenSpace = Instantiate(req.asset as GameObject).GetComponent<C_BattleUI_ScreenSize>();
            battleUI_ScreenSpace.transform.SetParent(transform);
            OnCoreStateChanged += battleUI_ScreenSpace.CoreStateChanged;
            OnGameTimeTick += battleUI_ScreenSpace.GameTimeTick;
            // The damage indicator is optional on the screen-space UI, so it is subscribed only
            // when present.
            if (battleUI_ScreenSpace.damageIndicator != null) OnCoreStateChanged += battleUI_ScreenSpace.damageIndicator.OnTowerDestroyed;
            
            battleUI_ScreenSpace.InitializeSettings(
                (string) battleBoardData.players[0].playerName, (string) battleBoardData.players[1].playerName
            );
            yield return StartCoroutine(battleUI_ScreenSpace.InitializeController());
            // UI_World Space
            req = Resources.LoadAsync<GameObject>("Battle/P_Controller_BattleUI_WorldSpace");
            yield return req;
            battleUI_WorldSpace = Instantiate(req.asset as GameObject).GetComponent<C_BattleUI_WorldSpace>();
            battleUI_WorldSpace.transform.SetParent(transform);
            battleUI_WorldSpace.Initialize(
                (int) battleBoardData.players[0].playerLevel, (int) battleBoardData.players[1].playerLevel
            );
            OnMainCoreDestroyed += battleUI_WorldSpace.SetLevelIndicatorActive;
            OnTowerRegenHealth += battleUI_WorldSpace.SpawnRegenNumber;
            OnUnitDestroyed += battleUI_WorldSpace.UnitDestroyed;
            foreach (C_Tower tower in controllerTowerPlayers)
            {
                tower.OnHeroSpawned += battleUI_WorldSpace.UnitSpawned;
            }
            yield return StartCoroutine(battleUI_WorldSpace.InitializeController());
            
            /* Load PreBattle Prefab */
            req = Resources.LoadAsync<GameObject>("Battle/UI/P_PreBattle");
            yield return req;
            _preBattlePrefab = req.asset as GameObject;

            // Each human-controlled tower is linked to the grid, and the grid takes that tower's
            // id. If both players were human, index 1 would be the last assigned and keep the
            // grid.
            C_Grid controllerGrid = screenManager.GetGameController<C_Grid>();
            if (controllerGrid != null)
            {
                for (int i = 0; i < controllerTowerPlayers.Length; i++)
                {
                    if (battleBoardData.players[i].controlType == ControlPanelType.HUMAN)
                    {
                        controllerTowerPlayers[i].InitializeGridLink(controllerGrid);
                        controllerGrid.towerId = controllerTowerPlayers[i].towerId;
                    }
                }
            }
            
            // The "disabletimer" tag freezes the countdown from the start.
            if (battleBoardData.ContainsTag("disabletimer")) SetGameTimeState(false);
        }

        // -------- Initialize Function -------- //
		
		private void SetHeroPlacedCount(object sender, PlayHeroInfo heroInfo)
		{
			// Statistics are skipped when no player manager exists.
			if(C_PlayerManager.Instance != null)
			{
				C_PlayerManager.Instance.UpdateHeroPlayedCount((HeroId)heroInfo.heroId, 1);
			}

		}

        /// <summary>
        /// Clears the dictionary, then walks both players and picks the AI deck for AI control or
        /// the player deck for any other control type. ContainsKey skips heroes already loaded, so
        /// a hero in both decks loads once, and the extra frame yield spreads the loads over
        /// frames.
        /// </summary>
        private IEnumerator LoadUnitPrefabs(BattleBoard battleBoard)
        {
            ResourceRequest req = null;
            _unitPrefabDict.Clear();

            foreach (PlayerAssets player in battleBoard.players)
            {
                if (player.controlType == ControlPanelType.AI)
                {
                    foreach (CardInfo cardInfo in player.aiSettings.aiDeck.cards)
                    {
                        if (!_unitPrefabDict.ContainsKey(cardInfo.heroId))
                        {
                            req = Resources.LoadAsync<GameObject>(D_AllStaticDatas
                                .GetUnitPrefabLoadPath(cardInfo.heroId));
                            yield return req;
                            _unitPrefabDict.Add(cardInfo.heroId, req.asset as GameObject);
                            yield return null;
                        }
                    }
                }
                else
                {
                    foreach (CardInfo cardInfo in player.playerDeck.cards)
                    {
                        if (!_unitPrefabDict.ContainsKey(cardInfo.heroId))
                        {
                            req = Resources.LoadAsync<GameObject>(D_AllStaticDatas
                                .GetUnitPrefabLoadPath(cardInfo.heroId));
                            yield return req;
                            _unitPrefabDict.Add(cardInfo.heroId, req.asset as GameObject);
                            yield return null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The platform prefab is loaded once and shared by both towers; ids 0 and 1 are then
        /// assigned explicitly, matching the array index and the player index.
        /// </summary>
        private IEnumerator InitializeTowerSettings()
        {
	        ResourceRequest req = null;
	        
	        req = Resources.LoadAsync<GameObject>("Battle/Tower/Generic/P_Platform");
	        yield return req;
	        GameObject platformPrefab = req.asset as GameObject;
	        
            foreach (C_Tower controllerTower in controllerTowerPlayers)
            {
               controllerTower.InitializeTowerAssets(platformPrefab);
            }
            controllerTowerPlayers[0].InitializeTowerSettings(
                0, battleBoardData.players[0].controlType,
                (string) battleBoardData.players[0].playerName, (int) battleBoardData.players[0].playerLevel
            );
            controllerTowerPlayers[1].InitializeTowerSettings(
                1, battleBoardData.players[1].controlType,
                (string) battleBoardData.players[1].playerName, (int) battleBoardData.players[1].playerLevel
            );
        }

        /// <summary>
        /// Counts totalGameTime down by 0.25 every 0.25 seconds, so 180 seconds takes about 720
        /// steps. Only an offline client or the master client subtracts; on a connected non-master
        /// client the loop leaves gameTime unchanged, so it moves only when something else sets the
        /// public property.
        /// </summary>
        private IEnumerator GameTime(float totalGameTime)
        {
            gameTime = totalGameTime;
            timeStarted = true;

            while (gameTime > 0f)
            {
                while (_pauseGameTime)
                {
                    yield return new WaitForSeconds(0.25f);
                }

                // After the app returns from background, the time spent paused (measured on resume,
                // then summed in Update with unscaled time) is taken off the clock in one step, so a
                // match cannot be stretched by suspending the app.
                if (_pausedFromUnity)
                {
                    _pausedFromUnity = false;

                    // If the pause lasted longer than the time left, gameTime goes negative here;
                    // the tick still fires, and the loop exits after the next wait.
                    gameTime = gameTime - pauseTime;
                    Debug.Log(gameTime);
                }
                
                _gameTimeInfo.timeLeft = (ObscuredFloat) gameTime;
                if (OnGameTimeTick != null) OnGameTimeTick(this, _gameTimeInfo);

                // Checked on every step, but the flags latch, so a pause that drops gameTime past
                // both thresholds triggers both in the same step.
                if (!_overtime && gameTime <= _overtimeThreshold)
                {
                    OnOvertimeInit();
                    battleUI_ScreenSpace.ShowOvertimeAnim();
                }

                if (!_doubleEnergy && gameTime <= _doubleEnergyThreshold)
                {
                    OnDoubleEnergyInit();
                    battleUI_ScreenSpace.ShowDoubleEnergyAnim();
                }

                yield return new WaitForSeconds(0.25f);

                // Checked after the wait, so EndGame stops the countdown within 0.25 seconds, and
                // the loop ends without the final tick or OnGameTimeEnd.
                if (_gameEnd)
                {
                    yield break;
                }

                if (PhotonNetwork.connectionState != ConnectionState.Connected)
                {
                    gameTime -= 0.25f;
                }
                else if (PhotonNetwork.isMasterClient)
                {
                    gameTime -= 0.25f;
                }
            }

            // Final tick with a value of zero or below, after which the time-out ends the game
            // with no winner for EndGameRoutine to resolve.
            _gameTimeInfo.timeLeft = (ObscuredFloat) gameTime;
            if (OnGameTimeTick != null) OnGameTimeTick(this, _gameTimeInfo);
            OnGameTimeEnd();
        }

        /// <summary>
        /// Each iteration waits one tick and then grants energy. Only tower 0's control is cast to
        /// the player control and credited; any other tower leaves the loop after its first wait
        /// with a warning.
        /// </summary>
        private IEnumerator GrantEnergy(C_Tower controllerTower)
        {
            // Only tower 0 starts the StartTimer that increments the shared _secondsNow, so the
            // counter rises once per second until the energy window ends.
            if (controllerTower.towerId == 0) StartCoroutine(StartTimer());
            
            while (_secondsNow < _energyDuration)
            {
                yield return new WaitForSeconds(_secondsPerTick);
                if (controllerTower.towerId != 0)
                {
                    Debug.LogWarning("Not player's tower");
                    yield break;
                }

                var towerPlayer = (C_TowerControl_Player) controllerTower.towerControl;
                towerPlayer.IncrementEnergyValue(_energyGainPerTick);
            }

            yield return null;
        }

        /// <summary>
        /// The counter rises before each one-second wait, so it reaches 1 at once and 360 after
        /// about 359 seconds, which ends both this loop and the grant loop.
        /// </summary>
        private IEnumerator StartTimer()
        {
            while (_secondsNow < _energyDuration)
            {
                _secondsNow++;
                yield return new WaitForSeconds(1);
                yield return null;
            }
        }

        /* Pre-Battle */
        private IEnumerator PreBattleRoutine()
        {
            // Parented without keeping its world position so it lays out inside the screen-space
            // UI, and it is filled with both players' names, levels and trophies.
            S_PreBattle preBattle = Instantiate(_preBattlePrefab).GetComponent<S_PreBattle>();
            preBattle.transform.SetParent(battleUI_ScreenSpace.transform, false);
            preBattle.Initialize(
                (string) battleBoardData.players[0].playerName, (int) battleBoardData.players[0].playerLevel, (int) battleBoardData.players[0].playerTrophy,
                (string) battleBoardData.players[1].playerName, (int) battleBoardData.players[1].playerLevel, (int) battleBoardData.players[1].playerTrophy
            );

            preBattle.GetComponent<Animator>().SetTrigger("NextAnim");
            // Polled once per frame until the panel reports that its animation has finished.
            while (!preBattle.animEnd)
            {
                yield return null;
            }
            _preBattlePrefab = null;
        }


        /// <summary>
        /// Applies a left-player win to the saved player data and may set result.chestGranted. A
        /// coin reward of zero stays zero; any other value is replaced by the formula result for
        /// the player's current level.
        /// </summary>
        private void LeftWonData(BattleResult result)
        {
            bool isUnlockChestGranted = false;

            if ((int)result.reward.coinGain != 0)
            {
                result.reward.coinGain = G_FormulaOne.GetGoldRewardForWinMatch(
                    D_AllStaticDatas.ExpToLevel(C_PlayerManager.Instance.playerData.PlayerExperience)
                );
            }

            if (C_PlayerManager.Instance != null)
            {
                C_PlayerManager.Instance.RecheckCrownAvailable();
                D_PlayerData playerData = C_PlayerManager.Instance.playerData;
                // Adds the percentage of the right core's health that was lost, so a remaining
                // normalized health of 0.25 adds FloorToInt(0.75 * 100) = 75.
                playerData.CrownChestCounter +=
                    Mathf.FloorToInt((1 - (float) result.playerRight.coreNormalizedHealth) * 100);
                C_PlayerManager.Instance.playerData.PlayerTrophies += (int) result.reward.trophyGain;
                C_PlayerManager.Instance.playerData.PlayerGold += (int) result.reward.coinGain;

                if (!battleBoardData.ContainsTag("tutorial"))
                {
                    C_PlayerManager.Instance.playerData.TotalWinCount++;
                }

                // Event battles save event progress and grant no chest, so the chest cycle is not
                // advanced; other battles grant the chest earned for the area and rarity.
                if (battleBoardData.ContainsTag("event")) { GameEventManager.Instance.SaveEventProgress(); }
                else { isUnlockChestGranted = C_PlayerManager.Instance.GrantEarnedChest(result.areaId, result.reward.chestRarity); }

                if (isUnlockChestGranted)
                {
	                if (!battleBoardData.ContainsTag("skipchestcycle"))
	                {
		                // The cycle wraps to 0 when it reaches the cycle count, so with a count of
		                // 8, cycle 7 becomes 8 and is reset to 0.
		                C_PlayerManager.Instance.playerData.PlayerAddInfo.currentChestCycle += 1;
		                // reset chest cycle progress after loop
		                if (C_PlayerManager.Instance.playerData.PlayerAddInfo.currentChestCycle >= D_AllStaticDatas.GetChestRarityOfCycleCount())
		                {
			                C_PlayerManager.Instance.playerData.PlayerAddInfo.currentChestCycle = 0;
		                }
		                result.chestGranted = true;
	                }

	                // Tutorials report a granted chest even when "skipchestcycle" kept the cycle
	                // from advancing.
	                if (battleBoardData.ContainsTag("tutorial"))
	                {
		                result.chestGranted = true;
	                }
                }
            }
        }

        void Update()
        {
            if(_pausedFromUnity)
            {
                // Unscaled time keeps counting while the game's time scale is changed, until
                // GameTime clears the flag.
                pauseTime += Time.unscaledDeltaTime;
            }
        }

        /// <summary>
        /// Unity calls this on pause and on resume. Update does not run while the app is in the
        /// background, so on resume the counter is set to the real time spent paused and the flag
        /// is set; Update then adds the unscaled time until GameTime consumes it.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                pauseStartTime = Time.realtimeSinceStartup;
                return;
            }
	        pauseTime = Time.realtimeSinceStartup - pauseStartTime;
            _pausedFromUnity = true;
        }

        /// <summary>
        /// Subtracts the trophy loss with no lower bound, then copies the new total into
        /// PlayerSavedTrophy.
        /// </summary>
        private void LeftDefeatData(BattleResult result)
        {
            if (C_PlayerManager.Instance != null)
            {
                C_PlayerManager.Instance.RecheckCrownAvailable();
                C_PlayerManager.Instance.playerData.PlayerTrophies -= (int) result.penalty.trophyLoss;
                C_PlayerManager.Instance.PlayerSavedTrophy = C_PlayerManager.Instance.playerData.PlayerTrophies;
            }
        }

        /// <summary>
        /// A draw only adds the coin reward; trophies and chests are unchanged.
        /// </summary>
        private void DrawData(BattleResult result)
        {
            if (C_PlayerManager.Instance != null)
            {
                C_PlayerManager.Instance.playerData.PlayerGold += (int) result.reward.coinGain;
            }
        }

        /// <summary>
        /// Takes the loser's tower id; -1, an unresolved draw, shows the right player's animation
        /// first and the left one 0.5 seconds later.
        /// </summary>
        private void SpawnOoglyLoseAnim(int losingPlayer)
        {
			if(losingPlayer == 0) //left player lost
			{
                Instantiate(ooglyLoseAnim, battleUI_ScreenSpace.transform, false);
			}else if(losingPlayer == 1) { //right player lost
                Instantiate(enemyOoglyLoseAnim, battleUI_ScreenSpace.transform, false);
			} else { //draw , show both
                StartCoroutine(IEnDoSpawnOgglyDraw(0.5f));
			}
        }
        
        public IEnumerator BattleReadyRoutine()
        {
            C_BattleScreenManager battleScreenMgr = (C_BattleScreenManager) this.screenManager;
            // The pre-battle animation is skipped only in debug mode when showPreBattleAnim is
            // off.
            if (!battleScreenMgr.debugMode || battleScreenMgr.showPreBattleAnim)
                yield return StartCoroutine(PreBattleRoutine());
            
            if (OnBattleReady != null) OnBattleReady(this, null);
        }
        
        protected IEnumerator IEnDoSpawnOgglyDraw(float _delay = 0.5f)
        {
	        Instantiate(enemyOoglyLoseAnim, battleUI_ScreenSpace.transform, false);

	        yield return new WaitForSeconds(_delay);
	        
	      	Instantiate(ooglyLoseAnim, battleUI_ScreenSpace.transform, false);
        }

        /// <summary>
        /// A controller whose tag has a system setting with systemActive false is skipped, and a
        /// missing setting counts as active. Pre-battle routines run one after another, then towers
        /// and their energy, then the grid, then the countdown and battle music.
        /// </summary>
        public IEnumerator StartBattleRoutine()
        {
            SystemSetting inst = null;

            foreach (PreBattleRoutine preBattleRoutine in preBattleRoutines)
            {
                inst = battleBoardData.GetSystemSetting(preBattleRoutine.controller.tag);
                if (inst != null && !inst.systemActive) continue;

                // Each routine must finish before the next starts, and the towers start only after
                // all routines have finished.
                yield return StartCoroutine(preBattleRoutine.routine);
            }

            foreach (C_Tower controllerTower in controllerTowerPlayers)
            {
                inst = battleBoardData.GetSystemSetting(controllerTower.tag);
                if (inst != null && !inst.systemActive) continue;

                controllerTower.StartTower();

                StartSupplyEnergy(controllerTower);
            }

            C_Grid controllerGrid = screenManager.GetGameController<C_Grid>();

            // The grid starts by default and is held back only when its setting exists and is
            // inactive.
            bool startGrid = true;
            if (controllerGrid != null)
            {
                inst = battleBoardData.GetSystemSetting(controllerGrid.tag);
                if (inst != null) startGrid = inst.systemActive;
                if (startGrid) controllerGrid.StartGrid();
            }

            StartGameTime();
            
            if (Locator.AudioManager != null)
            {
	            Locator.AudioManager.StopAllSoundWithRef();
	            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_EndIntroSeq);
	            Locator.AudioManager.PlayMusic(AudioDefine.MUSIC_BGM_Battlescreen, false);
            }

            OnBattleStarted();
        }

        /// <summary>
        /// Outside event battles, GameFinished is set to 0 with the room name and saved before the
        /// battle begins; EndGameRoutine later sets it back to 1.
        /// </summary>
        public void StartBattle(object sender, EventArgs args)
        {
            if (C_PlayerManager.Instance != null && !battleBoardData.ContainsTag("event"))
            {
                C_PlayerManager.Instance.playerData.GameFinished = 0;
                C_PlayerManager.Instance.playerData.LastGameDetails = MatchmakingManager.instance.GetRoomName();
                C_PlayerManager.Instance.SaveGameProgress(false);
            }

            StartCoroutine(StartBattleRoutine());
        }

        /// <summary>
        /// Scores both towers, applies rewards or penalties for the winner, saves, then after a 1
        /// second and a 2.3 second delay shows the result panel, tears down the battle UI and
        /// raises OnBattleEnd.
        /// </summary>
        private IEnumerator EndGameRoutine(int winnerTowerId)
        {
	        controllerTowerPlayers[0].SetCoreNormalizedHealthToBattleScore();
            controllerTowerPlayers[1].SetCoreNormalizedHealthToBattleScore();
            BattleResult result = new BattleResult(
                winnerTowerId, areaId,
                controllerTowerPlayers[0].GetPlayerBattleScore(), controllerTowerPlayers[1].GetPlayerBattleScore(),
                battleBoardData.reward, battleBoardData.penalty, battleBoardData.tags
            );

            // tutorialId is advanced by one and saved as the player's tutorial progress.
            if (battleBoardData.ContainsTag("tutorial"))
            {
	            tutorialId++;
	            C_PlayerManager.Instance.playerData.TutorialProgress = tutorialId;
	            
	            C_PlayerManager.Instance.SaveTutorialProgress(false);
            }

            if (C_PlayerManager.Instance != null)
            {
                C_PlayerManager.Instance.playerData.GameFinished = 1;
                C_PlayerManager.Instance.playerData.PlayerAddInfo.matchPlayed++;
            }
            
            int loserId = -1;

            if (result.winnerId == 0)
            {
                LeftWonData(result);
                loserId = 1;
            }
            else if (result.winnerId == 1)
            {
                LeftDefeatData(result);
                loserId = 0;
            }else if(result.winnerId == -1)
            {
                if(result.playerLeft.coreGain > result.playerRight.coreGain)
                {
	                result.winnerId = 0;
	                loserId = 1;
                }else if(result.playerRight.coreGain > result.playerLeft.coreGain)
                {
                    result.winnerId = 1;
                    loserId = 0;
                }else if(result.playerLeft.coreNormalizedHealth > result.playerRight.coreNormalizedHealth)
                {
                    result.winnerId = 0;
                    loserId = 1;
                }
                else if (result.playerRight.coreNormalizedHealth > result.playerLeft.coreNormalizedHealth)
                {
                    result.winnerId = 1;
                    loserId = 0;
                }

                // Only a loss decided by this tie-break plays the destroyed animation on the
                // loser's batteries that are still active.
                if (loserId == 0)
                {
	                LeftDefeatData(result);
	                foreach (S_BattleBattery battery in controllerTowerPlayers[0].battleBatteries)
	                {
		                if (battery.BatteryActive)
			                battery.ShowBatteryDestroyedAnim();
	                }
                }
                else if (loserId == 1)
                {
	                LeftWonData(result);
	                foreach (S_BattleBattery battery in controllerTowerPlayers[1].battleBatteries)
	                {
		                if (battery.BatteryActive)
			                battery.ShowBatteryDestroyedAnim();
	                }
                }
                else
                {
                    DrawData(result);
                }
            }

            if(C_PlayerManager.Instance != null)
			{
                // Saved before the delays, so the outcome is stored even if the result panel never
                // appears.
                C_PlayerManager.Instance.SaveWinResult(false);
			}
			yield return new WaitForSeconds(1f);
            SpawnOoglyLoseAnim(loserId);

            ResourceRequest req = Resources.LoadAsync<GameObject>("Battle/UI/P_WinLose");
            yield return req;
            yield return new WaitForSeconds(2.3f);
            foreach (C_Tower controllerTower in controllerTowerPlayers)
            {
                controllerTower.OnGameEnd();
            }

            C_BattleResult winLosePanel = Instantiate(req.asset as GameObject).GetComponent<C_BattleResult>();
            winLosePanel.transform.SetParent(CameraSpace.transform, false);
            // Centers the panel on the camera-space canvas by anchoring and pivoting it at the
            // middle.
            winLosePanel.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,0.5f);
            winLosePanel.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,0.5f);
            winLosePanel.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
            winLosePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5F, 0.5F);
            Destroy(BattleUI_ScreenSpace.gameObject);
            Destroy(controllerTowerPlayers[0].towerControl.gameObject);
            C_Grid controllerGrid = screenManager.GetGameController<C_Grid>();
            if (controllerGrid != null) controllerGrid.SetAllTileActive(false, false);

            // Handlers see result.winnerId after the tie-break, never -1 unless the match was a
            // draw.
            if (OnBattleEnd != null) OnBattleEnd(this, result);
            winLosePanel.ShowWinLose(this, result);
        }

        public void StartGameTime()
        {
            // battleBoardData.gameTime is the match length in seconds.
            StartCoroutine(GameTime(battleBoardData.gameTime));
        }

        public void StartSupplyEnergy(C_Tower _controllerTower)
        {
            // The shared counter is reset on each call, so starting energy for a second tower
            // restarts the window for both.
            _energyDuration = _secondsPerTick * _numberOfTicks;
            _secondsNow = 0;
            StartCoroutine(GrantEnergy(_controllerTower));
        }

        /// <summary>
        /// Only the first call has any effect. It stops sounds and music, latches _gameEnd, and
        /// sets immune on every battery of both towers before the end routine starts.
        /// </summary>
        public void EndGame(int winnerTowerId)
        {
            if (_gameEnd)
            {
                return;
            }

	        if (Locator.AudioManager != null)
	        {
		        Locator.AudioManager.StopAllSoundWithRef();
	        }
	        
	        if (Locator.AudioManager != null)
	        {
		       Locator.AudioManager.StopMusic();
	        }

            _gameEnd = true;

            foreach (C_Tower controllerTower in controllerTowerPlayers)
            {
                foreach (var battery in controllerTower.battleBatteries)
                {
                    battery.immune = true;
                }
            }

            StartCoroutine(EndGameRoutine(winnerTowerId));
        }

        /// <summary>
        /// Returns null for any id other than 0 or 1.
        /// </summary>
        public C_Tower GetOpponentTower(int myTowerId)
        {
            if (myTowerId == 0)
                return controllerTowerPlayers[1];
            else if (myTowerId == 1)
                return controllerTowerPlayers[0];
            return null;
        }

		public void SpawnEnergyDeductVisual(EnergyDeductInfo info)
		{
			battleUI_WorldSpace.SpawnEnergyDeductVisual(info);
		}
		
        public IEnumerator AddConsumableObject(ConsumableType type)
        {
	        Debug.Log("AddConsumableObject: " + type);
	        
	        // Types already loaded are skipped. NO_CONSUMABLE is never stored, so looking it up
	        // later throws.
	        if (_consumableObjectPrefabDict.ContainsKey(type)) yield break;
            ResourceRequest req = null;
            if (type != ConsumableType.NO_CONSUMABLE)
            {
                req = Resources.LoadAsync<GameObject>(D_AllStaticDatas.GetConsumableObjectPrefabLoadPath(type));
                yield return req;
                _consumableObjectPrefabDict.Add(type, req.asset as GameObject);
            }
        }

        public IEnumerator AddConsumableCard(ConsumableType type)
        {
            // Follows the same load rule as AddConsumableObject, but for card prefabs.
            if (_consumableCardPrefabDict.ContainsKey(type)) yield break;
            ResourceRequest req = null;
            if (type != ConsumableType.NO_CONSUMABLE)
            {
                req = Resources.LoadAsync<GameObject>(D_AllStaticDatas.GetConsumableCardPrefabLoadPath(type));
                yield return req;
                _consumableCardPrefabDict.Add(type, req.asset as GameObject);
            }
        }

        /// <summary>
        /// A core lost by one tower is credited to the other, and the UI gets the crediting tower's
        /// new total. Losing battery 2 ends the game for the opponent; for example, tower 1 losing
        /// it calls EndGame(0).
        /// </summary>
        public void OnCoreDestroyed(int towerId, int batteryId, int coreDestroyedCount)
        {
            if (towerId == 0)
            {
                controllerTowerPlayers[1].IncrementPlayerCoreGain(coreDestroyedCount);
                if (OnCoreStateChanged != null)
                    OnCoreStateChanged(this,
                        new CoreStateChangeInfo(1, controllerTowerPlayers[1].GetPlayerCoreGain()));
            }
            else if (towerId == 1)
            {
                controllerTowerPlayers[0].IncrementPlayerCoreGain(coreDestroyedCount);
                if (OnCoreStateChanged != null)
                    OnCoreStateChanged(this,
                        new CoreStateChangeInfo(0, controllerTowerPlayers[0].GetPlayerCoreGain()));
            }

            if (batteryId == 2)
            {
                if (towerId == 0)
                    EndGame(1);
                else if (towerId == 1)
                    EndGame(0);

                // Raised after EndGame, with the tower id of the player who lost the core.
                if (OnMainCoreDestroyed != null) OnMainCoreDestroyed(this, new TowerFlag(towerId, false));
            }
        }

        public void OnConsumableSelected(C_ConsumableSelection sender, ConsumableSelectionInfo selectedCons)
        {
        }

        public void OnTowerObjectTakeDamage(object sender, DamageInfo args)
        {
            // Every hit gets a world-space visual; beyond that, battery hits on tower 0 drive the
            // screen damage indicator and unit hits update the unit display.
            battleUI_WorldSpace.SpawnDamageHitVisual(args);

            if (args.towerObj.towerObjectType == TowerObjectType.BATTERY)
            {
                if (args.towerObj.towerId == 0)
                {
                    if (battleUI_ScreenSpace.damageIndicator != null)
                        battleUI_ScreenSpace.damageIndicator.OnTowerTakeDamage();
                }
            }
            else if (args.towerObj.towerObjectType == TowerObjectType.UNIT)
            {
                battleUI_WorldSpace.UnitTakeDamage(args);
            }
        }

        public void OnUnitDestroyedCallback(object sender, UnitStateInfo args)
        {
            if (OnUnitDestroyed != null)
            {
                // Keeps the tower as sender instead of this controller.
                OnUnitDestroyed(sender, args);
            }
        }

        public void OnGameTimeEnd()
        {
            Debug.Log("Game Time end");
            // -1 signals a time-out that EndGameRoutine resolves by cores gained and then core
            // health.
            EndGame(-1);
        }

        public void OnTowerRegen(RegenInfo regenInfo)
        {
            // Relays regeneration to OnTowerRegenHealth, which PostInitSetting subscribes the
            // world-space regen numbers to.
            OnTowerRegenHealth(this, regenInfo);
        }

        public void OnOvertimeInit()
        {
            // The grid is optional; the sound, icons and tower changes apply with or without it,
            // and the flag is latched last.
            var grid = screenManager.GetGameController<C_Grid>();
            if (grid != null)
            {
                grid.OnOvertimeInit();
            }

            Debug.Log("OVERTIMEEEE!!!");
            
            
            // Play overtime music
            if (Locator.AudioManager != null)
            {
	            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Overtime60Seconds);
            }
            overtimeIcons.SetActive(true);

            foreach (C_Tower tower in controllerTowerPlayers)
            {
                tower.OnOvertimeInit();
            }

            _overtime = true;
        }

        public void OnDoubleEnergyInit()
        {
            // Set first, then every tower switches to double energy and the icon is shown.
            _doubleEnergy = true;
            foreach (var t in controllerTowerPlayers)
                t.SetDoubleEnergy(true);

            doubleEnergyIcon.SetActive(true);
        }

        public void OnBattleStarted()
        {
            // The core counters stay hidden until StartBattleRoutine reaches its end.
            battleUI_ScreenSpace.contCoreCount_PlayerLeft.SetActive(true);
            battleUI_ScreenSpace.contCoreCount_PlayerRight.SetActive(true);
        }
    }
