/*
 * Base for summoned units. Awake caches the Animator and tags the object CALLING_UNIT. Start
 * launches ShootRoutine, which calls the virtual Shoot and then waits attackCooldown seconds,
 * repeating for as long as the object exists. InitializeCallingUnit copies the owning tower's id,
 * control type and facing direction. Decay optionally removes the unit after a set time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_CallingUnit : S_TowerObject
{
    protected Animator anim;
    protected CallingUnitType unitType;
    protected Vector3 attackDirection;
    protected CallingCardInitInfo initInfo;

    [Header("Calling Unit Generic Settings")]
    public Transform transShotSpawn;
    public float attackCooldown;
    public float unitLifeTime;

    protected virtual void Awake()
    {
        anim = GetComponent<Animator>();
        towerObjectType = TowerObjectType.CALLING_UNIT;
    }

    protected virtual void Start()
    {
        StartCoroutine(ShootRoutine());
    }

    public void InitializeCallingUnit(C_Tower controllerTower, CallingUnitType type)
    {
        // With a null tower only unitType is set, and the id, control type and direction keep
        // their defaults.
        if(controllerTower != null)
        {
            towerId = controllerTower.towerId;
            controlType = controllerTower.controlType;
            this.controllerTower = controllerTower;

            attackDirection = controllerTower.direction;
        }
        unitType = type;
    }

    public void SetCallingCardInitInfo(CallingCardInitInfo _initInfo)
    {
        initInfo = _initInfo;
    }

    public virtual IEnumerator Decay(float lifetime)
    {
        // A lifetime of zero or less ends the coroutine at once, so the unit is never removed by
        // Decay.
        if (lifetime <= 0)
            yield break;

        yield return new WaitForSeconds(lifetime);

        // Unity's overloaded null check catches a unit that was already destroyed during the wait.
        if (this != null)
        {
            Destroy(gameObject);
        }
    }

    public virtual IEnumerator ShootRoutine()
    {
        while (true)
        {
            // The first Shoot happens immediately, before any cooldown wait.
            Shoot();
            yield return new WaitForSeconds(attackCooldown);
        }
    }

    public virtual void Shoot() { }
    public virtual void OnShootEnd() { }
}
