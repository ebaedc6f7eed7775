/*
 * Applies the skunk spray. For a short time after it spawns, every unit it overlaps gets one
 * poison bullet attached. Its trigger is open for only 0.1 seconds and the object removes itself
 * after 2.3 seconds. The init info it receives is passed unchanged to each poison bullet it
 * creates.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class S_ConObj_Skunk : S_Consumable
{
    public GameObject poisonBullet;

    private ConsumableInitInfo initInfo;

    private S_ConBullet_Skunk _skunkBullet;

    private void Start()
    {
        // Closing the collider after 0.1 seconds limits hits to units that overlap the spray right
        // when it appears.
        StartCoroutine(DisableCollider());
        StartCoroutine(Decay(2.3f));
        if (Locator.AudioManager != null) Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Skunk);
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        // Mirrors the sprite on x to match the owning tower's facing direction.
        Vector3 flipInfo = new Vector3(controllerTower.direction.x, 1, 1);
        transform.localScale = Vector3.Scale(transform.localScale, flipInfo);

        if (args.Length > 0)
        {
            initInfo = (ConsumableInitInfo)args[0];
        }
    }

    #region Collider Virtuals
    protected override void OnHitBattery(S_BattleBattery battery)
    {
        
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        // A unit that is already poisoned has a child named after the prefab plus Unity's
        // "(Clone)" suffix. That check stops poison from stacking on one unit.
        Transform obj = unit.transform.Find(poisonBullet.name + "(Clone)");
        if (obj == null)
        {
            Vector3 position = unit.unitPlatform.transform.position;
            _skunkBullet = Instantiate(poisonBullet, position, Quaternion.identity).GetComponent<S_ConBullet_Skunk>();
            _skunkBullet.InitializeConsumableObject(new object[] { initInfo });
            // Parenting the bullet to the unit keeps it in place as the unit moves, and also lets
            // later sprays find it by name.
            _skunkBullet.transform.SetParent(unit.transform, true);
            _skunkBullet.transform.localScale = Vector3.Scale(_skunkBullet.transform.localScale, new Vector3(unit.ControllerTower.direction.x, 1, 1));
            // The target is assigned before the bullet's first damage tick, which happens no
            // earlier than one second after its Start.
            _skunkBullet.unitToBeDmg = unit;
        }
        else
        {
            // A repeat hit restarts the existing poison's window instead of adding a second one.
            obj.GetComponent<S_ConBullet_Skunk>().currentSeconds = 0;
        }
    }
    #endregion

    private IEnumerator DisableCollider()
    {
        yield return new WaitForSeconds(0.1f);
        transform.GetComponent<Collider2D>().enabled = false;
    }
}
