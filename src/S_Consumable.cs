using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Base for objects a card spawns in battle. Subclasses react to contact by overriding the OnHit
/// methods rather than the trigger itself.
/// </summary>
public class S_Consumable : S_TowerObject
{
    //Used by C_Tower to initialize this consumable object.
    public void Initialize(C_Tower controllerTower)
    {
        this.controllerTower = controllerTower;
    }
    protected virtual void Awake()
    {
        // Set in Awake so the type is already known before any trigger or lookup by other tower
        // objects can run.
        towerObjectType = TowerObjectType.CONSUMABLE;
    }

    /// <summary>
    /// This is the base implementation for OnTriggerEnter2D.
    /// If you want to override OnTriggerEnter2D, make sure you include this implementation to allow correct callbacks.
    /// </summary>
    /// <param name="other"></param>
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject towerObjectRef = other.GetComponent<S_TowerObject>();
        if (towerObjectRef != null)
        {
            // The cast in each case relies on the tag matching the concrete class; a component
            // tagged UNIT that is not an S_Unit throws an InvalidCastException here.
            switch (towerObjectRef.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    OnHitUnit((S_Unit)towerObjectRef); //typecasting the base class to sub class, wib wob 
                    break;
                case TowerObjectType.BATTERY:
                    OnHitBattery((S_BattleBattery)towerObjectRef); //typecasting the base class to sub class, wib wob 
                    break;
                case TowerObjectType.BULLET:
                    OnHitBullet((S_UnitBullet)towerObjectRef);
                    break;
                case TowerObjectType.TILE:
                    OnHitTile((S_Tile_TowerObject)towerObjectRef);
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void InitializeConsumableObject(params object[] args)
    {

    }

    #region Coroutines
    /// <summary>
    /// Removes this object after the given number of seconds; subclasses start it from their own
    /// Start.
    /// </summary>
    public IEnumerator Decay(float duration)
    {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
    #endregion

    #region Collider Virtuals
    protected virtual void OnHitBattery(S_BattleBattery battery)
    {

    }

    protected virtual void OnHitBullet(S_UnitBullet bullet)
    {

    }

    protected virtual void OnHitUnit(S_Unit unit)
    {

    }

    protected virtual void OnHitTile(S_Tile_TowerObject tile)
    {

    }
    #endregion
}
