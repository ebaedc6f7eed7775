/*
 * Calling unit whose Shoot only plays the "Shoot" animation and a sound, while ShootBullet creates
 * the projectile. ShootBullet spawns bulletPrefab at transShotSpawn and mirrors its x scale by the
 * negated x of attackDirection, so a direction x of 1 gives a scale factor of -1. It then sets the
 * projectile's velocity and starts it as a SPECIAL bullet.
 */
using UnityEngine;
public class S_CU_RobomanHeavy : S_CallingUnit
{
    [Header("Calling Unit Specifics")]
    public GameObject bulletPrefab;
    public double bulletDamage;
    public float bulletTravelSpeed;

    public override void Shoot()
    {
        anim.Play("Shoot");
        if(Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_CallingCard_Shoot);
        }
    }

    public void ShootBullet()
    {
        if (controllerTower == null)
        {
            Debug.LogWarning($"controllerTower is NULL!!");
            return;
        }

        GameObject tempShot = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity);
        S_CallingUnitBullet shot = tempShot.GetComponent<S_CallingUnitBullet>();

        // Set bullet direction here
        shot.transform.localScale = Vector3.Scale(shot.transform.localScale, new Vector3(attackDirection.x * -1, 1, 1));
        // Speed scales the tower direction directly, so a direction of (1,0,0) with
        // bulletTravelSpeed 6 gives a velocity of (6,0).
        shot.GetComponent<Rigidbody2D>().velocity = attackDirection * bulletTravelSpeed;

        shot.InitializeBullet(controllerTower, bulletDamage, BulletType.SPECIAL);

        if(initInfo != null)
        {
            // The parameter order is (vsTower, vsUnit), so var2 becomes the battery fraction and
            // var1 the unit fraction.
            shot.SetShotMultipliers(initInfo.var2, initInfo.var1);
        }

        // The bullet removes itself after 10 seconds unless a hit destroys it first.
        shot.StartCoroutine(shot.BulletDecay(10f));
    }
}
