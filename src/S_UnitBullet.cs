/*
 * Base projectile for hero units. Awake tags it BULLET, and one of two initialisers sets the owner
 * and damage. OnTriggerEnter2D ignores same-tower objects and routes unit, battery and bullet hits
 * by towerObjectType to virtual handlers. The default unit and battery handlers deal shotDamage
 * with the critical flag, spawn the optional impact prefab and destroy the bullet, while
 * bullet-on-bullet does nothing unless overridden. BulletDecay is a lifetime fallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S_UnitBullet : S_TowerObject
{
    [Header("Bullet Stats (View Only)")]
    [SerializeField]
    protected double shotDamage;
    [SerializeField]
    protected BulletInfo info;
    [SerializeField]
    protected bool isCritical;
    [HideInInspector]
    public BulletType type;

    [HideInInspector]
    public GameObject visualInst;

    [Header("Prefabs")]
    public GameObject impactPrefab;

    protected virtual void Awake()
    {
        towerObjectType = TowerObjectType.BULLET;
    }

    protected virtual void CreateImpact()
    {
        if(impactPrefab != null)
        {
            Instantiate(impactPrefab, transform.position, Quaternion.identity);
        }
    }

    protected virtual void CreateImpact(Vector3 position)
    {
        if (impactPrefab != null)
        {
            Instantiate(impactPrefab, position, Quaternion.identity);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject script = other.GetComponent<S_TowerObject>();
        // Objects without an S_TowerObject, or owned by the same tower, are ignored.
        if (script != null && script.towerId != towerId)
        {
            switch (script.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    // The casts depend on towerObjectType matching the real component; a mismatch
                    // throws InvalidCastException.
                    this.OnHitUnit((S_Unit)script);
                    break;
                case TowerObjectType.BATTERY:
                    this.OnHitBattery((S_BattleBattery)script);
                    break;
                case TowerObjectType.BULLET:
                    this.OnHitBullet((S_UnitBullet)script);
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void InitializeBullet(C_Tower controllerTower, double baseDamage, BulletInfo info, BulletType type)
    {
        this.towerId = controllerTower.towerId;
        this.controllerTower = controllerTower;
        this.type = type;
        // A null info leaves shotDamage at its previous or serialized value.
        if(info != null)
        {
            if(info.isYellow)
            {
                // Yellow shots deal a third: with baseDamage 90 and a formula result of 2, damage
                // is 90 × 2 / 3 = 60.
                this.shotDamage = (baseDamage * G_FormulaOne.GetBulletFinalDamage((int)info.chargeCount)) / 3d;
            }
            else
            {
                this.shotDamage = (baseDamage * G_FormulaOne.GetBulletFinalDamage((int)info.chargeCount));
            }
        }
        // A critical needs a chargeCount of 4 or more, whatever the colour; a null info is never
        // critical.
        this.isCritical = info != null && (int)info.chargeCount > 3;
    }

    /// <summary>
    /// Damage is taken as given, with no charge formula, and is never critical.
    /// </summary>
    public void InitializeSpecialBullet(C_Tower controllerTower, double shotDamage, BulletType type)
    {
        this.towerId = controllerTower.towerId;
        this.controllerTower = controllerTower;
        this.shotDamage = shotDamage;
        this.type = type;
        this.isCritical = false;
    }

    public virtual IEnumerator BulletDecay(float lifetime)
    {
        yield return new WaitForSeconds(lifetime);

        if (this != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Passing false removes the bullet with no impact effect.
    /// </summary>
    public virtual void DestroyBulletImmediately(bool createImpact)
    {
        if (createImpact)
        {
            CreateImpact();
        }
        Destroy(this.gameObject);
        Destroy(this);
    }

    protected virtual void OnHitUnit(S_Unit unit)
    {
        unit.TakeDamage(shotDamage, isCritical);
        CreateImpact();
        Destroy(this.gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Deals a given integer damage without impact or destruction; the trigger dispatch never calls
    /// this overload.
    /// </summary>
    protected virtual void OnHitUnit(S_Unit unit, int dmgTaken)
    {
        unit.TakeDamage(dmgTaken, isCritical);
    }

    protected virtual void OnHitBattery(S_BattleBattery battery)
    {
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
        CreateImpact();
        Destroy(this.gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Empty by default, so bullets pass through each other unless a subclass overrides this.
    /// </summary>
    protected virtual void OnHitBullet(S_UnitBullet bullet) { }
}
