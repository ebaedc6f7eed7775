/*
 * Shows one consumable's icon and owned count, and opens or closes a description box beside it on
 * click. Awake subscribes to ProfilePanel's static refreshConsUI and refreshConsAmount delegates
 * and OnDestroy removes them, so every live instance answers each broadcast. Opening a description
 * first raises refreshConsUI, which makes every subscribed item, this one included, hide its box
 * and glow; this item then reopens its own. InitializeCons must run before the first click or
 * broadcast, since DisableUI and the click use the box it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class S_Cons_MainMenu : MonoBehaviour, IPointerClickHandler
{
    private string _consDescription;

    private int _amountHave;

    private bool _isShowDes = false;

    private ConsumableType _consType;

    private GameObject _glowEffect;
    private GameObject _descriptionBox;

    private Text _descText;
    private Image _consImage;
    private Text _consAmount;

    /// <summary>
    /// Half-transparent black tint that dims the icon while the amount is negative.
    /// </summary>
    private Color alphaTransparent = new Color(0, 0, 0, 0.5f);

    void Awake()
    {
        _consImage = transform.Find("Cons_Image").GetComponent<Image>();
        _consAmount = transform.Find("Text_Count").GetComponent<Text>();
        _glowEffect = transform.Find("Glow_Effect").gameObject;
        ProfilePanel.refreshConsUI += DisableUI;
        ProfilePanel.refreshConsAmount += RefreshConsAmount;
    }

    void OnDestroy()
    {
        ProfilePanel.refreshConsUI -= DisableUI;
        ProfilePanel.refreshConsAmount -= RefreshConsAmount;
    }

    public void InitializeCons(ConsumableStaticInfo consInfo, GameObject descBox)
    {
        _consImage.sprite = consInfo.consumableSprite;
        _amountHave = C_PlayerManager.Instance.GetConsumablesAmount(consInfo.type);
        _consType = consInfo.type;
        _consAmount.text = _amountHave.ToString();
        _descriptionBox = descBox;
        _descText = _descriptionBox.transform.Find("Text").GetComponent<Text>();
        _consDescription = "<i><b>" + consInfo.consumableName + "</b></i>\n" + consInfo.description;

        // A negative amount dims the icon and hides the count. RefreshConsAmount undoes this once
        // the amount becomes zero or more.
        if (_amountHave < 0)
        {
            _consImage.color = alphaTransparent;
            _consAmount.enabled = false;
        }
    }

    private void RefreshConsAmount()
    {
        _amountHave = C_PlayerManager.Instance.GetConsumablesAmount(_consType);

        // A negative amount leaves the dimmed look and the old count text as they were.
        if (_amountHave >= 0)
        {
            _consImage.color = Color.white;
            _consAmount.enabled = true;
            _consAmount.text = _amountHave.ToString();
        }

        // Every refresh also triggers the main menu's player UI refresh, passing false, whether or
        // not the amount changed.
        if (MainMenuPanel.RefreshPlayerUI != null)
        {
            MainMenuPanel.RefreshPlayerUI(false);
        }
    }

    private void DisableUI()
    {
        _isShowDes = false;
        _descriptionBox.SetActive(false);
        _glowEffect.SetActive(false);
}

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isShowDes)
        {
            DisableUI();
        }
        else
        {
            if (ProfilePanel.refreshConsUI != null)
            {
                ProfilePanel.refreshConsUI();
            }

            _descriptionBox.SetActive(true);
            // On each open the box is moved onto this item's position and its text is replaced
            // with this item's name and description.
            _descriptionBox.transform.position = transform.position;
            _descText.text = _consDescription;
            _glowEffect.SetActive(true);

            _isShowDes = true;
        }
    }
}
