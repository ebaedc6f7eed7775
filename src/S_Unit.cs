/*
 * Shared base for battle heroes. It tracks health, queued normal bullets, special ammo, stuns,
 * invulnerability and stats modifiers, and reports to the controlling tower and to event
 * listeners. InitializeUnit must run first: it sets the Animator, stats, tower link, bullet list
 * and modifier container that later calls rely on. Adding a bullet or ending a stun starts Shoot
 * whenever CanShoot holds, and subclasses override Shoot, the special activations and OnShootEnd
 * to carry out attacks. Every health change goes through SetHealth, which keeps the normalized
 * value and the animator in step.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * S_Unit - All unit will inherit this class.
 * Provide basic method and variables commonly shared among all unit.
 */

/// <summary>
/// S_Unit
///     all hero classes will be inheriting this class
/// </summary>
public class S_Unit : S_TowerObject
{
    //HERO INFO
    [Header("Hero Generic Settings")]
    public HeroId heroId;
    public HeroType heroType;
    public Transform transShotSpawn;
    public Vector3 positionOffset;

    /// <summary>
    /// Set by InitializeUnit; special activation, destruction, network relays and shield visuals
    /// all dereference it.
    /// </summary>
    public S_BattlePlatform unitPlatform;

    /// <summary>
    /// Raised from TakeDamage with the actual amount after reductions and heal clamping; the amount
    /// is negative for healing.
    /// </summary>
    public event EventHandler<DamageInfo> OnUnitTakeDamage;
    public event EventHandler<SpecialBulletState> OnUnitGainSpecialAmmo;
    /// <summary>
    /// Invoked with this unit before each normal shot, in PreShootInit.
    /// </summary>
    public Action<S_Unit> OnBulletBuffHit;
    public GameObject objectSpecialReadyUnitBubble;

    public Sprite heroPopupSprite;

    /// <summary>
    /// Recreated on every InitializeUnit, which drops any modifiers left from a previous life.
    /// </summary>
    [HideInInspector] public StatsModifierContainer statsModContainer;
    /// <summary>
    /// Prevents more than one StatsModRoutine from running at a time.
    /// </summary>
    private bool statsModRoutineActive;

    /// <summary>
    /// The default of 5 is replaced in InitializeUnit by the rate for this hero and level; the
    /// special fires only at exactly this count.
    /// </summary>
    private int specialAmmoMax = 5;
    [SerializeField]
    private SpecialBulletState _specialBulletState;

    private int _healthStateIndex;

    [Header("Hero Stats (View Only)")]
    [SerializeField] protected int _level;
    /// <summary>
    /// Health divided by max health; SetHealth keeps it current and it is fed to the animator.
    /// </summary>
    [SerializeField] private double _normalizedHealth;
    [SerializeField] private double _health;
    [SerializeField] protected double _maxHealth;
    [SerializeField] protected double _damage;
    [SerializeField] protected double _speed;

    [SerializeField] protected float _lastFire;

    /// <summary>
    /// Time.time at which the current stun ends; StunUnit compares each new stun against it.
    /// </summary>
    [SerializeField] protected float recoverTime;
    /// <summary>
    /// Stun visual child, created once and reused while a stun is active.
    /// </summary>
    [SerializeField] protected GameObject stunInst;

    /// <summary>
    /// False from Shoot until OnShootEnd or the end of a stun, so shots do not overlap.
    /// </summary>
    [SerializeField] protected bool shootReady;
    /// <summary>
    /// True while a special is running; it blocks SpecialReady until cleared.
    /// </summary>
    [SerializeField] protected bool doingSpecial;
    /// <summary>
    /// Set while stunned; it blocks both shooting and specials.
    /// </summary>
    [SerializeField] protected bool disabled;

    [SerializeField] protected bool immune;
    /// <summary>
    /// Spawn invulnerability, kept apart from immune so that SetUnitImmunity does not cancel it.
    /// </summary>
    [SerializeField] protected bool spawnInvul;

    protected Animator anim;
    protected Vector3 attackDirection;
    /// <summary>
    /// Bullet taken by Shoot and held until the subclass spawns the projectile.
    /// </summary>
    protected BulletInfo currentBulletInfo;
    protected IEnumerator stunRoutine;

    /// <summary>
    /// First-in, first-out queue of normal-shot bullets; FetchFirstBullet takes from index 0.
    /// </summary>
    private List<BulletInfo> _bulletList = new List<BulletInfo>();

    public C_Tower ControllerTower
    {
        get
        {
            return controllerTower;
        }
    }

    public bool HasBullet
    {
        get
        {
            return _bulletList.Count > 0;
        }
    }

    public bool SpecialReady
    {
        get
        {
            // Requires a full ammo count, for example 5 of 5, with no special running and no stun.
            return _specialBulletState.count == specialAmmoMax && !doingSpecial && !disabled;
        }
    }

    public int SpecialCount
    {
        get
        {
            return _specialBulletState.count;
        }
    }

    public bool ShotCooldownDone
    {
        get
        {
            return _lastFire + _speed > Time.time;
        }
    }

    public bool CanShoot
    {
        get
        {
            return HasBullet && shootReady && !disabled;
        }
    }

    public bool Immune
    {
        get
        {
            // Either flag makes TakeDamage ignore all input, heals included.
            return immune || spawnInvul;
        }
    }

    public double Health
    {
        get
        {
            return _health;
        }
    }

    public bool HealthFull
    {
        get
        {
            // Exact comparison; healing past max clamps health to exactly _maxHealth, so this then
            // holds.
            return _health == _maxHealth;
        }
    }

    public double MaxHealth
    {
        get
        {
            return _maxHealth;
        }
    }

    protected void SetHealth(double value)
    {
        _health = value;
        // For example, 50 health of 200 gives 0.25.
        _normalizedHealth = _health / _maxHealth;
        // OnHealthValueChanged reads the Animator, so anim must be assigned before the first
        // SetHealth call.
        OnHealthValueChanged();
    }

    public HeroCard GetHeroCardFromCurrent()
    {
        // Snapshot that uses current health rather than max health, with the third argument fixed
        // at 0.
        return new HeroCard(heroId, heroType, 0, _level, new HeroStats()
        {
            damage = _damage,
            health = _health,
            maxHealth = _maxHealth,
            speed = _speed
        });
    }

    protected virtual void Awake()
    {
        towerObjectType = TowerObjectType.UNIT;
    }

    protected virtual void PreShootInit(BulletInfo currentBullet)
    {
        if (OnBulletBuffHit != null)
        {
            OnBulletBuffHit(this);
        }

        if (controllerTower != null)
        {
            controllerTower.OnHeroDoNormalShoot(this, currentBullet);
        }
        else
        {
            Debug.LogWarning("controllerTower is NULL!!");
        }
    }

    protected virtual void PreSpecialInit()
    {
        SetSpecialBullet(0);
        controllerTower.OnHeroActivateSpecial(this);
    }

    public virtual void ActivateHero()
    {}

    public virtual void TakeDamage(double damage, bool isCritical)
    {
        if (Immune)
        {
            return;
        }

        double acutalDamageTaken = 0;

        if (damage < 0)
        {
            acutalDamageTaken = damage;
        }
        else
        {
            // Positive damage is cut by the modifier fraction, so 100 damage with a 0.3 modifier
            // removes 70 health. Negative values are heals and skip the modifier.
            acutalDamageTaken = damage - (statsModContainer.DamageTakenModValue * damage);
        }

        SetHealth(_health - acutalDamageTaken);

        // Overheal clamp: at 90 of 100 health, a -20 heal first gives 110. The actual amount then
        // becomes (100 - 90) * -1 = -10, and health is set to 100.
        if (_health > _maxHealth)
        {
            acutalDamageTaken = (_maxHealth - (Health + acutalDamageTaken)) * -1;
            SetHealth(_maxHealth);
        }

        // Amounts strictly between -1 and 1 raise no damage event.
        if (acutalDamageTaken <= -1 || acutalDamageTaken >= 1)
        {
            OnUnitTakeDamage(this, new DamageInfo(acutalDamageTaken, this, isCritical));
        }

        // Destruction runs at zero health or below, after the damage event.
        if (Health <= 0)
        {
            OnUnitDestroyed();
        }
    }

    public virtual void Shoot()
    {}

    public virtual void DoShootAnim()
    {
        if(anim == null)
        {
            anim = GetComponent<Animator>();
        }
        anim.SetTrigger("Shoot");
    }

    public virtual void ActivateAttackSpecial()
    {
        Debug.Log("Attack Special Activated");
    }

    public virtual void ActivateSupportSpecial()
    {
        Debug.Log("Support Special Activated");
    }

    public void InitializeUnit(C_Tower controllerTower, HeroCard unitInfo, S_BattlePlatform platform)
    {
        // Fetched first because SetHealth below reaches the Animator through OnHealthValueChanged.
        anim = GetComponent<Animator>();

        if (unitInfo != null)
        {
            _level = unitInfo.level;
            _maxHealth = unitInfo.stats.maxHealth;
            SetHealth(unitInfo.stats.health);
            _damage = unitInfo.stats.damage;
            _speed = unitInfo.stats.speed;
            heroType = unitInfo.type;
            heroId = unitInfo.heroId;
        }

        if (platform != null)
        {
            unitPlatform = platform;

            SpriteRenderer unitSprite = transform.Find("HeroSprite").GetComponent<SpriteRenderer>();
            // Higher platform ids draw above lower ones; platform 2 adds 3 to the sorting order.
            unitSprite.sortingOrder += (1 + unitPlatform.platformId);
        }

        if (controllerTower != null)
        {
            towerId = controllerTower.towerId;
            controlType = controllerTower.controlType;

            this.controllerTower = controllerTower;

            attackDirection = controllerTower.direction;
        }

        // Must follow the unitInfo block, since the ammo max depends on heroId and _level.
        InitSpecialBulletAmmoMax();
        disabled = false;
        _bulletList = new List<BulletInfo>();
        statsModContainer = new StatsModifierContainer();
        _specialBulletState.count = 0;
        _healthStateIndex = 0;

        // Subclass hook, called last so it sees the fully set base state.
        SpecificInitializeUnit();
    }

    public virtual void SpecificInitializeUnit()
    {}

    public void SyncHealth(double _value)
    {
        SetHealth(_value);
    }

    public void AddBullet(BulletInfo bullet, bool isPlayer = true)
    {
        // Relayed to the network only when connected and isPlayer is true; passing false adds the
        // bullet locally without relaying it.
        if (PhotonNetwork.connected && isPlayer)
        {
            NetworkBattleController.instance.AddBulletForUnit(unitPlatform.platformId, bullet.chargeCount);
        }

        _bulletList.Add(bullet);
        // May start Shoot at once if the unit was idle.
        OnBulletAdded();
    }

    public void AddSpecialBullet(BulletInfo bullet)
    {
        _specialBulletState.count += bullet.chargeCount;

        // Clamped to the range 0 to specialAmmoMax: with max 5 and count 4, adding 3 gives 5 and
        // adding -9 gives 0.
        if (_specialBulletState.count < 0)
        {
            _specialBulletState.count = 0;
        }
        else if (_specialBulletState.count > specialAmmoMax)
        {
            _specialBulletState.count = specialAmmoMax;
        }

        if (OnUnitGainSpecialAmmo != null)
        {
            OnUnitGainSpecialAmmo(this, _specialBulletState);
        }
    }

    public void RemoveBullet(BulletInfo bullet)
    {
        if (_bulletList.Contains(bullet))
        {
            _bulletList.Remove(bullet);
        }
    }

    public void SetSpecialBullet(int count)
    {
        _specialBulletState.count = count;

        if (_specialBulletState.count < 0)
        {
            _specialBulletState.count = 0;
        }
        else if (_specialBulletState.count > specialAmmoMax)
        {
            _specialBulletState.count = specialAmmoMax;
        }

        if (OnUnitGainSpecialAmmo != null)
        {
            OnUnitGainSpecialAmmo(this, _specialBulletState);
        }
    }

    /// <summary>
    /// Returns null on an empty queue; otherwise returns the oldest bullet, removing it only when
    /// asked.
    /// </summary>
    public BulletInfo FetchFirstBullet(bool removeBulletAfterFetch)
    {
        if (HasBullet)
        {
            if (removeBulletAfterFetch)
            {
                BulletInfo fetchedBullet = _bulletList[0];
                _bulletList.RemoveAt(0);
                return fetchedBullet;
            }
            else
            {
                return _bulletList[0];
            }
        }

        return null;
    }

    IEnumerator StunRoutine(bool showStunVisual, float duration)
    {
        // When no visual is wanted, any stun visual left from an earlier stun is removed.
        if (showStunVisual)
        {
            if (stunInst == null)
            {
                stunInst = Instantiate(controllerTower.stunPrefab, transform.position, Quaternion.identity);
                stunInst.transform.SetParent(this.transform);
            }
        }
        else
        {
            if (stunInst != null)
            {
                Destroy(stunInst);
                stunInst = null;
            }
        }

        anim.SetBool("Stunned", true);
        yield return new WaitForSeconds(duration);

        if (showStunVisual)
        {
            Destroy(stunInst);
            stunInst = null;
        }

        anim.SetBool("Stunned", false);

        // Ending a stun also clears an interrupted special and reopens shooting, then resumes
        // firing if bullets are queued.
        disabled = false;
        doingSpecial = false;
        shootReady = true;

        if (CanShoot)
        {
            Shoot();
        }
    }

    public void StunUnit (bool showStunVisual, float duration)
    {
        // A new stun replaces the current one only if it ends later. If stunned until 12, a 1 s
        // stun at 10 ends at 11 and is ignored, while a 3 s stun restarts the routine to end at
        // 13.
        float stunEndTime = Time.time + duration;

        if (disabled == false)
        {
            disabled = true;
            stunRoutine = StunRoutine(showStunVisual, duration);
            StartCoroutine(stunRoutine);
            recoverTime = stunEndTime;
        }
        else if (stunEndTime > recoverTime)
        {
            StopCoroutine(stunRoutine);
            stunRoutine = StunRoutine(showStunVisual, duration);
            StartCoroutine(stunRoutine);
            recoverTime = stunEndTime;
        }
        else
        {
            return;
        }

        // Reached only when a stun was applied or extended.
        OnUnitStunned();
    }

    public void SetUnitImmunity(bool value)
    {
        immune = value;
    }

    public void UpdateShotCooldown()
    {
        _lastFire = Time.time;
    }

    private void InitSpecialBulletAmmoMax()
    {
        specialAmmoMax = D_AllStaticDatas.UnitSpecialGainRate(heroId, _level);
        _specialBulletState.specialMaxAmmo = specialAmmoMax;
    }

    public void ResetSpecialAmmo()
    {
        AddSpecialBullet(new BulletInfo(_specialBulletState.count * -1)); //To reset the count, we just use the negative of our current count to reset to 0.
    }

    public void ActivateSpecial(bool isPlayer = true)
    {
        // The relay runs before the readiness check, so it is sent even when the special does not
        // fire locally.
        if (PhotonNetwork.connected && isPlayer)
        {
            NetworkBattleController.instance.ActiveSpecialForOther(unitPlatform.platformId);
        }

        if (SpecialReady)
        {
            if(objectSpecialReadyUnitBubble != null)
            {
                objectSpecialReadyUnitBubble.SetActive(false);
            }

            // Zeroes the ammo and notifies the tower before the role-specific activation starts.
            PreSpecialInit();

            // Roles other than these two still spend the ammo and set doingSpecial, but trigger no
            // activation.
            switch (unitPlatform.platformRole)
            {
                case UnitBattleRole.ATTACKER:
                {
                    ActivateAttackSpecial();
                    break;
                }
                    
                case UnitBattleRole.SUPPORT:
                {
                    ActivateSupportSpecial();
                    break;
                }                
            }

            // Stays true until OnShootEnd of a special shot or the end of a stun clears it.
            doingSpecial = true;

            unitPlatform.DeactivateSpecialReadyVisual();
        }
    }

    /// <summary>
    /// Yields first, so each update uses the following frame's deltaTime; the loop ends once the
    /// container is empty.
    /// </summary>
    IEnumerator StatsModRoutine()
    {
        statsModRoutineActive = true;
        while (statsModContainer.ModCount > 0)
        {
            yield return null;

            statsModContainer.UpdateStatsModList(Time.deltaTime);
        }

        statsModRoutineActive = false;
    }

    public void AddStatsModifier(StatsModifier sm)
    {
        statsModContainer.AddStatsModifier(sm);

        // A running routine already ticks the new modifier, so no second routine is started.
        if (statsModRoutineActive == false)
        {
            StartCoroutine(StatsModRoutine());
        }
    }

    #region Events
    public virtual void OnUnitDestroyed()
    {
        unitPlatform.OnUnitLeavePlatform();
        controllerTower.OnUnitDestroyed(this);
    }

    public virtual void OnShootEnd(int shotId)
    {
    }

    public virtual void OnBulletAdded()
    {
        if (CanShoot)
        {
            Shoot();
        }
    }

    public virtual void OnPlatformPressed()
    {
        // Only player-controlled units react to platform presses.
        if (controlType == ControlPanelType.PLAYER)
        {
            ActivateSpecial();
        }
    }

    public virtual void OnHealthValueChanged()
    {
        // Skipped until the Animator is initialized.
        if (anim.isInitialized)
        {
            anim.SetFloat("NormalizedHealth", (float)_normalizedHealth);
        }
    }

    public virtual void OnUnitStunned()
    {
    }

    /// <summary>
    /// ActivateHero lets subclasses reopen shooting, and immunity is cleared before the object is
    /// enabled.
    /// </summary>
    public virtual void OnSpawnIn(float spawnInvulTime = 0)
    {
        ActivateHero();
        SetUnitImmunity(false);
        gameObject.SetActive(true);

        if (spawnInvulTime > 0)
        {
            // Started after SetActive(true) because Unity cannot start coroutines on an inactive
            // object.
            StartCoroutine(IEnSpawnInvulRoutine(spawnInvulTime));
        }
    }
    #endregion

    protected IEnumerator IEnSpawnInvulRoutine(float duration)
    {
        ActivateInvulShield(true);
        yield return new WaitForSeconds(duration);
        ActivateInvulShield(false);
    }

    public void ActivateInvulShield(bool _val)
    {
        // Returns early when the value is unchanged, so the platform visual only toggles on a real
        // change.
        if(spawnInvul == _val)
        {
            return;
        }

        spawnInvul = _val;
        unitPlatform.ShowInvulShieldVisual(_val);
    }
}
