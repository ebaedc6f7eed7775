/*
 * Maps game ids and UI states to I2 Localization term keys and applies them, either by setting a
 * term on a Localize component or by returning translated text through ScriptLocalization.Get.
 * Arrays filled in the inspector hold the term sets for each hero, consumable and dimension, and
 * every lookup scans them in order for the first matching id. One instance survives scene loads
 * and is reached through the static instance property. ToggleLanguage steps through I2's
 * languages, saves the choice to PlayerPrefs and fires RefreshUILang so listeners can redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using System;

public class C_LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its GameObject, so callers keep
    /// reaching the first manager.
    /// </summary>
    public static C_LocalizationManager instance { get; private set; }

    /// <summary>
    /// Recomputed from CurrentLanguage on every ToggleLanguage call, so its value between calls is
    /// not relied on.
    /// </summary>
    private int languageIndex;
    /// <summary>
    /// Filled in Start from I2; ToggleLanguage refills it if it is still empty when called before
    /// Start.
    /// </summary>
    private List<string> allLanguages = new List<string>();

    [Header("Hero Detail Panel")]
    [SerializeField] private HeroDetailLocalization[] allHeroDetailTerm;      
    /// <summary>
    /// Paired with inUseTerm by LocalizeGeneralUse: isUsing true picks the in-use label, false the
    /// use label.
    /// </summary>
    const string useTerm = "DeckPanel/HeroDetail/Use";
    const string inUseTerm = "DeckPanel/HeroDetail/InUse";

    [Header("Consumables Detail Panel")]
    [SerializeField] private ConsumableDetailLocalization[] allConsDetailTerm;

    [Header("Dimensions Detail Panel")]
    [SerializeField] private DimensionDetailLocalization[] allDimDetailTerm;

    // GENERAL
    const string onTerm = "Common/On";
    const string offTerm = "Common/Off";

    // SHOP PANEL
    const string heroHeaderTerm = "ShopPanel/Hero/Heroes";
    const string chestHeaderTerm = "ShopPanel/Chest/Chest";
    const string gemHeaderTerm = "ShopPanel/Gem/Gem";
    const string goldHeaderTerm = "ShopPanel/Gold/Gold";

    /// <summary>
    /// Expose the shop header term keys so other scripts can set them without repeating the
    /// strings.
    /// </summary>
    public string ShopHeroHeadTerm { get { return heroHeaderTerm; } }
    public string ShopChestHeadTerm { get { return chestHeaderTerm; } }
    public string ShopGemHeadTerm { get { return gemHeaderTerm; } }
    public string ShopGoldHeadTerm { get { return goldHeaderTerm; } } 
    
    // TOOLTIP
    const string playerExpTip = "Tooltip/Player/Exp";
    const string playerGoldTip = "Tooltip/Player/Gold";
    const string playerGemTip = "Tooltip/Player/Gem";
    const string playerTrophyTip = "Tooltip/Player/Trophy";
    const string playerSocialTip = "Tooltip/Player/SocialButton";

    const string shopTimerTerm = "ShopPanel/Hero/NewHeroIn";

    // DECK PANEL
    const string deckRarityCommonTerm = "DeckPanel/Common/Common";
    const string deckRarityRareTerm = "DeckPanel/Common/Rare";
    const string deckRarityEpicTerm = "DeckPanel/Common/Epic";

    // SETTING
    const string settingDisconnectTerm = "Social/Disconnected";
    const string settingConnectedTerm = "Social/Connected";
    
    // GOLD
    const string shopGoldConfirmTerm = "ShopPanel/Gold/Confirm";

    // LEVELLING
    const string cardLevelTerm = "DeckPanel/Level";
    const string expLevelTerm = "Common/Currency/Exp";

    // WATCH ADS
    const string watchAdsGetGemTerm = "ShopPanel/Ads/Confirm";

    //WIN / LOSE
    const string winBattleTerm = "BattleScreen/End/Victory";
    const string loseBattleTerm = "BattleScreen/End/Defeat";

    //FREE CHEST
    const string freeChestTerm = "PvpPanel/Free Chests";
    const string freeChestOpenTerm = "PvpPanel/Free Chests Open";

    /// <summary>
    /// Serializable so Unity shows these nested records in the inspector arrays; each record ties
    /// one id to its term keys.
    /// </summary>
    [Serializable]
    class HeroDetailLocalization
    {
        public HeroId heroId;
        public string heroNameTerm;
        public string heroDescTerm;
        public string heroAtkDesc;
        public string heroDefDesc;
    }
    
    [Serializable]
    class ConsumableDetailLocalization
    {
        public ConsumableType consumableId;
        public string consNameTerm;
        public string activationDescTerm;
        public string dmgPowDescTerm;
        public string aoeDescTerm;
        public string cooldownDescTerm;
        public string consumableDescTerm;
    }

    [Serializable]
    class DimensionDetailLocalization
    {
        public AreaId areaId;
        public string dimNameTerm;
        public string dimNumTerm;
    }

    /// <summary>
    /// Invoked at the end of every ToggleLanguage call, even when the language was not switched;
    /// the null check lets it run with no subscribers.
    /// </summary>
    public Action RefreshUILang;

    private void Awake()
    {
        // The first instance claims the singleton; a later one removes its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // Keeps the lookup arrays and language state alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        InitAllAvailableLanguage();
    }

    void InitAllAvailableLanguage()
    {
        // Replaces the list with I2's language names; ToggleLanguage cycles in this order.
        allLanguages = LocalizationManager.GetAllLanguages();
    }

    public void LocalizeGeneralOn(Localize _localizeInst)
    {
        // Passing null leaves the secondary term unset.
        _localizeInst.SetTerm(onTerm, null);
    }

    public void LocalizeGeneralOff(Localize _localizeInst)
    {
        _localizeInst.SetTerm(offTerm, null);
    }
    
    public void LocalizeGeneralUse(Localize _localizeInst, bool isUsing)
    {
        if (isUsing)
        {
            _localizeInst.SetTerm(inUseTerm);
        }
        else
        {
            _localizeInst.SetTerm(useTerm);
        }
    }

    /// <summary>
    /// Helper for callers that already hold a term key.
    /// </summary>
    public void SetLocalizationTerm(Localize _locInst, string _locTerm)
    {
        _locInst.SetTerm(_locTerm, null);
    }
    
    /// <summary>
    /// Sets the four text fields from the first allHeroDetailTerm entry whose heroId matches, then
    /// the rarity label from the shared rarity terms. If no entry matches, nothing changes and
    /// nothing is logged; a rarity other than COMMON, RARE or EPIC leaves the rarity label as it
    /// was.
    /// </summary>
    public void LocalizeHeroDetails(HeroStaticCardInfo _heroInfo, Localize _heroRarityInst,
        Localize _heroNameInst, Localize _heroDescInst, Localize _atkDescInst, Localize _defDescInst)
    {
        for (int i = 0; i < allHeroDetailTerm.Length; i++)
        {
            if(allHeroDetailTerm[i].heroId == _heroInfo.heroId)
            {
                _heroNameInst.SetTerm(allHeroDetailTerm[i].heroNameTerm, null);
                _heroDescInst.SetTerm(allHeroDetailTerm[i].heroDescTerm, null);
                _atkDescInst.SetTerm(allHeroDetailTerm[i].heroAtkDesc, null);
                _defDescInst.SetTerm(allHeroDetailTerm[i].heroDefDesc, null);

                switch (_heroInfo.rarity)
                {
                    case HeroRarity.COMMON:
                        _heroRarityInst.SetTerm(deckRarityCommonTerm, null);
                        break;
                    case HeroRarity.RARE:
                        _heroRarityInst.SetTerm(deckRarityRareTerm, null);
                        break;

                    case HeroRarity.EPIC:
                        _heroRarityInst.SetTerm(deckRarityEpicTerm, null);
                        break;
                }

                // Stops at the first match, so duplicate entries later in the array are ignored.
                return;
            }
        }
    }

    /// <summary>
    /// Same lookup as LocalizeHeroDetails but sets only the name; no match leaves the text
    /// unchanged without a warning.
    /// </summary>
    public void LocalizeHeroName(HeroId _heroId, Localize _heroNameInst)
    {
        for (int i = 0; i < allHeroDetailTerm.Length; i++)
        {
            if (allHeroDetailTerm[i].heroId == _heroId)
            {
                _heroNameInst.SetTerm(allHeroDetailTerm[i].heroNameTerm, null);
                return;
            }
        }
    }

    /// <summary>
    /// Returns text for the current language instead of binding a Localize, so callers must fetch
    /// it again after a language change; the other string getters below work the same way.
    /// </summary>
    public string LocalizeShopTimer()
    {
        string term = shopTimerTerm;
        return ScriptLocalization.Get(term);
    }

    /// <summary>
    /// An unlisted tooltip type leaves the text unchanged and only logs a warning.
    /// </summary>
    public void LocalizeTooltip(Localize _toolTipText, TooltipObject _type)
    {
        switch(_type)
        {
            case TooltipObject.PLAYER_EXP:
                _toolTipText.SetTerm(playerExpTip, null);
                break;
            case TooltipObject.PLAYER_GOLD:
                _toolTipText.SetTerm(playerGoldTip, null);
                break;
            case TooltipObject.PLAYER_GEM:
                _toolTipText.SetTerm(playerGemTip, null);
                break;
            case TooltipObject.PLAYER_TROPHY:
                _toolTipText.SetTerm(playerTrophyTip, null);
                break;
            case TooltipObject.SOCIAL_BUTTON:
                _toolTipText.SetTerm(playerSocialTip, null);
                break;
            default:
                Debug.LogWarning("No tooltip localization set...please set it up here..");
                break;
        }
    }

    /// <summary>
    /// Returns the translated cooldown text of the first matching consumable; an unknown id logs a
    /// warning and returns null, so callers must handle null.
    /// </summary>
    public string LocalizeConsumableCooldown(ConsumableType _consId)
    {
        for (int i = 0; i < allConsDetailTerm.Length; i++)
        {
            if (allConsDetailTerm[i].consumableId == _consId)
            {
                string term = allConsDetailTerm[i].cooldownDescTerm;
                return ScriptLocalization.Get(term);
            }
        }

        Debug.LogWarning("No consumable Id found");
        return null;
    }

    public string GetLocalizeLevel()
    {
        string term = cardLevelTerm;
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeExp()
    {
        string term = expLevelTerm;
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeWatchAdsConfirm()
    {
        string term = watchAdsGetGemTerm;
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeFreeChest()
    {
        string term = freeChestTerm;
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeFreeChestOpen()
    {
        string term = freeChestOpenTerm;
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeShopGoldConfirm()
    {
        string term = shopGoldConfirmTerm;
        return ScriptLocalization.Get(term);
    }

    /// <summary>
    /// Time unit labels; their keys are written inline rather than kept as constants.
    /// </summary>
    public string GetLocalizeHour()
    {
        string term = "Common/Time/Hr";
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeMinute()
    {
        string term = "Common/Time/Min";
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeSecond()
    {
        string term = "Common/Time/Sec";
        return ScriptLocalization.Get(term);
    }

    public string GetBattleEndAvailable()
    {
        string term = "BattleScreen/End/Available";
        return ScriptLocalization.Get(term);
    }

    /// <summary>
    /// Builds the key from the given string, e.g. "Knight" gives "Hero/Knight/HeroName"; it does
    /// not consult allHeroDetailTerm, so the term must follow this path pattern.
    /// </summary>
    public string GetLocalizeHeroName(string hero)
    {
        string term = "Hero/" + hero + "/HeroName";
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeEvent()
    {
        string term = "BottomPanel/Event";
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeEventTimer()
    {
        string term = "EventPanel/End";
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeEventTier()
    {
        string term = "EventPanel/Tier";
        return ScriptLocalization.Get(term);
    }

    /// <summary>
    /// Key comes from eventId, e.g. "summer" gives "EventPanel/Name/summer";
    /// GetLocalizeEventDescription uses the same pattern under "EventPanel/Desc/".
    /// </summary>
    public string GetLocalizeEventName(string eventId)
    {
        string term = "EventPanel/Name/" + eventId;
        return ScriptLocalization.Get(term);
    }

    public string GetLocalizeEventDescription(string eventId)
    {
        string term = "EventPanel/Desc/" + eventId;
        return ScriptLocalization.Get(term);
    }

    /// <summary>
    /// Sets name and number from the first matching allDimDetailTerm entry; unlike
    /// LocalizeDimensionName, a missing area logs a warning.
    /// </summary>
    public void LocalizeDimensions(AreaId _areaId, Localize _dimNameInst,
        Localize _dimNumInst)
    {
        for (int i = 0; i < allDimDetailTerm.Length; i++)
        {
            if (allDimDetailTerm[i].areaId == _areaId)
            {
                _dimNameInst.SetTerm(allDimDetailTerm[i].dimNameTerm, null);
                _dimNumInst.SetTerm(allDimDetailTerm[i].dimNumTerm, null);
                return;
            }
        }

        Debug.LogWarning("No dimenstion to localize...please insert the dimension localize data in 'allDimDetailTerm' ");
    }

    public void LocalizeDimensionName(AreaId _areaId, Localize _dimNameInst)
    {
        for (int i = 0; i < allDimDetailTerm.Length; i++)
        {
            if (allDimDetailTerm[i].areaId == _areaId)
            {
                _dimNameInst.SetTerm(allDimDetailTerm[i].dimNameTerm, null);
                return;
            }
        }
    }

    /// <summary>
    /// Same first-match lookup as the hero version, keyed on _consInfo.type, filling six text
    /// fields plus rarity. A missing id changes nothing silently, while an unknown rarity still
    /// sets the six fields and only warns.
    /// </summary>
    public void LocalizeConsumables(ConsumableStaticInfo _consInfo, Localize _nameLoc, 
        Localize _rarityLoc, Localize _activationLoc, Localize _dmgPowLoc, Localize _aoeLoc,
        Localize _cooldownLoc, Localize _descLoc)
    {
        for (int i = 0; i < allConsDetailTerm.Length; i++)
        {
            if(allConsDetailTerm[i].consumableId == _consInfo.type)
            {
                _nameLoc.SetTerm(allConsDetailTerm[i].consNameTerm, null);
                _activationLoc.SetTerm(allConsDetailTerm[i].activationDescTerm, null);
                _dmgPowLoc.SetTerm(allConsDetailTerm[i].dmgPowDescTerm, null);
                _aoeLoc.SetTerm(allConsDetailTerm[i].aoeDescTerm, null);
                _cooldownLoc.SetTerm(allConsDetailTerm[i].cooldownDescTerm, null);
                _descLoc.SetTerm(allConsDetailTerm[i].consumableDescTerm, null);

                switch (_consInfo.rarity)
                {
                    case ConsumableRarity.COMMON:
                        _rarityLoc.SetTerm(deckRarityCommonTerm, null);
                        break;
                    case ConsumableRarity.RARE:
                        _rarityLoc.SetTerm(deckRarityRareTerm, null);
                        break;
                    case ConsumableRarity.EPIC:
                        _rarityLoc.SetTerm(deckRarityEpicTerm, null);
                        break;
                    default:
                        Debug.LogWarning("Consumable rarity for localization not found. Please set it here...");
                        break;
                }

                return;
            }
        }
    }

    /// <summary>
    /// Only SOCIAL_LOGIN shows connected; guest and any other login type show disconnected.
    /// </summary>
    public void LocalizeSettingSocialStatus(Localize _socialStatusInst, LoginType _loginType)
    {
        switch (_loginType)
        {
            case LoginType.GUEST_LOGIN:
                _socialStatusInst.SetTerm(settingDisconnectTerm);
                break;
            case LoginType.SOCIAL_LOGIN:
                _socialStatusInst.SetTerm(settingConnectedTerm);
                break;
            default:
                _socialStatusInst.SetTerm(settingDisconnectTerm);
                break;
        }
    }

    public void LocalizeWinLose(Localize locInst, bool isWin)
    {
        if (isWin)
        {
            locInst.SetTerm(winBattleTerm);
        }
        else
        {
            locInst.SetTerm(loseBattleTerm);
        }
    }    

    /// <summary>
    /// Steps to the next language. With [English, Thai, French], current Thai is index 1, so it
    /// moves to 2, French; current French gives (2+1)%3 = 0, English. If the current language is
    /// not in the list, the index becomes 0, the first language.
    /// </summary>
    public void ToggleLanguage()
    {
        // Covers a call made before Start has filled the list.
        if(allLanguages.Count <= 0)
        {
            InitAllAvailableLanguage();
        }

        languageIndex = allLanguages.IndexOf(LocalizationManager.CurrentLanguage);
        if (languageIndex < 0)
        {
            languageIndex = 0;
        }
        else
        {
            languageIndex = (languageIndex + 1) % allLanguages.Count;
        }
        // Applies and saves the language only if I2 confirms it exists; the choice is stored in
        // PlayerPrefs under "selectedLanguage".
        if (LocalizationManager.HasLanguage(allLanguages[languageIndex]))
        {
            LocalizationManager.CurrentLanguage = allLanguages[languageIndex];
            PlayerPrefs.SetString("selectedLanguage", allLanguages[languageIndex]);
        }

        if (RefreshUILang != null)
        {
            RefreshUILang();
        }
    }

}
