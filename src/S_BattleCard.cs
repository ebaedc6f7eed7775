/*
 * Drives one hero card in the player's hand. It shows the card art and cost, tracks whether
 * current energy pays for it, and turns a press, or a drop onto the player's own platform, into a
 * play. Initialize links the tower control and InitCard sets cardInfo; both should run before the
 * card is enabled or pressed, since most members read cardInfo. The draw animation brackets
 * availability: OnCardDrawn clears _cardReady, OnCardDrawEnd sets it again and checks energy, and
 * OnEnergyValueChanged keeps the energy state current after that. A comeback makes the card free
 * until it is next drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework.Common.Event;

public class S_BattleCard : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// _locked comes from SetCardLockedState and _cardReady from the draw cycle; together they gate
	/// CardInteractable. _cardAvailable records the last energy check, so the animator is only
	/// touched when that result changes.
	/// </summary>
	private bool _locked;
	private bool _cardReady;
	private bool _cardAvailable;
	private bool _comebackCard;
	/// <summary>
	/// Set on draw and cleared by an accepted press; OnEndDrag uses it to replay a press that
	/// arrived while the card was not interactable.
	/// </summary>
	private bool _prevUnavailable;

	private Vector3 originPosition;

	private C_TowerControl_Player _towerControl;

	[SerializeField]
	private Image _imgFullColor;

	[SerializeField]
	private Image _imgGrayUnfill;

	[SerializeField]
	private Image _imgHighlight;

	[SerializeField]
	private Image _imgGrayScale;

	[SerializeField]
	private Image _imgEnergyCost;

	[SerializeField]
	private Text energyCostText;

	public int towerId;

	public Animator anim;

	public HeroCard cardInfo;

	/// <summary>
	/// Holds the real cost while a comeback shows zero, so OnCardDrawn can put it back.
	/// </summary>
	public int energyCost;

	public bool isZeroCost;

	[Header("Animator Bool")]
	public bool cardDrawn;

	private bool _draggable = true;

	/// <summary>
	/// -1 means the card is not in a hand slot, as CardActive reads it.
	/// </summary>
	public int handId = -1;

	public bool CardActive
	{
		get
		{
			return handId >= 0;
		}
	}

	public bool CardInteractable
	{
		get
		{
			return _cardReady && !_locked;
		}
	}

	public System.EventHandler OnCardPressed;

	void OnEnable()
	{
		// Reads cardInfo, so the card must already be set up whenever it is enabled.
		comebackActivatedPostCheckingFunc();
	}

	void Awake()
	{
		anim = GetComponent<Animator>();
	}

	// Use this for initialization
	public void Initialize(int towerId, C_TowerControl_Player towerControl)
	{
		this.towerId = towerId;

		_towerControl = towerControl;
	}

	public void InitCard(HeroCard hero)
	{
		cardInfo = hero;

		Sprite cardSprite = D_AllStaticDatas.GetHeroCardInfo(cardInfo.heroId).heroSprite;
		_imgGrayScale.sprite = cardSprite;
		energyCostText.text = cardInfo.energyCost.ToString();
		_imgEnergyCost.sprite = D_AllStaticDatas.GetHeroCardInfo(cardInfo.heroId).energyFrame;

		_imgFullColor.sprite = cardSprite;
		_imgGrayUnfill.sprite = cardSprite;
	}

	public void SetCardLockedState(bool value)
	{
		_locked = value;
	}

	public void SetDraggableState(bool value)
	{
		_draggable = value;
	}

	void comebackActivatedPostCheckingFunc()
	{
		// A card that costs energy starts out unavailable with its color image hidden, until an
		// energy update or the end of a draw checks it again.
		if(!isZeroCost && cardInfo.energyCost > 0)
		{
			if(anim.isInitialized)
			{
				anim.SetBool("EnergyEnough", false);
			}

			_cardAvailable = false;

			_imgFullColor.enabled = false;

		}
	}

	public void OnComebackActivated()
	{
		_comebackCard = true;

		// We need to save the energy cost, but we want to set to 0.
		// The reason why we have two values is because the cardInfo.energyCost
		// Is for energy display, and isZeroCost is the actual value referred.
		energyCost = cardInfo.energyCost;

		// The energy checks in this class compare against cardInfo.energyCost, so setting it to 0
		// is what lets the card be played without energy.
		cardInfo.energyCost = 0;
		energyCostText.text = "0";

		isZeroCost = true;
	}

	public void OnCardDrawn()
	{
		anim.SetBool("CardDrawn", true);
		_cardReady = false;
		_prevUnavailable = true;

		// Puts the saved cost back, so the zero cost lasts only until this card is drawn.
		if(_comebackCard)
		{
			_comebackCard = false;
			cardInfo.energyCost = energyCost;
			energyCostText.text = cardInfo.energyCost.ToString();
		}

	}

	public void OnCardDrawEnd()
	{
		anim.SetBool("CardDrawn", false);
		_cardReady = true;

		// A zero-cost card always counts as affordable.
		if(cardInfo.energyCost == 0 || _towerControl.CurrentEnergyCount >= cardInfo.energyCost)
		{ anim.SetBool("EnergyEnough", true);

			anim.Play("EnergyEnoughLoop");

			_cardAvailable = true;

			_imgFullColor.enabled = true;
		}
		else
		{
			anim.SetBool("EnergyEnough", false);
			_cardAvailable = false;

			_imgFullColor.enabled = false;
		}

	}

	public void OnEnergyValueChanged(object sender, EnergyState info)
	{
		if(cardInfo.energyCost == 0 || (int)info.Value >= cardInfo.energyCost)
		{
			_imgGrayUnfill.fillAmount = 1;

			// Only a change of state touches the animator and the image, so repeated updates with
			// enough energy do nothing more.
			if(!_cardAvailable)
			{
				if(anim.isInitialized)
				{
					anim.SetBool("EnergyEnough", true);
				}

				_cardAvailable = true;

				_imgFullColor.enabled = true;
			}

		}
		else
		{
			// The int cast truncates energy: 2.7 energy against a cost of 5 gives a fill of 2 / 5
			// = 0.4.
			_imgGrayUnfill.fillAmount = (float)(int)info.Value / cardInfo.energyCost;

			if(_cardAvailable)
			{
				if(anim.isInitialized)
				{
					anim.SetBool("EnergyEnough", false);
				}

				_cardAvailable = false;

				_imgFullColor.enabled = false;
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		originPosition = this.transform.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if(!CardInteractable || !_draggable)
			return;

		this.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Replays a press that OnPointerDown rejected earlier, now that the card can be played.
		if(_prevUnavailable && CardInteractable && _draggable)
		{
			OnPointerDown(eventData);
		}

		if(!CardInteractable || !_draggable)
			return;


		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		// A zero-length ray at the pointer's world position acts as a point test for the 2D
		// collider under the drop.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, 
			Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, 0f);

		if (hit.collider != null && hit.transform.tag == "BattlePlatform")
		{ 
			S_BattlePlatform platformTarget = hit.transform.GetComponent<S_BattlePlatform>();

			// Drops on another tower's platform are ignored. Unless the early return above was
			// taken, the card goes back to originPosition either way.
			if(platformTarget.towerId == towerId)
			{
				platformTarget.TryPlaceHero();

			}
		}

		this.transform.position = originPosition;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(!CardInteractable)
			return;

		_prevUnavailable = false;

		// Sends the current cost, which is 0 during a comeback.
		EventDispatcher.TriggerEvent<int>("TowerControllerPlayerEvent.OnBattleCardPressed", cardInfo.energyCost);

		_towerControl.OnBattleCardPressed(this);

		if(OnCardPressed != null)
			OnCardPressed(this, null);

        C_GameManager.Instance.ButtonSFX();
    }
}
