/*
 * Represents one hero slot on a tower: it tracks whether the slot is locked, which unit stands on
 * it and whether it is currently offered for hero placement. Initialize must run first to wire the
 * platform to its tower and cache the animator. InitPlatform and OnUnitLeavePlatform then attach
 * and detach a unit, subscribing to and unsubscribing from its special-ammo event. That event
 * drives the indicator's fill bar and, at full ammo, the ready animation, bubble and sounds, and
 * under auto skill an immediate special. Clicks go either to the tower control for placement or to
 * the unit itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class S_BattlePlatform : MonoBehaviour
{
    [Header("References")]
    public S_BattlePlatformIndicator platformIndicator;
    public S_PlatformSelectionActive selectionActive;
    public Animator specialReadyAnim;
    public GameObject invulShield;

    public int towerId;
    public int platformId;
    public GameObject platformLock;
    /// <summary>
    /// Set only through SetPlatformLockedState; while true, selection cannot be switched on and
    /// TryPlaceHero refuses the press.
    /// </summary>
    private bool _locked;
    public UnitBattleRole platformRole;

    /// <summary>
    /// Gates TryPlaceHero; true only while selection is on and the platform was unlocked when it
    /// was switched on.
    /// </summary>
    private bool _selectionActive;
    /// <summary>
    /// Last requested selection state and arrow hero type, kept so OnUnitLeavePlatform can reapply
    /// them; a request refused because the platform is locked is not recorded.
    /// </summary>
    private bool _selectionCurrentState;
    private HeroType? _selectionCurrentHeroType;

    private S_Unit _unit;
    private Animator _anim;
    
    private C_Tower _controllerTower;
    private C_TowerControl_Player _towerControl;

    public bool PlatformAvailable => !_locked;
    public S_Unit Unit => _unit;
    public bool UnitExists => _unit != null;

    private void OnMouseDown()
    {
        // A press during selection is consumed by placement; only otherwise does it reach the unit
        // standing here, if any.
        if (!TryPlaceHero())
        {
            if (_unit != null)
            {
                _unit.OnPlatformPressed();
            }
        }
    }

    public void Initialize(int platformId, int towerId, C_Tower controllerTower, C_TowerControl_Player towerControl)
    {
        this.platformId = platformId;
        _towerControl = towerControl;
        _controllerTower = controllerTower;
        this.towerId = towerId;
        // Caches the animator and lets the indicator capture its starting glow sprite, so this
        // call must come before InitPlatform and the indicator calls.
        _anim = GetComponent<Animator>();

        platformIndicator.Initialize();
    }

    /// <summary>
    /// Subscribes to the unit's special-ammo event; OnUnitLeavePlatform removes the handler again.
    /// </summary>
    public void InitPlatform(S_Unit unit)
    {
        _unit = unit;
        _unit.OnUnitGainSpecialAmmo += OnHeroGainSpecialAmmo;

        Color platformColor = D_AllStaticDatas.GetColorByHeroType(_unit.heroType);

        platformIndicator.OnUnitEnterPlatform(_unit.heroType);
        SetPlatformColor(platformColor);
        AddSoundsHeroPanel();
        // Reparents the ready animation onto the unit, keeping its world position, so it follows
        // the unit until OnUnitLeavePlatform moves it back.
        specialReadyAnim.transform.SetParent(_unit.transform, true);
        _unit.objectSpecialReadyUnitBubble.SetActive(false);

        // Clears any pending selection once the slot is filled.
        SetPlatformSelectionActive(false);
    }

    public void SetPlatformSelectionActive(bool value, HeroType? platformTargetColor = null)
    {
        if (value)
        {
            if (!PlatformAvailable)
                return;

            _selectionActive = true;

            if (platformTargetColor.HasValue)
            {
                selectionActive.SetArrowColor(D_AllStaticDatas.GetColorByHeroType(platformTargetColor.Value));
            }

            // UnitExists picks the replace icon instead of the arrow when the platform already
            // holds a unit.
            selectionActive.SetStateActive(true, UnitExists);
        }
        else
        {
            _selectionActive = false;
            selectionActive.SetStateActive(false, UnitExists);
        }

        _selectionCurrentState = value;
        _selectionCurrentHeroType = platformTargetColor;
    }

    public void SetPlatformColor(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }
    public void SetPlatformLockedState(bool value)
    {
        _locked = value;

        if (_locked)
        {
            platformLock.SetActive(true);
        }
        else
        {
            platformLock.SetActive(false);
        }
    }

    public bool TryPlaceHero()
    {
        // Returns true whenever selection is on and the platform is unlocked, even with no tower
        // control to notify, so OnMouseDown does not forward the press to the unit.
        if(_selectionActive && PlatformAvailable)
        {
            if (_towerControl != null)
            {
                _towerControl.OnPlatformPressedDuringSelection(this);
            }

            return true;
        }

        return false;
    }

    public void DeactivateSpecialReadyVisual()
    {
        // Skips the animator parameter while its controller is not yet initialized; the fill bar
        // is reset either way.
        if (specialReadyAnim.isInitialized)
        {
            specialReadyAnim.SetBool("SpecialReady", false);
        }
        platformIndicator.ResetBarValue();
    }

    public void ShowInvulShieldVisual(bool _val)
    {
        // Acts only on a change of visibility; the shield's child sprite takes the current unit's
        // hero color, so a unit must be present when the shield is shown.
        if (invulShield.activeSelf != _val)
        {
            invulShield.SetActive(_val);
            if (_val)
                invulShield.transform.Find("ArmorSprite").GetComponent<SpriteRenderer>().color = D_AllStaticDatas.GetColorByHeroType(_unit.heroType);
        }
    }

    public void OnUnitLeavePlatform()
    {
        // Unsubscribing before clearing the reference stops a departed unit from driving this
        // platform's bar.
        if (_unit != null)
            _unit.OnUnitGainSpecialAmmo -= OnHeroGainSpecialAmmo;
        _unit = null;

        SetPlatformColor(Color.white);

        platformIndicator.OnUnitLeavePlatform();

        DeactivateSpecialReadyVisual();
        specialReadyAnim.gameObject.SetActive(false);
        specialReadyAnim.transform.SetParent(transform, true);

        // Reapplies the remembered selection so its visuals switch from the replace icon to the
        // arrow now that the platform is empty.
        SetPlatformSelectionActive(_selectionCurrentState, _selectionCurrentHeroType);
    }

    public void OnHeroGainSpecialAmmo(object sender, SpecialBulletState state)
    {
        // Fill fraction is count over maximum, e.g. 2 of 4 gives 0.5, which the indicator then
        // animates toward.
        platformIndicator.SetBarValue((float)state.count / (int)state.specialMaxAmmo);

        if (specialReadyAnim != null)
        {
            if ((int)state.count == (int)state.specialMaxAmmo)
            {
                // The ready animation and its SpecialReady flag start only once per full charge;
                // with auto skill on, the special fires at once and the animation is hidden after
                // half a second.
                if (!specialReadyAnim.gameObject.activeSelf)
                {
                    specialReadyAnim.gameObject.SetActive(true);
                    if (!specialReadyAnim.GetBool("SpecialReady"))
                    {
                        specialReadyAnim.SetBool("SpecialReady", true);
                        if (C_GameManager.Instance.AutoSkillActive)
                        {
                            _unit.ActivateSpecial(true);
                            StartCoroutine(DisableReadyAnim());
                        }
                    }
                }

                // The unit's bubble acts as a once-per-charge guard for the generic and
                // hero-specific ready sounds.
                if (_unit.objectSpecialReadyUnitBubble != null && !_unit.objectSpecialReadyUnitBubble.activeSelf)
                {
                    _unit.objectSpecialReadyUnitBubble.SetActive(true);
                    Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_SpecialSkillReady);
                    AddSoundsHeroPanel();
                }

            }
        }
    }

    private System.Collections.IEnumerator DisableReadyAnim()
    {
        yield return new WaitForSeconds(0.5f);
        specialReadyAnim.gameObject.SetActive(false);

        yield return null;
    }

    private void AddSoundsHeroPanel()
    {
        string sound = null;

        // Maps the hero id to its skill-ready sound; ids not listed leave the sound null.
        switch (_unit.heroId)
        {
            case HeroId.COMBATWOMBAT:
                sound = GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Ready;
                break;

            case HeroId.GUERRILIPHANT:
                sound = GameDefine.AudioDefine.SOUND_SFX_Elephant_Skill_Ready;
                break;

            case HeroId.HAPPYHORSIE:
                sound = GameDefine.AudioDefine.SOUND_SFX_Horsie_Skill_Ready;
                break;

            case HeroId.LAZYLARVAE:
                sound = GameDefine.AudioDefine.SOUND_SFX_Larva_Skill_Ready;
                break;

            case HeroId.PENGUINATOR:
                sound = GameDefine.AudioDefine.SOUND_SFX_Penguin_Skill_Ready;
                break;

            case HeroId.PLATYPUSREX:
                sound = GameDefine.AudioDefine.SOUND_SFX_Platypus_Skill_Ready;
                break;

            case HeroId.PONYTALE:
                sound = GameDefine.AudioDefine.SOUND_SFX_Ponytale_Skill_Ready;
                break;

            case HeroId.PSYCHICCAT:
                sound = GameDefine.AudioDefine.SOUND_SFX_Cat_Skill_Ready;
                break;

            case HeroId.SONICBELUGA:
                sound = GameDefine.AudioDefine.SOUND_SFX_Beluga_Skill_Ready;
                break;

            case HeroId.SPACEMONKEY:
                sound = GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Ready;
                break;

            case HeroId.SQUARREL:
                sound = GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Ready;
                break;

            case HeroId.STRANGECREATURE:
                sound = GameDefine.AudioDefine.SOUND_SFX_Strange_Skill_Ready;
                break;
            default:
                break;
        }

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(sound);
        }
    }

    public void SyncUnit(HeroCard _unitID)
    {
        // Places the hero through the controller tower only when this platform is empty, passing
        // its own platformId.
        if (_unit == null)
        {
            _controllerTower.PlaceHero(_unitID, platformId, false, false, null, false, true);
        }
    }

}
