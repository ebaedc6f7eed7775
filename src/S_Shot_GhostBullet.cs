/*
 * Ghost projectile that, on hitting an opposing unit or battery, stops and spawns actualShot at
 * its own position. Every child of the spawn is armed as a special bullet with this shot's tower,
 * damage and type, and then its BoxCollider2D is enabled. The ghost itself is not destroyed by
 * these handlers.
 */
using UnityEngine;

public class S_Shot_GhostBullet : S_UnitBullet
{
    public BulletType bulletType;
    public BulletInfo bulletInfo;
    public GameObject actualShot;

    public void SpawnBullet()
    {
        GameObject spawnObj = Instantiate(actualShot, this.transform.position, Quaternion.identity);

        // Set up internal bullets
        int childs = spawnObj.transform.childCount;
        for (int i = 0; i < childs; i++) {
            // Lookup by name needs children named Damage_0 up to Damage_{count-1}. Every child is
            // counted, so any other child or a gap makes Find return null and the next line throw.
            Transform child = spawnObj.transform.Find("Damage_" + i);
            child.GetComponent<S_UnitBullet>().InitializeSpecialBullet(this.controllerTower, shotDamage, this.bulletType);
            child.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        SpawnBullet();
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        SpawnBullet();
    }
}
