/*
 * A short-lived consumable that, on Start, places the undying buff prefab under the chosen
 * platform, gives it the init info and tower, and then destroys itself. InitializeConsumableObject
 * must run before Start, because SpawnUndying reads _initInfo. The hit handlers do nothing.
 */
using UnityEngine;

public class S_ConObj_UndyingHero : S_Consumable
{
    public GameObject undyingPrefab;
    HeroStats _thisHeroStats;
    UndyingHeroInitInfo _initInfo;
    float duration = 15.0f;

    void Start()
    {
        SpawnUndying();
        Destroy(gameObject);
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

    public override void InitializeConsumableObject(params object[] args)
    {
        if (args.Length > 0)
        {
            _initInfo = (UndyingHeroInitInfo)args[0];
            duration = _initInfo.var1;
        }
    }

    void SpawnUndying()
    {
        var platform = controllerTower.GetTowerPlatform(_initInfo.platformId);
        var platformTransform = platform.transform;
        // With false the prefab keeps its local position relative to the platform.
        var conInst = Instantiate(undyingPrefab, platformTransform, false);
        conInst.GetComponent<S_ConObj_UndyingHero_Buff>().InitUndyingBuff(_initInfo);
        conInst.GetComponent<S_ConObj_UndyingHero_Buff>().controllerTower = controllerTower;
        // The tower holds one consumable instance, so any earlier instance is destroyed before
        // this one is stored.
        if(controllerTower.consumableInstance != null)
        {
            Destroy(controllerTower.consumableInstance.gameObject);
        }
        controllerTower.consumableInstance = conInst;
    }
}
