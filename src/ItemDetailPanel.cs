/*
 * Fills a reusable pop-up with the details of one consumable item. Awake looks up the image, the
 * texts and the four effect rows by child path. SetParams takes a ConsumableStaticInfo as its
 * first argument and writes the name, picture and description. It then turns each effect row on or
 * off from the item's flags and hands the Localize components to the localization manager. Escape
 * and the X button close the panel and signal that a pop-up has closed.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ItemDetailPanel : PopUpPanel
{
    private Button XButton;
    private Image itemImage;
    private Text Name;
    [Header("References")]
    public Text rarity;
    private Text DescriptionText;
    private GameObject ActivationGO;
    private Text ActivationDescription;
    private GameObject DamagePowerGO;
    private Text DamagePowerDescription;
    private GameObject AreaOfEffectGO;
    private Text AreaOfEffectDescription;
    private GameObject DurationGO;
    private Text DurationDescription;

    [SerializeField]
    private Text coolDownTxt;

    [SerializeField]
    private Localize nameLocInst;
    [SerializeField]
    private Localize rarityLocInst;
    [SerializeField]
    private Localize activationDescLocInst;
    [SerializeField]
    private Localize dmgPowDescLocInst;
    [SerializeField]
    private Localize aoeDescLocInst;
    [SerializeField]
    private Localize coolDownLocInst;
    [SerializeField]
    private Localize descLocInst;

    public override void SetParams(params object[] args)
    {
        // args[0] must be a ConsumableStaticInfo; the cast throws for any other type.
        ConsumableStaticInfo itemInfo = (ConsumableStaticInfo)args[0];

        // Set Picture Of Item
        itemImage.sprite = itemInfo.consumableSprite;
        // Set Name Of Item
        Name.text = itemInfo.consumableName;
        // Set Description Text
        DescriptionText.text = itemInfo.description;

        // All four rows are switched back on first because the panel is reused; otherwise a row
        // hidden for a previous item would stay hidden for the next one.
        ActivationGO.SetActive(true);
        DamagePowerGO.SetActive(true);
        AreaOfEffectGO.SetActive(true);
        DurationGO.SetActive(true);

        // A row whose flag is false is hidden, and its text is left as it was.
        if (itemInfo.isActivation)
        {
            ActivationDescription.text = itemInfo.activation;
        }
        else
        {
            ActivationGO.SetActive(false);
        }
        if (itemInfo.isDamagePower)
        {
            DamagePowerDescription.text = itemInfo.damagePower;
        }
        else
        {
            DamagePowerGO.SetActive(false);;
        }
        if (itemInfo.isAreaOfEffect)
        {
            AreaOfEffectDescription.text = itemInfo.areaOfEffect;;
        }
        else
        {
            AreaOfEffectGO.SetActive(false);
        }
        if (itemInfo.isDuration)
        {
            DurationDescription.text = itemInfo.duration;
        }
        else
        {
            DurationGO.SetActive(false);
        }

        // Localize this panel
        C_LocalizationManager.instance.LocalizeConsumables(itemInfo, nameLocInst, rarityLocInst, activationDescLocInst, 
            dmgPowDescLocInst, aoeDescLocInst, coolDownLocInst, descLocInst);

        // The localized cooldown string is used as a format pattern, and the item's cooldown value
        // fills its placeholder.
        coolDownTxt.text = string.Format(C_LocalizationManager.instance.LocalizeConsumableCooldown(itemInfo.type), itemInfo.cooldown);
    }

    void Awake()
    {
        XButton = transform.GetComponent<Button>("Panel/XButton");
        XButton.onClick.AddListener(OnXButton);

        itemImage = transform.GetComponent<Image>("Panel/Item/Image/Image");
        Name = transform.GetComponent<Text>("Name/Text");
        DescriptionText = transform.GetComponent<Text>("Panel/DescriptionPart/DescriptionText");
        ActivationGO = transform.Find("Effects/Activation").gameObject;
        // Each Description text is looked up under its own row object, after that row is found
        // with Transform.Find, so the row names and the child name must match the prefab
        // hierarchy.
        ActivationDescription = ActivationGO.transform.GetComponent<Text>("Description");
        DamagePowerGO = transform.Find("Effects/DamagePower").gameObject;
        DamagePowerDescription = DamagePowerGO.transform.GetComponent<Text>("Description");
        AreaOfEffectGO = transform.Find("Effects/AreaOfEffect").gameObject;
        AreaOfEffectDescription = AreaOfEffectGO.transform.GetComponent<Text>("Description");
        DurationGO = transform.Find("Effects/Duration").gameObject;
        DurationDescription = DurationGO.transform.GetComponent<Text>("Description");
    }
    void Update()
    {
        // Escape takes the same path as the X button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }
    }

    private void OnXButton()
    {
        // Closing also triggers PanelEvent.OnOpenPopUpPanel with false, the same event the other
        // pop-ups send when they close.
        Locator.UIManager.ClosePanel(GetType());
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", false);
        Locator.AudioManager?.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
    }
}
