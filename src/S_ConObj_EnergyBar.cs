/*
 * Energy bar effect object: on Start it places a copy of buffPrefab at every tower platform that
 * holds a unit, then destroys itself. Each copy gets the same init info, this object's tower id
 * and its controller tower.
 */
using UnityEngine;

public class S_ConObj_EnergyBar : S_Consumable
{
    public GameObject buffPrefab;

    private ConsumableInitInfo initInfo;
                                                                                            
    void Start()
    {
        SpawnBuff();
        Destroy(this.gameObject);
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        if (0 < args.Length)
        {
            // Kept for SpawnBuff, which runs later in Start.
            initInfo = (ConsumableInitInfo)args[0];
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

    private void SpawnBuff()
    {
        S_BattlePlatform[] platforms = controllerTower.GetTowerPlatforms();
        foreach (S_BattlePlatform platform in platforms)
        {

            if (platform.Unit != null)
            {
                S_Consumable obj = Instantiate(buffPrefab, platform.transform.position, Quaternion.identity).GetComponent<S_Consumable>();
                obj.InitializeConsumableObject(initInfo);
                obj.towerId = towerId;
                obj.Initialize(controllerTower);
                // Started on the buff itself, so the coroutine keeps running after this object is
                // destroyed in Start.
                obj.StartCoroutine(obj.Decay(0.328f));
            }
        }
        
    }
}
