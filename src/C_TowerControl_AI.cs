/*
 * Drives a computer-controlled tower: it keeps a simulated hand drawn at random from its deck,
 * spends energy to place heroes on platforms, distributes bullets and fires unit specials.
 * InitializeAIControl builds the deck and energy state, and StartTowerControl then launches
 * StartAI. StartAI starts the draw and special-check coroutines and subscribes OnGameTimeTick to
 * the battle clock. Each tick compares time left with per-action schedules, and OnHandStateChanged
 * restarts drawing whenever the hand has room.
 */
using UnityEngine;
using System.Collections;
using System;

public class C_TowerControl_AI : C_TowerControl {

    /// <summary>
    /// True at four or more cards in the simulated hand.
    /// </summary>
    public bool HandsFull
    {
        get { return _cardsInHand >= MAX_CARDS_IN_HAND; }
    }

    /// <summary>
    /// Write-only; a value set here before InitializeAIControl takes precedence over the settings
    /// passed to it.
    /// </summary>
    public SO_AISettings AiSettings
    {
        set { _aiSettings = value; }
    }

    public event EventHandler<EnergyState> OnEnergyValueChanged;

    private bool _firstTick = true;
    private bool _drawingCard;
    private int _cardsInDeck;
    private int _cardsInHand;
    private int MAX_CARDS_IN_HAND = 4;

    // Play
    private int _energyGainTimeframeIndex;
    /// <summary>
    /// Energy-gain timeframes; an entry becomes active once time left falls to its timeframe and
    /// gives the min and max gain for that period.
    /// </summary>
    private TimeframeMMInt[] energyGainTimeframeMMInt;
    private float _energyGainNextTime = -0.25f;
    private float _energyGainWaitTime = -0.25f;

    private int _playcardTimeframeIndex;
    private TimeframeFloat[] playcardTimeframeInt;
    private float _playcardNextTime = -1.0f;

    private int _distributeBulletMinCountPerTick;
    private int _distributeBulletMaxCountPerTick;
    private int _distributeBulletTimeframeIndex;
    private TimeframeFloat[] distributeBulletTimeframeInt;
    private float _distributeBulletNextTime = -0.25f;

    private SO_AISettings _aiSettings;

    [SerializeField]
    private PlayerBattleSettings _playerBattleSettings;

    [SerializeField]
    private EnergyState _energyState;

    [SerializeField]
    private AICard[] _cards;

    public bool stopAi;

    public override void StartTowerControl()
    {
        StartCoroutine(StartAI());
    }

    public IEnumerator InitializeAIControl(PlayerBattleSettings playerSettings, SO_AISettings aiSettings)
    {
        // Keeps settings assigned earlier through AiSettings, yet the deck below is still built
        // from the aiSettings argument.
        if (_aiSettings == null)
        {
            _aiSettings = aiSettings;
        }

        _playerBattleSettings = playerSettings;

        // Deck
        _cardsInDeck = aiSettings.aiDeck.cards.Length;
        _cards = new AICard[_cardsInDeck];
        // Each deck entry becomes a hero card generated from its level and static hero data and
        // starts outside the hand; its array index is how drawing and playing find it.
        for (int i = 0; i < _cardsInDeck; i++)
        {
            AICard card = new AICard();
            card.heroCard = G_FormulaOne.GenerateHeroCard((int) aiSettings.aiDeck.cards[i].level, D_AllStaticDatas.GetHeroCardInfo(aiSettings.aiDeck.cards[i].heroId));
            card.inHand = false;
            _cards[i] = card;
        }

        // Created with the battle settings' min and max, then set to initialEnergy.
        _energyState = new EnergyState(_playerBattleSettings.minEnergy, _playerBattleSettings.maxEnergy);
        _energyState.Value = _playerBattleSettings.initialEnergy;

        yield return null;
    }

    public IEnumerator StartAI()
    {
        // The first draw waits initialDrawWaitTime; later refills use refillDrawWaitTime through
        // OnHandStateChanged.
        StartCoroutine(DrawCardRoutine(_playerBattleSettings.initialDrawWaitTime));

        // Index -1 means no timeframe is active yet; OnGameTimeTick advances it to 0 once time
        // left drops to the first entry's timeframe.
        _energyGainTimeframeIndex = -1;
        _energyGainWaitTime = _aiSettings.energyGainWaitTime;
        energyGainTimeframeMMInt = _aiSettings.energyGainCountPerTick;

        _playcardTimeframeIndex = -1;
        playcardTimeframeInt = _aiSettings.playCardWaitTime;

        _distributeBulletTimeframeIndex = -1;
        _distributeBulletMinCountPerTick = (int) _aiSettings.distributeBulletMinCountPerTick;
        _distributeBulletMaxCountPerTick = (int) _aiSettings.distributeBulletMaxCountPerTick;
        distributeBulletTimeframeInt = _aiSettings.distributeBulletWaitTime;

        StartCoroutine(CheckSpecialReady((float)_aiSettings.checkSpecialReadyWaitTime, (float)_aiSettings.specialReadyDelayMin, (float)_aiSettings.specialReadyDelayMax));

        controllerTower.controllerBattle.OnGameTimeTick += OnGameTimeTick;

        yield break;
    }

    public IEnumerator DoUnitSpecial(float waitTime, S_Unit unit)
    {
        yield return new WaitForSeconds(waitTime);
        // Unity's overloaded null check also catches a unit destroyed during the wait.
        if (unit != null && unit.gameObject != null)
        {
            unit.ActivateSpecial(true);
        }
    }

    public IEnumerator DistributeSpecialBulletRoutine(float waitTime, int countPerTick)
    {
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            if (controllerTower.HasUnit)
            {
                // Int Range excludes its upper bound, so one of the four hero types 0 to 3 is
                // picked.
                int randomNum = UnityEngine.Random.Range(0, 4);
                controllerTower.DistributeSpecialBullets((HeroType)randomNum, countPerTick);
            }
        }
    }

    public IEnumerator CheckSpecialReady(float waitTime, float specialDelayMin, float specialDelayMax)
    {
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            if (stopAi)
            {
                yield break;
            }

            // Each ready unit gets its own coroutine with a random delay between min and max, so
            // several specials go off at different moments.
            foreach (S_Unit unit in controllerTower.unitList)
            {
                if (unit.SpecialReady)
                {
                    StartCoroutine(DoUnitSpecial(UnityEngine.Random.Range(specialDelayMin, specialDelayMax), unit));
                }
            }
        }
    }

    public IEnumerator PlayCardRoutine(float waitTime)
    {
        HeroCard chosenCard = null;
        int chosenPlatform = -1;

        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            if (stopAi)
            {
                yield break;
            }

            if (!controllerTower.PlatformsFull)
            {
                if (_cardsInHand > 0)
                {
                    chosenCard = GetBestCardInHand();
                    if (chosenCard != null)
                    {
                        chosenPlatform = GetBestPlatform();
                        if (chosenPlatform != -1)
                        {
                            controllerTower.PlaceHero(chosenCard, chosenPlatform, false, true, null, false, true);
                            OnTowerPlayedHero(this, new PlayHeroInfo(chosenCard, chosenPlatform));
                        }
                    }
                }
            }
        }
    }

    public IEnumerator DistributeBulletRoutine(float waitTime, int countPerTick)
    {
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            if (stopAi)
            {
                yield break;
            }

            if (controllerTower.HasUnit)
            {
                int randomNum = UnityEngine.Random.Range(0, 4);
                controllerTower.DistributeBullets((HeroType)randomNum, countPerTick, (UnityEngine.Random.value == 1 ? true : false));
            }
        }
    }

    /// <summary>
    /// One distribution of count bullets to a random hero type, used by the tick schedule; does
    /// nothing while the tower has no units.
    /// </summary>
    public void DistributeBullet(int count)
    {
        if (controllerTower.HasUnit)
        {
            int randomNum = UnityEngine.Random.Range(0, 4);
            controllerTower.DistributeBullets((HeroType)randomNum, count, (UnityEngine.Random.value == 1 ? true : false));
        }
    }

    /// <summary>
    /// Runs in order: place the hero, deduct its energy through OnTowerPlayedHero, then find the
    /// matching AICard by reference. It finishes by passing that AICard to PlayCard(AICard), which
    /// frees the card and may restart drawing.
    /// </summary>
    public void PlayCard()
    {
        HeroCard chosenCard = null;
        int chosenPlatform = -1;

        // Any failed check (platforms full, empty hand, nothing affordable, no free platform)
        // skips this turn without spending energy.
        if (!controllerTower.PlatformsFull)
        {
            if (_cardsInHand > 0)
            {
                chosenCard = GetBestCardInHand();
                if (chosenCard != null)
                {
                    chosenPlatform = GetBestPlatform();
                    if (chosenPlatform != -1)
                    {
                        controllerTower.PlaceHero(chosenCard, chosenPlatform, false, true, null, false, true);
                        OnTowerPlayedHero(this, new PlayHeroInfo(chosenCard, chosenPlatform));
                        foreach (AICard card in _cards)
                        {
                            if (card.heroCard == chosenCard)
                            {
                                PlayCard(card);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds countPerTick unless energy is full; with double energy it multiplies by the settings
    /// multiplier cast to int, so a multiplier of 2.5 would give 2.
    /// </summary>
    public IEnumerator EnergyGainRoutine(float waitTime, int countPerTick)
    {
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            if (stopAi)
            {
                yield break;
            }

            if (!_energyState.EnergyFull)
            {
                if (doubleEnergy)
                {
                    IncrementEnergyValue(countPerTick * (int)towerControlSettings.energyGainMultiplier);
                }
                else
                {
                    IncrementEnergyValue(countPerTick);
                }
            }
        }
    }

    /// <summary>
    /// Draws one card per drawWaitTime until the hand is full. _drawingCard stays true while the
    /// routine runs, so OnHandStateChanged, called by each draw, does not start a second routine.
    /// </summary>
    public IEnumerator DrawCardRoutine(float drawWaitTime)
    {
        _drawingCard = true;
        while (true)
        {
            yield return new WaitForSeconds(drawWaitTime);
            if (stopAi)
            {
                yield break;
            }

            if (!HandsFull)
            {
                // Random start, then a forward scan with wrap-around to the first card not in
                // hand; with five cards and a start of 3 it checks 3, 4, 0, 1, 2 and stops on
                // returning to 3.
                int randomNum = UnityEngine.Random.Range(0, _cardsInDeck);

                int initialNum = randomNum;

                while (_cards[randomNum].inHand)
                {
                    randomNum++;

                    if (randomNum >= _cardsInDeck)
                    {
                        randomNum = 0;
                    }

                    if (randomNum == initialNum)
                    {
                        // Every deck card is already in hand; the flag is cleared before ending so
                        // a later hand change can restart drawing.
                        _drawingCard = false;
                        yield break;
                    }
                }

                AddCardToHand(_cards[randomNum]);
            }
            else
            {
                break;
            }
        }

        _drawingCard = false;
    }

    public void AddCardToHand(AICard card)
    {
        card.inHand = true;
        _cardsInHand++;
        OnHandStateChanged();
    }

    public void PlayCard(AICard card)
    {
        card.inHand = false;
        _cardsInHand--;
        OnHandStateChanged();
    }

    /// <summary>
    /// Picks a random affordable card, not a ranked one. It scans with wrap-around from a random
    /// index for a card that is in hand and costs no more than current energy. After a full lap
    /// with no match it returns null.
    /// </summary>
    public HeroCard GetBestCardInHand()
    {
        int num = UnityEngine.Random.Range(0, _cardsInDeck);
        int initialNum = num;

        // while card not in hand OR card cannot be afforded
        while (!_cards[num].inHand || _energyState.Value < _cards[num].heroCard.energyCost)
        {
            num++;

            if (num >= _cardsInDeck)
            {
                num = 0;
            }

            if (num == initialNum)
            {
                return null;
            }
        }

        return _cards[num].heroCard;
    }

    public int GetBestPlatform()
    {
        // Platform 2 is always tried first; only if it is taken does a random wrap-around scan of
        // all platforms run, returning -1 after a full lap.
        if (controllerTower.CheckPlatformAvailable(2))
        {
            return 2;
        }

        int numOfPlatform = controllerTower.battlePlatforms.Length;
        int num = UnityEngine.Random.Range(0, numOfPlatform);
        int initialNum = num;

        while (!controllerTower.CheckPlatformAvailable(num))
        {
            num++;

            if (num >= numOfPlatform)
            {
                num = 0;
            }

            if (num == initialNum)
            {
                Debug.Log("AI: NO AVAILABLE PLATFORM TO PLACE UNIT");
                return -1;
            }
        }

        return num;
    }

    public void SetEnergyValue(int value)
    {
        _energyState.Value = value;

        if (OnEnergyValueChanged != null)
        {
            OnEnergyValueChanged(this, _energyState);
        }
    }

    public void IncrementEnergyValue(int value)
    {
        _energyState.Value += value;

        if (OnEnergyValueChanged != null)
        {
            OnEnergyValueChanged(this, _energyState);
        }
    }

    public void OnHandStateChanged()
    {
        // Restarts drawing with the refill wait only when no draw routine is running and the hand
        // has room.
        if (!_drawingCard && !HandsFull)
        {
            StartCoroutine(DrawCardRoutine(_playerBattleSettings.refillDrawWaitTime));
        }
    }

    public void OnTowerPlayedHero(object sender, PlayHeroInfo info)
    {
        IncrementEnergyValue(info.energyCost * -1);
    }

    // On Tick
    public void OnGameTimeTick(object sender, GameTimeInfo info)
    {
        if (stopAi)
        {
            return;
        }

        float currentTime = info.timeLeft;

        if (_firstTick)
        {
            OnFirstGameTick(currentTime);
            _firstTick = false;
        }

        // Card Play
        if (_playcardTimeframeIndex != playcardTimeframeInt.Length - 1)
        {
            // Advances at most one timeframe per tick, once time left reaches the next entry's
            // start; at the last index no further checks run.
            if (currentTime <= playcardTimeframeInt[_playcardTimeframeIndex + 1].timeframe)
            {
                _playcardTimeframeIndex++;
            }
        }
        // Example: a first tick at 180 with a first interval of 5 sets the next play at 175. At
        // the tick reading 175, a card is played and the next play becomes 175 minus the active
        // timeframe's value.
        if (_playcardNextTime == currentTime)
        {
            PlayCard();
            _playcardNextTime -= playcardTimeframeInt[_playcardTimeframeIndex].value;
        }

        // Distribute Bullets
        if (_distributeBulletTimeframeIndex != distributeBulletTimeframeInt.Length - 1)
        {
            if (currentTime <= distributeBulletTimeframeInt[_distributeBulletTimeframeIndex + 1].timeframe)
            {
                _distributeBulletTimeframeIndex++;
            }
        }
        if (_distributeBulletNextTime == currentTime)
        {
            // Int Range excludes its upper bound, so the +1 makes the max count reachable.
            DistributeBullet(UnityEngine.Random.Range(_distributeBulletMinCountPerTick, _distributeBulletMaxCountPerTick + 1));
            _distributeBulletNextTime -= distributeBulletTimeframeInt[_distributeBulletTimeframeIndex].value;
        }

        // Energy Gain
        if (_energyGainTimeframeIndex != energyGainTimeframeMMInt.Length - 1)
        {
            if (currentTime <= energyGainTimeframeMMInt[_energyGainTimeframeIndex + 1].timeframe)
            {
                _energyGainTimeframeIndex++;
            }
        }
        if (_energyGainNextTime == currentTime)
        {
            if (!_energyState.EnergyFull)
            {
                // The +1 makes maxValue reachable, since int Range excludes its upper bound.
                int randomNum = UnityEngine.Random.Range((int)energyGainTimeframeMMInt[_energyGainTimeframeIndex].minValue, (int)energyGainTimeframeMMInt[_energyGainTimeframeIndex].maxValue + 1);
                if (doubleEnergy)
                {
                    IncrementEnergyValue(randomNum * (int)towerControlSettings.energyGainMultiplier);
                }
                else
                {
                    IncrementEnergyValue(randomNum);
                }
            }
            // Uses the fixed wait time rather than the timeframe, and advances even when energy is
            // full, so gains skipped while full are not made up later.
            _energyGainNextTime -= _energyGainWaitTime;
        }
    }

    /// <summary>
    /// Uses the first timeframe entry's interval whatever timeframe applies at the start, since the
    /// indexes are still -1 here.
    /// </summary>
    public void OnFirstGameTick(float time)
    {
        _playcardNextTime = time - playcardTimeframeInt[0].value;
        _distributeBulletNextTime = time - distributeBulletTimeframeInt[0].value;
        _energyGainNextTime = time - _energyGainWaitTime;
    }
}
