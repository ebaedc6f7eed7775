/*
 * Ghost shot like S_Shot_GhostBullet, but a hit does not spawn at once. Instead it stops, enables
 * the Animator and plays "ReadySpawn", and SpawnBullet is public and never called from this class.
 * The spawned object inherits the ghost's scale and each Damage_i child is armed with this shot's
 * damage and type. Then the impact sound plays.
 */
using UnityEngine;

/// <summary>
/// Variant of S_Shot_GhostBullet that stops and plays its spawn animation when it hits an enemy
/// </summary>
public class S_Shot_GhostBullet_CW : S_UnitBullet
{
    public BulletType bulletType;
    public BulletInfo bulletInfo;
    public GameObject actualShot;

    public void SpawnBullet()
    {
        GameObject spawnObj = Instantiate(actualShot, this.transform.position, Quaternion.identity);
        // Component-wise scaling carries the facing: a ghost x scale of -1 mirrors the spawned
        // object and its damage children.
        spawnObj.transform.localScale = Vector3.Scale(spawnObj.transform.localScale, this.transform.localScale);

        // Set up internal bullets
        int childs = spawnObj.transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            // The same naming rule applies: children must be Damage_0 upward with no other
            // children.
            Transform child = spawnObj.transform.Find("Damage_" + i);
            child.GetComponent<S_UnitBullet>().InitializeSpecialBullet(this.controllerTower, shotDamage, this.bulletType);
            child.GetComponent<BoxCollider2D>().enabled = true;
        }

        // Play SFX
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Shoot_Impact);
        }
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        // Enabling the Animator also stops the hero's RemoveCurrentGhostInstance from destroying
        // this ghost.
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play("ReadySpawn");
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play("ReadySpawn");
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }
}
