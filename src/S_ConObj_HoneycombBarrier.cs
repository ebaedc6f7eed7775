/*
 * Honeycomb effect object: on Start it plays the honeycomb sound, puts a barrier under the tower's
 * wall spawn point and destroys itself. Only one live barrier is kept per spawn point, so an
 * existing one just has its time refreshed to duration.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// Honeycomb Actual Obj
public class S_ConObj_HoneycombBarrier : S_Consumable
{
    public GameObject barrierPrefab;
    private float duration = 10;

    private void Start()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Honeycomb);
        }

        SpawnBarrier();
        Destroy(this.gameObject);
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        if (0 < args.Length)
        {
            ConsumableInitInfo consumableInitInfo = (ConsumableInitInfo)args[0];
            duration = (float)consumableInitInfo.var1;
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

    private void SpawnBarrier()
    {
        // Unity names instantiated copies with the prefab name plus (Clone). A breaking barrier
        // renames itself to Destroyed Barrier, so it is not found and a new one is made.
        Transform barrier = controllerTower.wallSpawnPoint.transform.Find(barrierPrefab.name + "(Clone)");

        if (barrier == null)
        {
            Vector3 flipRotation = new Vector3(controllerTower.direction.x, 1, 1);

            // With worldPositionStays false, the prefab keeps its local placement under the spawn
            // point and is then mirrored by the tower's direction.x.
            GameObject barrierVisualInst = Instantiate(barrierPrefab, controllerTower.wallSpawnPoint.transform, false);
            barrierVisualInst.transform.localScale = Vector3.Scale(barrierVisualInst.transform.localScale, flipRotation);
            barrierVisualInst.GetComponent<S_ConObj_HoneycombBarrier_Buff>().Initialize(controllerTower);
            barrierVisualInst.GetComponent<S_ConObj_HoneycombBarrier_Buff>().RefreshBarrierTime(duration);
        }
        else
        {
            barrier.GetComponent<S_ConObj_HoneycombBarrier_Buff>().RefreshBarrierTime(duration);
        }
    }
}
