/*
 * Plays the chest-opening screen. It reveals each reward of a Chest one card at a time, counts the
 * player's totals up to their new values, and then shows a summary of all rewards in two rows.
 * OpenChest stores the chest and waits for the intro, and the chest-open callbacks then start
 * OpenChestRoutine. For gold, gems, each hero and each consumable, that routine waits for a
 * card-out signal through OnCardVomit, starts a count-up, and waits for a tap through
 * OnCancellerClick before moving on. Each revealed reward is appended to rewardList, which
 * ClosingChestRoutine lays out during closing. Player data is read as already including the chest,
 * so start values are derived by subtracting the reward, and ResetPanel restores the panel for
 * another chest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class S_OpenChest : MonoBehaviour
{
    //Variables
    private bool _nextCard;
    /// <summary>
    /// True while the reveal waits for a tap; ToggleReady clears it through OnCancellerClick, which
    /// ends the wait.
    /// </summary>
    private bool _ready;
    /// <summary>
    /// Gold and gem card-out flags, set by GoldReady and GemReady while those handlers are
    /// subscribed to OnCardVomit.
    /// </summary>
    private bool _goldReady;
    private bool _gemReady;
    /// <summary>
    /// Starts at -1 so that the first GetNextReward call returns slot 0.
    /// </summary>
    private int _currentRewardIndex = -1;

    /// <summary>
    /// Card count needed to upgrade the hero being revealed. It is the threshold for switching
    /// between the normal and upgradable card states, and the normal slider's maximum.
    /// </summary>
    private int _heroRequiredToUpgrade;

    /// <summary>
    /// Start and end values of the gold count-up; the gem reveal reuses the same two fields for
    /// gems.
    /// </summary>
    private int currentGoldValue, endGoldValue;
    /// <summary>
    /// Last value passed to a count callback, so the pop animation plays only when the shown
    /// integer actually changes.
    /// </summary>
    private int _currentPopCount;

    /// <summary>
    /// Anchored positions recorded in Awake and restored by ResetPanel.
    /// </summary>
    private Vector2 chestObjOriginPos, rewardRowOneOriginPos, rewardRowTwoOriginPos;

    /// <summary>
    /// The running slider animation, replaced by each SetSliderToValueInPart call, and the running
    /// ValueChangeRoutine, which the reveal loop stops after each tap.
    /// </summary>
    private Coroutine _currentSliderRoutine, _currentVCRoutine;

    [HideInInspector]
    public C_OpenChest controllerOpenChest;

    [HideInInspector]
    public Chest currentChestData;

    /// <summary>
    /// Raised by OnCardOut when a revealed card is out; the reveal loop subscribes whichever
    /// handler it is currently waiting on.
    /// </summary>
    private System.Action OnCardVomit;
    /// <summary>
    /// Raised by OnCancellerClicked. Its subscribers are CancelShake during the intro and
    /// ToggleReady while a tap is awaited.
    /// </summary>
    private System.Action OnCancellerClick;

    /// <summary>
    /// OpenChest clears it and yields until it reads true; within this class only OpenChest writes
    /// it.
    /// </summary>
    public bool initialAnimDone;

    [Header("Settings")]
    public float valueChangeInterval;
    /// <summary>
    /// valueChangeDuration is the total length in seconds of each count-up. valueChangeInterval is
    /// the step length of a count-up and also the duration of each slider move.
    /// </summary>
    public float valueChangeDuration;

    [Header("References")]
    public wackwack ahWack;

    public Animator    animMain, animChestObj;

    public Image       imgRewardCardIcon;

    public Text        txtRewardTitle,
                       txtRewardCount,
                       txtRewardCurrentCount;

    public Image       imgRewardBorder;

    public Slider      sliderCurrentCountNormal,
                       sliderCurrentCountUpgradable;

    public Button      skipButton;

    /// <summary>
    /// Rewards in reveal order (gold, gems, heroes, consumables). OpenChestRoutine creates the
    /// list, OnSkipButton may rebuild it, and ClosingChestRoutine reads it.
    /// </summary>
    private List<OpenChestRewardPack> rewardList;

    public GameObject  effectObj,
                       contRewardCard,
                       contRewardHeaderInfo,
                       contRewardInfo,
                       objBGFake,
                       objRewardIconCoin,
                       objRewardIconGem,
                       objRewardIconHeroCardNormal,
                       objRewardIconHeroCardUpgradable,
                       objRewardBorderNormal,
                       objRewardBorderUpgradable,
                       objRewardIconConsCard,
                       rewardRowOneParent,
                       rewardRowTwoParent;

    /// <summary>
    /// Summary slots; a combined index runs through row one and then row two.
    /// </summary>
    public S_RewardOne[]    rewardRowOne,
                            rewardRowTwo;

    /// <summary>
    /// Stores the chest, starts the intro animation and finishes once initialAnimDone reads true.
    /// The reward reveal itself is started later, by OnChestInitialOpenDone.
    /// </summary>
    public System.Collections.IEnumerator OpenChest(Chest chest)
    {
        InitializeChestOpening(chest);

        initialAnimDone = false;

        animMain.Play("InitialAnim");

        while (!initialAnimDone)
        {
            yield return null;
        }

        yield break;
    }

    private void Awake()
    {
        // Integer division makes this true only when the width is at least twice the height. For
        // example, 2340/1080 = 2 but 1920/1080 = 1. In that case both rows shrink and row two
        // moves up 70 units.
        if (Screen.width / Screen.height >= 2)
        {
            rewardRowOneParent.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            rewardRowTwoParent.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            Vector3 pos = rewardRowTwoParent.transform.position;
            rewardRowTwoParent.transform.position = new Vector3(pos.x, pos.y + 70f, pos.z);
        }

        // Recorded after the wide-screen adjustment, so ResetPanel restores the adjusted layout
        // rather than the authored one.
        chestObjOriginPos = animChestObj.GetComponent<RectTransform>().anchoredPosition;
        rewardRowOneOriginPos = rewardRowOneParent.GetComponent<RectTransform>().anchoredPosition;
        rewardRowTwoOriginPos = rewardRowTwoParent.GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// Starts the reward reveal sequence on this component.
    /// </summary>
    public void blerp()
    {
        StartCoroutine(OpenChestRoutine());
    }

    /// <summary>
    /// Moves slider.value linearly from its current value to value over duration seconds of frame
    /// time, then snaps it to value and clears _currentSliderRoutine.
    /// </summary>
    public System.Collections.IEnumerator SliderIncrementRoutine(Slider slider, float value, float duration)
    {
        float initialValue = slider.value;
        float currentTime = 0;

        while (currentTime < duration)
        {
            slider.value = Mathf.Lerp(initialValue, value, currentTime / duration);

            currentTime += Time.deltaTime;

            yield return null;
        }

        slider.value = value;

        _currentSliderRoutine = null;

        yield break;
    }

    /// <summary>
    /// Stops any slider animation still running first, so that two routines never drive a slider at
    /// once.
    /// </summary>
    public void SetSliderToValueInPart(Slider slider, int value, float duration)
    {
        if (_currentSliderRoutine != null)
        {
            StopCoroutine(_currentSliderRoutine);
            _currentSliderRoutine = null;
        }

        _currentSliderRoutine = StartCoroutine(SliderIncrementRoutine(slider, value, duration));
    }

    /// <summary>
    /// Builds a rare chest with fixed contents: 1 gold, 324 gems, four hero entries and three
    /// consumable entries.
    /// </summary>
    public Chest GetTestChest()
    {
        Chest chest = new Chest();

        chest.chestInfo = new ChestDistribution();
        chest.chestInfo.chestType = ChestType.RARE;
        chest.goldamount = 1;
        chest.gemAmount = 324;

        chest.AddHeroToList(HeroId.SQUARREL, 2);

        chest.AddHeroToList(HeroId.COMBATWOMBAT, 10);

        chest.AddHeroToList(HeroId.SONICBELUGA, 7);

        chest.AddHeroToList(HeroId.PLATYPUSREX, 32);

        chest.AddConsToList(ConsumableType.ENERGY_BAR, 1);

        chest.AddConsToList(ConsumableType.JOLLY_BOMB, 4);

        chest.AddConsToList(ConsumableType.OOGLITAR, 42);

        return chest;
    }

    public void GoldReady()
    {
        _goldReady = true;
    }

    public void GemReady()
    {
        _gemReady = true;
    }

    /// <summary>
    /// Only ever clears _ready, so a tap while nothing is waiting has no effect.
    /// </summary>
    public void ToggleReady()
    {
        if(_ready == true)
            _ready = false;
    }

    /// <summary>
    /// Advances one slot per call through row one and then row two, and activates that slot. With 5
    /// and 4 slots, index 5 gives rowTwo[0] and index 9 returns null. Later calls keep returning
    /// null until ResetPanel resets the index.
    /// </summary>
    public S_RewardOne GetNextReward()
    {
        _currentRewardIndex++;

        S_RewardOne returnReward;

        if (_currentRewardIndex < rewardRowOne.Length)
        {
            returnReward = rewardRowOne[_currentRewardIndex];
        }
        else
        {
            if (_currentRewardIndex < rewardRowTwo.Length + rewardRowOne.Length)
            {
                returnReward = rewardRowTwo[_currentRewardIndex - rewardRowOne.Length];
            }
            else
            {
                return null;
            }
        }

        returnReward.gameObject.SetActive(true);

        return returnReward;
    }

    /// <summary>
    /// Stores the chest that OpenChestRoutine, OnSkipButton and the info methods read.
    /// </summary>
    public void InitializeChestOpening(Chest chestData)
    {
        this.currentChestData = chestData;

        this.ahWack.Initialize(chestData.chestInfo.chestType);
    }

    /// <summary>
    /// Returns the panel to its pre-opening state for a new chest: flags, counters, event
    /// subscribers, slots, alphas, positions and animation states.
    /// </summary>
    public void ResetPanel()
    {
        _currentRewardIndex = -1;
        _nextCard = false;
        _ready = false;
        _goldReady = false;
        _gemReady = false;

        _heroRequiredToUpgrade = 0;

        currentGoldValue = 0;
        endGoldValue = 0;

        _currentSliderRoutine = null;
        _currentVCRoutine = null;

        // Removes every subscriber, one by one, from the invocation list, which leaves both events
        // empty.
        if (OnCardVomit != null)
        {
            System.Delegate[] toRemove = OnCardVomit.GetInvocationList();

            foreach (var del in toRemove)
            {
                OnCardVomit -= (System.Action)del;
            }
        }

        if (OnCancellerClick != null)
        {
            System.Delegate[] toRemove = OnCancellerClick.GetInvocationList();

            foreach (var del in toRemove)
            {
                OnCancellerClick -= (System.Action)del;
            }
        }

        // Hides every summary slot; ClosingChestRoutine reactivates only as many slots as there
        // are rewards.
        for (int i = 0; i < rewardRowOneParent.transform.childCount; i++)
        {
            rewardRowOneParent.transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < rewardRowTwoParent.transform.childCount; i++)
        {
            rewardRowTwoParent.transform.GetChild(i).gameObject.SetActive(false);
        }

        // The fake background starts active but fully transparent; OnChestInitialOpenStarting
        // hides it.
        objBGFake.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        objBGFake.SetActive(true);
        contRewardCard.SetActive(false);
        contRewardHeaderInfo.SetActive(false);
        contRewardInfo.SetActive(false);
        objRewardIconConsCard.SetActive(false);
        effectObj.SetActive(true);
        objRewardIconGem.SetActive(false);
        objRewardIconHeroCardNormal.SetActive(false);
        objRewardIconHeroCardUpgradable.SetActive(false);
        sliderCurrentCountNormal.gameObject.SetActive(false);
        sliderCurrentCountUpgradable.gameObject.SetActive(false);
        skipButton.interactable = false;

        rewardRowOneParent.GetComponent<CanvasGroup>().alpha = 1;
        rewardRowTwoParent.GetComponent<CanvasGroup>().alpha = 1;
        animChestObj.GetComponent<CanvasGroup>().alpha = 1f;

        contRewardCard.GetComponent<CanvasGroup>().alpha = 1;
        contRewardHeaderInfo.GetComponent<CanvasGroup>().alpha = 1;
        contRewardInfo.GetComponent<CanvasGroup>().alpha = 1;

        effectObj.GetComponent<RectTransform>().localScale = Vector2.one;

        animChestObj.GetComponent<RectTransform>().anchoredPosition = chestObjOriginPos;

        rewardRowOneParent.GetComponent<RectTransform>().anchoredPosition = rewardRowOneOriginPos;
        rewardRowTwoParent.GetComponent<RectTransform>().anchoredPosition = rewardRowTwoOriginPos;



        // Puts each animation layer back to its idle state.
        animMain.Play("Idle");
        animMain.Play("RewardBar_Idle");
        animMain.Play("Ending_Idle");
        animChestObj.Play("Empty");

        this.ahWack.ResetWack();
    }

    /// <summary>
    /// Stops every coroutine on this component, including the reveal and any count-up. It then
    /// rebuilds rewardList from the chest data in the same order the reveal uses, so the summary
    /// lists every reward however far the reveal got. OpenChestRoutine creates rewardList, so this
    /// expects that routine to have started.
    /// </summary>
    public void OnSkipButton()
    {
        StopAllCoroutines();

        this.skipButton.interactable = false;

        this.rewardList.Clear();

        if (this.currentChestData.goldamount > 0)
        {
            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = this.objRewardIconCoin.GetComponent<Image>().sprite,
                rewardCount = this.currentChestData.goldamount
            });
        }

        if (this.currentChestData.gemAmount > 0)
        {
            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = this.objRewardIconGem.GetComponent<Image>().sprite,
                rewardCount = this.currentChestData.gemAmount
            });
        }

        foreach (var h in this.currentChestData.heroget)
        {
            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = D_AllStaticDatas.GetHeroCardInfo(h.heroidget).heroSprite,
                rewardCount = h.count
            });
        }

        foreach (var c in this.currentChestData.consumableGains)
        {
            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = D_AllStaticDatas.GetConsumableStaticInfo(c.consId).consumableSprite,
                rewardCount = c.count
            });
        }

        // Closing leads to the summary the same way a finished reveal does.
        animMain.Play("Closing");
    }

    /// <summary>
    /// Reveals the rewards one by one. Each step shows the card info, plays VomitReward and a
    /// rising sound, and waits for the card-out signal. It then starts a count-up and waits for a
    /// tap before stopping the count and recording the reward.
    /// </summary>
    public System.Collections.IEnumerator OpenChestRoutine()
    {
        int rewardCounter = 0;

        //Make skip button interactable
        this.skipButton.interactable = true;

        // Each tap clears _ready through ToggleReady, which ends the current wait.
        OnCancellerClick += ToggleReady;

        rewardList = new List<OpenChestRewardPack>();

        Coroutine routine;

        //Opens the gold rewards.
        if(currentChestData.goldamount > 0)
        {
            InitializeInfoToGold(currentChestData.goldamount);

            animMain.Play("VomitReward");

            PlayRewardSounds(rewardCounter); rewardCounter++;

            // GoldReady is subscribed before the flag is cleared and awaited. It is removed after
            // the tap, so the gem and card reveals use their own handlers.
            OnCardVomit += GoldReady;

            _goldReady = false;

            while (!_goldReady)
            {
                yield return null;
            }

            // The count-up starts only once the card is out.
            routine = StartCoroutine(GoldAdditionRoutine(currentChestData.goldamount));

            _ready = true;

            while (_ready)
            {
                yield return null;
            }

            // If the player tapped early, this stops the count wherever it reached; the next
            // Initialize call overwrites the text.
            StopCoroutine(routine);

            StopCoroutine(_currentVCRoutine);

            // imgRewardCardIcon still holds the coin sprite set by InitializeInfoToGold.
            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = this.imgRewardCardIcon.sprite,
                rewardCount = this.currentChestData.goldamount
            });

            OnCardVomit -= GoldReady;

            this.objRewardIconCoin.SetActive(false);
        }

        if (currentChestData.gemAmount > 0)
        {
            InitializeInfoToGem(currentChestData.gemAmount);

            animMain.Play("VomitReward");

            PlayRewardSounds(rewardCounter); rewardCounter++;

            OnCardVomit += GemReady;

            _gemReady = false;

            while (!_gemReady)
            {
                yield return null;
            }

            routine = StartCoroutine(GemAdditionRoutine(currentChestData.gemAmount));

            _ready = true;

            while (_ready)
            {
                yield return null;
            }

            StopCoroutine(routine);

            StopCoroutine(_currentVCRoutine);

            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = this.objRewardIconGem.GetComponent<Image>().sprite,
                rewardCount = this.currentChestData.gemAmount
            });

            OnCardVomit -= GemReady;

            this.objRewardIconGem.SetActive(false);
        }



        // Hero cards pick their own border in SetHeroCardState.
        this.objRewardBorderUpgradable.SetActive(false);


        //Opens the card rewards for heroes
        OnCardVomit += OnCardVomitOut;

        // OnCardVomitOut, subscribed just above, stays subscribed through both the hero and the
        // consumable loops.
        int heroDataCardCount = 0;
        foreach(Hero heroReward in currentChestData.heroget)
        {
            PD_HeroData heroData = C_PlayerManager.Instance.playerData.GetHeroDataByHeroId(heroReward.heroidget);

            InitializeInfoToHeroCard(heroReward, heroData);

            _heroRequiredToUpgrade = G_FormulaOne.CardRequiredToUpgrade(D_AllStaticDatas.GetHeroCardInfo(heroReward.heroidget).rarity, heroData.heroLevel);

            // The player's count already includes this reward, so subtracting gives the pre-reward
            // count. Example: 12 held, 10 received and 10 required gives a start of 2, which is
            // below 10, so the normal state is shown.
            heroDataCardCount = heroData.heroCardCount - heroReward.count;

            if (heroDataCardCount < _heroRequiredToUpgrade)
            {
                SetHeroCardState(true, heroDataCardCount);
            }
            else
            {
                SetHeroCardState(false, heroDataCardCount);
            }

            animMain.Play("VomitReward");

            PlayRewardSounds(rewardCounter); rewardCounter++;

            while (!_nextCard)
            {
                yield return null;
            }

            _nextCard = false;

            routine = StartCoroutine(HeroCardAdditionRoutine(heroReward, heroData));

            _ready = true;

            while (_ready)
            {
                yield return null;
            }

            StopCoroutine(routine);

            StopCoroutine(_currentVCRoutine);

            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = D_AllStaticDatas.GetHeroCardInfo(heroReward.heroidget).heroSprite,
                rewardCount = heroReward.count
            });
        }

        // Resets the hero card visuals before the consumable cards are shown.
        this.objRewardBorderNormal.SetActive(true);
        this.objRewardBorderUpgradable.SetActive(false);

        this.objRewardIconHeroCardNormal.SetActive(false);
        this.objRewardIconHeroCardUpgradable.SetActive(false);

        this.sliderCurrentCountNormal.gameObject.SetActive(false);
        this.sliderCurrentCountUpgradable.gameObject.SetActive(false);

        //Opens the consumables rewards of the chest.

        this.objRewardIconCoin.SetActive(false);
        this.objRewardIconConsCard.SetActive(true);

        // Read once; each consumable's amount is looked up from it in the info and count-up
        // methods.
        PD_Consumables consumablesData = C_PlayerManager.Instance.playerData.PlayerConsumables;

        foreach (ConsumableGain consReward in currentChestData.consumableGains)
        {
            InitializeInfoToConsumable(consReward, consumablesData);

            animMain.Play("VomitReward");

            PlayRewardSounds(rewardCounter); rewardCounter++;

            while (!_nextCard)
            {
                yield return null;
            }

            _nextCard = false;

            routine = StartCoroutine(ConsCardAdditionRoutine(consReward, consumablesData));

            _ready = true;

            while (_ready)
            {
                yield return null;
            }

            StopCoroutine(routine);

            StopCoroutine(_currentVCRoutine);

            this.rewardList.Add(new OpenChestRewardPack()
            {
                rewardSprite = D_AllStaticDatas.GetConsumableStaticInfo(consReward.consId).consumableSprite,
                rewardCount = consReward.count
            });
        }


        // Stops taps from affecting _ready; one frame later the closing animation starts.
        OnCancellerClick -= ToggleReady;

        yield return null;

        animMain.Play("Closing");

        yield break;
    }

    /// <summary>
    /// Fills the summary rows. It first activates the first rewardList.Count slots across both
    /// rows, then gives each reward the next active child, in row one and then row two. Finally it
    /// shifts a row left to x = -145 if that row holds an even number of rewards.
    /// </summary>
    public System.Collections.IEnumerator ClosingChestRoutine()
    {
        //Initialize level end rewards
        this.rewardRowOneParent.SetActive(true);
        this.rewardRowTwoParent.SetActive(true);

        for(int i = 0; i < rewardList.Count; i++)
        {
            if(i >= this.rewardRowOne.Length)
            {
                this.rewardRowTwo[i - this.rewardRowOne.Length].gameObject.SetActive(true);
            }
            else
            {
                this.rewardRowOne[i].gameObject.SetActive(true);
            }
        }

        int rowOneIndex = 0;
        int rowOneSumRewards = 0;
        int rowTwoSumRewards = 0;

        // rowOneIndex is a combined slot index; values at or past rewardRowOne.Length address row
        // two.
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (rowOneIndex < this.rewardRowOne.Length)
            {
                // Set when row one runs out of active children partway through the search.
                bool outerbreak = false;

                while (!this.rewardRowOneParent.transform.GetChild(rowOneIndex).gameObject.activeSelf)
                {
                    rowOneIndex++;

                    if (rowOneIndex >= this.rewardRowOne.Length)
                    {
                        // The reward is retried on the next pass, which now goes to row two.
                        i--;

                        outerbreak = true;

                        break;
                    }
                }

                if (outerbreak) continue;

                this.rewardRowOneParent.transform.GetChild(rowOneIndex).GetComponent<S_RewardOne>().InitializeReward(rewardList[i].rewardSprite, rewardList[i].rewardCount);

                rowOneIndex++;
                rowOneSumRewards++;
            }
            else
            {
                // Row two skips inactive children the same way and stops at the end of row two.
                while (!this.rewardRowTwoParent.transform.GetChild(rowOneIndex - this.rewardRowOne.Length).gameObject.activeSelf)
                {
                    rowOneIndex++;

                    if (rowOneIndex >= this.rewardRowOne.Length + this.rewardRowTwo.Length)
                    {
                        break;
                    }
                }

                this.rewardRowTwoParent.transform.GetChild(rowOneIndex - this.rewardRowOne.Length).GetComponent<S_RewardOne>().InitializeReward(rewardList[i].rewardSprite, rewardList[i].rewardCount);

                rowOneIndex++;
                rowTwoSumRewards++;
            }
        }

        // Example with 5 slots in row one and 7 rewards: row one gets 5 (odd, left in place) and
        // row two gets 2 (even, shifted). A row with zero rewards also counts as even.
        if(rowOneSumRewards % 2 == 0)
        {
            this.rewardRowOneParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-145, this.rewardRowOneParent.GetComponent<RectTransform>().anchoredPosition.y);
        }

        if(rowTwoSumRewards % 2 == 0)
        {
            this.rewardRowTwoParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-145, this.rewardRowTwoParent.GetComponent<RectTransform>().anchoredPosition.y);
        }

        yield break;
    }

    /// <summary>
    /// Counts the text from currentValue to endValue in steps of valueChangeInterval seconds and
    /// passes each value to OnValueChanged. It assumes valueChangeInterval is above zero; otherwise
    /// currentTime never grows.
    /// </summary>
    public System.Collections.IEnumerator ValueChangeRoutine(int currentValue, int endValue, Text textObj, string preFix, string postFix, float duration, System.Action<int> OnValueChanged = null)
    {
        int initialValue = currentValue;
        int incrementValue = 0;
        int incrementedValue = endValue - currentValue;

        float currentTime = 0;

        while (currentTime < duration)
        {
            // Time advances before the lerp, so the first value shown is already one step in.
            // Example: 2 to 12 with duration 1 and interval 0.25 shows 4, 7, 9 and then 12, since
            // 2.5 and 7.5 truncate down.
            currentTime += valueChangeInterval;

            incrementValue = (int)Mathf.Lerp(0, incrementedValue, currentTime / duration);
                
            currentValue = initialValue + incrementValue;

            textObj.text = preFix + currentValue + postFix;

            if (OnValueChanged != null)
            {
                OnValueChanged(currentValue);
            }

            yield return new WaitForSeconds(valueChangeInterval);
        }

        // Always ends on the exact endValue, whatever the truncation left.
        textObj.text = preFix + endValue + postFix;

        yield break;
    }

    public void CloseOpenChestPanel()
    {
        animMain.Play("DestroyThis");
    }

    /// <summary>
    /// Plays the pop animation only when the value differs from the last one seen, because
    /// truncation can repeat a value across steps.
    /// </summary>
    public void OnGoldCountUpdated(int currentValue)
    {
        if(_currentPopCount != currentValue)
        {
            animMain.Play("RewardBar_PopUp");
        }

        _currentPopCount = currentValue;
    }

    /// <summary>
    /// PlayerGold already includes the chest's gold, so the start is PlayerGold minus
    /// LastGoldIncrement. Example: 500 and 100 give a count from 400 to 500. The addition argument
    /// is only displayed, as "+addition".
    /// </summary>
    public void InitializeInfoToGold(int addition)
    {
        currentGoldValue = C_PlayerManager.Instance.playerData.PlayerGold - C_PlayerManager.Instance.playerData.LastGoldIncrement; // Get Initial Gold
        endGoldValue = C_PlayerManager.Instance.playerData.PlayerGold;

        this.imgRewardCardIcon.sprite = this.objRewardIconCoin.GetComponent<Image>().sprite;

        this.txtRewardTitle.text = I2.Loc.ScriptLocalization.Get("Common/Currency/Gold");

        this.objRewardIconCoin.SetActive(true);

        this.objRewardBorderNormal.SetActive(true);
        this.objRewardBorderUpgradable.SetActive(false);

        this.txtRewardCount.text = "+" + addition.ToString();

        this.txtRewardCurrentCount.text = currentGoldValue.ToString();
    }

    /// <summary>
    /// Seeds _currentPopCount with the start value so the first step pops only on a change. It
    /// keeps the count-up in _currentVCRoutine so the reveal loop can stop it.
    /// </summary>
    public System.Collections.IEnumerator GoldAdditionRoutine(int addition)
    {
        _currentPopCount = currentGoldValue;

        _currentVCRoutine = StartCoroutine(ValueChangeRoutine(currentGoldValue, endGoldValue, this.txtRewardCurrentCount, string.Empty, string.Empty, valueChangeDuration, OnGoldCountUpdated));
        yield return _currentVCRoutine;
    }

    public void OnGemCountUpdated(int currentValue)
    {
        if (_currentPopCount != currentValue)
        {
            animMain.Play("RewardBar_PopUp");
        }

        _currentPopCount = currentValue;
    }

    /// <summary>
    /// Works the same way as gold, using PlayerGems and LastGemIncrement, and writes into the same
    /// gold fields.
    /// </summary>
    public void InitializeInfoToGem(int addition)
    {
        currentGoldValue = C_PlayerManager.Instance.playerData.PlayerGems - C_PlayerManager.Instance.playerData.LastGemIncrement; // Get Initial Gem
        endGoldValue = C_PlayerManager.Instance.playerData.PlayerGems;

        this.imgRewardCardIcon.sprite = this.objRewardIconGem.GetComponent<Image>().sprite;

        this.txtRewardTitle.text = I2.Loc.ScriptLocalization.Get("Common/Currency/Gem");

        this.objRewardIconCoin.SetActive(false);
        this.objRewardIconGem.SetActive(true);

        this.objRewardBorderNormal.SetActive(true);
        this.objRewardBorderUpgradable.SetActive(false);

        this.txtRewardCount.text = "+" + addition.ToString();

        this.txtRewardCurrentCount.text = currentGoldValue.ToString();
    }

    public System.Collections.IEnumerator GemAdditionRoutine(int addition)
    {
        _currentPopCount = currentGoldValue;

        _currentVCRoutine = StartCoroutine(ValueChangeRoutine(currentGoldValue, endGoldValue, this.txtRewardCurrentCount, string.Empty, string.Empty, valueChangeDuration,OnGoldCountUpdated));
        yield return _currentVCRoutine;
    }

    /// <summary>
    /// Called on each count-up step. It switches to the upgradable card once the count reaches the
    /// requirement and back to normal below it, then pops the bar on a change.
    /// </summary>
    public void OnHeroCardCountUpdated(int currentValue)
    {
        if(currentValue >= _heroRequiredToUpgrade)
        {
            SetHeroCardState(false, currentValue);
        }
        else
        {
            SetHeroCardState(true, currentValue);
        }

        if (_currentPopCount != currentValue)
        {
            animMain.Play("RewardBar_PopUp");
        }

        _currentPopCount = currentValue;
    }

    /// <summary>
    /// When isNormal is true, it shows the normal icon, border and slider, sets the slider maximum
    /// to _heroRequiredToUpgrade, and animates the slider to heroCount if its integer value
    /// differs. When false, it shows the upgradable set and leaves the slider values alone.
    /// </summary>
    public void SetHeroCardState(bool isNormal,int heroCount)
    {
        if (isNormal)
        {
            objRewardIconHeroCardNormal.SetActive(true);
            this.objRewardBorderNormal.SetActive(true);

            objRewardIconHeroCardUpgradable.SetActive(false);
            this.objRewardBorderUpgradable.SetActive(false);

            this.sliderCurrentCountNormal.gameObject.SetActive(true);
            this.sliderCurrentCountUpgradable.gameObject.SetActive(false);

            this.sliderCurrentCountNormal.maxValue = _heroRequiredToUpgrade;

            if ((int)this.sliderCurrentCountNormal.value != heroCount)
            {
                SetSliderToValueInPart(this.sliderCurrentCountNormal, heroCount, valueChangeInterval);
            }
        }
        else
        {
            objRewardIconHeroCardUpgradable.SetActive(true);
            this.objRewardBorderUpgradable.SetActive(true);

            objRewardIconHeroCardNormal.SetActive(false);
            this.objRewardBorderNormal.SetActive(false);

            this.sliderCurrentCountUpgradable.gameObject.SetActive(true);
            this.sliderCurrentCountNormal.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the hero title, sprite and "x" count, plus the pre-reward progress as count/required.
    /// </summary>
    public void InitializeInfoToHeroCard(Hero heroReward, PD_HeroData heroData)
    {
        HeroStaticCardInfo info = D_AllStaticDatas.GetHeroCardInfo(heroReward.heroidget);

        this.txtRewardTitle.text = D_AllStaticDatas.GetHeroDataTranslation(heroReward.heroidget, 0);

        this.imgRewardCardIcon.sprite = info.heroSprite;

        this.txtRewardCount.text = "x" + heroReward.count.ToString();

        this.txtRewardCurrentCount.text = (heroData.heroCardCount - heroReward.count).ToString() + "/" + G_FormulaOne.CardRequiredToUpgrade(info.rarity, heroData.heroLevel).ToString();
    }

    /// <summary>
    /// Counts from the pre-reward count up to heroData.heroCardCount, with "/required" after each
    /// value so the text matches InitializeInfoToHeroCard.
    /// </summary>
    public System.Collections.IEnumerator HeroCardAdditionRoutine(Hero heroReward, PD_HeroData heroData)
    {
        HeroStaticCardInfo info = D_AllStaticDatas.GetHeroCardInfo(heroReward.heroidget);

        int currentCardCount = heroData.heroCardCount - heroReward.count;
        int endCardCount = currentCardCount + heroReward.count;

        _currentPopCount = currentCardCount;

        string postFix = "/" + G_FormulaOne.CardRequiredToUpgrade(info.rarity, heroData.heroLevel).ToString();

        _currentVCRoutine = StartCoroutine(ValueChangeRoutine(currentCardCount, endCardCount, this.txtRewardCurrentCount, string.Empty, postFix, valueChangeDuration, OnHeroCardCountUpdated));
        yield return _currentVCRoutine;
    }

    public void OnConsCardCountUpdated(int currentValue)
    {
        if (_currentPopCount != currentValue)
        {
            animMain.Play("RewardBar_PopUp");
        }

        _currentPopCount = currentValue;
    }

    /// <summary>
    /// Shows the pre-reward amount, since consumableAmount already includes this reward.
    /// </summary>
    public void InitializeInfoToConsumable(ConsumableGain consReward, PD_Consumables consData)
    {
        ConsumableStaticInfo info = D_AllStaticDatas.GetConsumableStaticInfo(consReward.consId);

        this.txtRewardTitle.text = D_AllStaticDatas.GetConsumableDataTranslation(consReward.consId, 0);

        this.imgRewardCardIcon.sprite = info.consumableSprite;

        this.txtRewardCount.text = "x" + consReward.count.ToString();

        this.txtRewardCurrentCount.text = (consData.GetInfo(consReward.consId).consumableAmount - consReward.count).ToString();
    }

    /// <summary>
    /// Counts from the pre-reward amount up to the current amount, with no suffix.
    /// </summary>
    public System.Collections.IEnumerator ConsCardAdditionRoutine(ConsumableGain consReward, PD_Consumables consData)
    {
        ConsumableStaticInfo info = D_AllStaticDatas.GetConsumableStaticInfo(consReward.consId);

        int currentCardCount = consData.GetInfo(consReward.consId).consumableAmount - consReward.count;
        int endCardCount = currentCardCount + consReward.count;

        _currentPopCount = currentCardCount;

        _currentVCRoutine = StartCoroutine(ValueChangeRoutine(currentCardCount, endCardCount, this.txtRewardCurrentCount, string.Empty, string.Empty, valueChangeDuration, OnConsCardCountUpdated));
        yield return _currentVCRoutine;
    }


    /// <summary>
    /// Plays the chest's open state and unsubscribes itself, so only the first tap during the intro
    /// skips the shake.
    /// </summary>
    public void CancelShake()
    {
        animChestObj.Play("EpicChest_GoOpen");

        OnCancellerClick -= CancelShake;
    }

    /// <summary>
    /// Releases a hero or consumable reveal step; the reveal loop clears the flag after each wait.
    /// </summary>
    public void OnCardVomitOut()
    {
        _nextCard = true;
    }

    /// <summary>
    /// Raises OnCardVomit, which releases whichever reveal step is waiting.
    /// </summary>
    public void OnCardOut()
    {
        if (OnCardVomit != null)
            OnCardVomit();
    }

    /// <summary>
    /// Raises OnCancellerClick for its current subscribers.
    /// </summary>
    public void OnCancellerClicked()
    {
        if (OnCancellerClick != null)
            OnCancellerClick();
    }

    public void OnChestClosingStart()
    {
        StartCoroutine(ClosingChestRoutine());
    }

    /// <summary>
    /// Closes the chest through ahWack, then waits for a final tap before the panel is destroyed.
    /// </summary>
    public void OnChestClosingEnd()
    {
        this.ahWack.CloseChest();

        StartCoroutine(CloseChestPanelRoutine());
    }

    /// <summary>
    /// Subscribes ToggleReady again, because the reveal removed it, and waits for one tap before
    /// playing DestroyThis.
    /// </summary>
    public System.Collections.IEnumerator CloseChestPanelRoutine()
    {
        OnCancellerClick += ToggleReady;

        this.skipButton.interactable = false;

        _ready = true;

        while (_ready)
        {
            yield return null;
        }

        this.CloseOpenChestPanel();

        yield break;
    }

    /// <summary>
    /// Enables the main animator and starts the reward reveal.
    /// </summary>
    public void OnChestInitialOpenDone()
    {
        this.animMain.enabled = true;

        this.blerp();
    }

    /// <summary>
    /// Hides the fake background and lets a tap skip the shake through CancelShake.
    /// </summary>
    public void OnChestInitialOpenStarting()
    {
        this.objBGFake.SetActive(false);

        OnCancellerClick += CancelShake;
    }

    public void OnChestInitialOpenRealDone()
    {
        this.animChestObj.gameObject.SetActive(true);

        this.animChestObj.Play("EpicChest_InitialOpen");
    }

    /// <summary>
    /// Tells the controller the opening is done and raises the tutorial event to advance a step.
    /// </summary>
    public void OnChestRealDone()
    {
        this.controllerOpenChest.OnChestOpenDone();

        Framework.Common.Event.EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");
    }

    /// <summary>
    /// Counter values 0 to 8 pick reward sounds 1 to 9, and higher values repeat sound 9. Nothing
    /// plays when Locator.AudioManager is null.
    /// </summary>
    private void PlayRewardSounds(int _counter)
    {
        if (null == Locator.AudioManager) return;

        switch (_counter)
        {
            case 0:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_1);
                break;
            case 1:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_2);
                break;
            case 2:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_3);
                break;
            case 3:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_4);
                break;
            case 4:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_5);
                break;
            case 5:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_6);
                break;
            case 6:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_7);
                break;
            case 7:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_8);
                break;
            case 8:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_9);
                break;
            default:
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Chest_Reward_9);
                break;
        }

        return;
    }
}
