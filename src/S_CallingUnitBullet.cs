/*
 * Projectile fired by calling units whose damage is a fraction of the target's maximum health.
 * OnTriggerEnter2D routes each collision to a handler chosen by the target's towerObjectType. Only
 * the unit and battery handlers act: each skips targets from the same tower, applies its
 * percentage damage and destroys the bullet. BulletDecay removes a bullet that never hits
 * anything.
 */
using System.Collections;
using UnityEngine;

public class S_CallingUnitBullet : S_TowerObject
{
    [SerializeField]
    protected double shotDamage;
    [HideInInspector]
    public BulletType type;

    /// <summary>
    /// The default fraction of unit health: a unit with MaxHealth 400 loses 0.25 × 400 = 100.
    /// </summary>
    private float _unitPercentDmg = 0.25f;
    private float _towerPecentDmg = 0.05f;

    protected virtual void Awake()
    {
        towerObjectType = TowerObjectType.CALLING_UNIT_BULLET;
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        // There is no tower-id filter here, so same-tower objects reach the handlers, which check
        // ownership themselves.
        S_TowerObject script = other.GetComponent<S_TowerObject>();
        if (script != null)
        {
            switch (script.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    // The casts assume towerObjectType matches the real component type; a mismatch
                    // throws InvalidCastException.
                    this.OnHitUnit((S_Unit)script);
                    break;
                case TowerObjectType.BATTERY:
                    this.OnHitBattery((S_BattleBattery)script);
                    break;
                case TowerObjectType.BULLET:
                    this.OnHitBullet((S_UnitBullet)script);
                    break;
                case TowerObjectType.CALLING_UNIT:
                    this.OnHitCallingUnit((S_CallingUnit)script);
                    break;
                case TowerObjectType.CALLING_UNIT_BULLET:
                    this.OnHitCallingBullet((S_CallingUnitBullet)script);
                    break;
                case TowerObjectType.TILE:
                    this.OnHitTile((S_Tile_TowerObject)script);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// controllerTower must not be null, because its towerId is read immediately.
    /// </summary>
    public virtual void InitializeBullet(C_Tower controllerTower, double shotDamage, BulletType type)
    {
        this.towerId = controllerTower.towerId;
        this.controllerTower = controllerTower;
        this.type = type;
        this.shotDamage = shotDamage;
    }

    /// <summary>
    /// The arguments are the battery fraction first and then the unit fraction, and they replace
    /// the 0.05 and 0.25 defaults.
    /// </summary>
    public void SetShotMultipliers(float _vsTower, float _vsUnit)
    {
        _towerPecentDmg = _vsTower;
        _unitPercentDmg = _vsUnit;
    }

    public virtual IEnumerator BulletDecay(float lifetime)
    {
        yield return new WaitForSeconds(lifetime);

        if (this != null)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnHitBattery(S_BattleBattery battery)
    {
        if (this.towerId != battery.towerId)
        {
            // With the default 0.05 and a BatteryMaxHealth of 2000, the battery takes 100 damage,
            // never critical.
            battery.TakeDamage(_towerPecentDmg * battery.BatteryMaxHealth, false, this.transform.position.y);
            Destroy(this.gameObject);
            Destroy(this);
        }
    }

    protected virtual void OnHitBullet(S_UnitBullet bullet)
    {
    }

    protected virtual void OnHitUnit(S_Unit unit)
    {
        if (this.towerId != unit.towerId)
        {
            // The damage ignores shotDamage and depends only on the target's MaxHealth and the
            // unit fraction.
            unit.TakeDamage(_unitPercentDmg * unit.MaxHealth, false);
            Destroy(this.gameObject);
            Destroy(this);
        }
    }

    protected virtual void OnHitCallingBullet(S_CallingUnitBullet bullet) { }
    protected virtual void OnHitCallingUnit(S_CallingUnit unit) { }
    protected virtual void OnHitTile(S_Tile_TowerObject tile) { }
}
