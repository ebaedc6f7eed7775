/*
 * Ooglitar effect: on Start it gives a fire buff to the unit on each of the tower's platforms and
 * plays the Ooglitar sound. A unit that already carries a fire buff gets it reset instead of a
 * second copy. InitializeConsumableObject mirrors the object by the tower's direction.x, so
 * controllerTower must be set before it runs.
 */
using UnityEngine;

// Ogglitar Actual Obj
public class S_ConObj_Ooglitar : S_Consumable
{
    public GameObject fireBuff;
    private int _ammoCharge = 3;

    private int _bulletsCount = 5;

    void Start()
    {
        OnFireBuffSpawn();

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Ooglitar);
        }
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        Vector3 flipRotation = new Vector3(controllerTower.direction.x, 1, 1);
        transform.localScale = Vector3.Scale(transform.localScale, flipRotation);

        if (0 < args.Length)
        {
            ConsumableInitInfo consumableInitInfo = (ConsumableInitInfo)args[0];
            // Read as floats and truncated toward zero, so 3.9 gives 3.
            _ammoCharge = (int)(float)consumableInitInfo.var1;
            _bulletsCount = (int)(float)consumableInitInfo.var2;
        }
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        
    }
    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        
    }
    protected override void OnHitUnit(S_Unit unit)
    {
        
    }

    private void OnFireBuffSpawn()
    {
        S_Unit[] units = controllerTower.GetTowerUnits();
        S_BattlePlatform[] platforms = controllerTower.GetTowerPlatforms();

        foreach (S_BattlePlatform platform in platforms)
        {

            if (platform.Unit != null)
            {
                // Looked up among the unit's children by Unity's (Clone) name suffix.
                Transform fireBuffObject = platform.Unit.transform.Find(fireBuff.name + "(Clone)");
                GameObject fireBuffInstance;

                if (fireBuffObject == null)
                {
                    fireBuffInstance = Instantiate(fireBuff, platform.transform.position, Quaternion.identity);
                    // Parented with world position kept, so it sits at the platform position while
                    // following the unit.
                    fireBuffInstance.transform.SetParent(platform.Unit.transform);

                    S_Consumable consumable = fireBuffInstance.GetComponent<S_Consumable>();
                    consumable.towerId = towerId;
                    consumable.Initialize(controllerTower);                    
                }
                else
                {
                    fireBuffInstance = fireBuffObject.gameObject;
                }

                // With the defaults, the buff grants 3 ammo on its first unit hit and again on
                // each OnBulletBuffHit until its count of 5 runs out.
                fireBuffInstance.GetComponent<S_ConFireBuff_Ogglitar>().InitFireBuff(_bulletsCount, _ammoCharge);                
            }
        }
        
    }
}
