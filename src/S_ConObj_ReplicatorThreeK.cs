/*
 * 3k replicator effect: the first unit it touches is copied onto each free platform of the tower,
 * one every replicateInterval seconds. Each copy has health and damage scaled by the set fractions
 * and takes the unit's special bullet count. A tower holds one replicator at a time, since a new
 * one destroys the one already registered. The object lives at least one second from the start of
 * copying, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
// 3k Replicator Actual Obj
public class S_ConObj_ReplicatorThreeK : S_Consumable
{
    private float replicatedHPFrac = 0.50f;
    private float replicatedDmgFrac = 0.50f;

    private int _currentSearchIndex;
    private int _heroSpecialCount;
    private HeroCard _heroCardInfo;
    private S_BattlePlatform[] _platforms;

    public float replicateInterval;

    public GameObject replicateEffectPrefab;
    
    public override void InitializeConsumableObject(params object[] args)
    {
        _platforms = controllerTower.GetTowerPlatforms();

        if (controllerTower.consumableInstance != null)
        {
            Destroy(controllerTower.consumableInstance.gameObject);
        }

        controllerTower.consumableInstance = gameObject;

        if (0 < args.Length)
        {
            ConsumableInitInfo consumableInitInfo = (ConsumableInitInfo)args[0];
            // var1 is not read; var2 scales health and var3 scales damage.
            replicatedHPFrac = (float)consumableInitInfo.var2;
            replicatedDmgFrac = (float)consumableInitInfo.var3;
        }
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        transform.position = unit.unitPlatform.transform.position;
        _heroCardInfo = unit.GetHeroCardFromCurrent();
        // With the default 0.5, 800 health and maxHealth become 400.
        _heroCardInfo.stats.health *= replicatedHPFrac;
        _heroCardInfo.stats.maxHealth *= replicatedHPFrac;
        _heroCardInfo.stats.damage *= replicatedDmgFrac;
        _heroSpecialCount = unit.SpecialCount;

        StartCoroutine(ReplicateRoutine(unit));
        // Disabling the collider keeps later overlaps from starting a second copy routine.
        GetComponent<CircleCollider2D  >().enabled = false;
    }

    //Choose hero platform
    private S_BattlePlatform GetNextAvailablePlatform()
    {
        while (true)
        {
            // Incremented before the check, so the -1 start set by ReplicateRoutine makes the
            // first scan begin at index 0. The index is not reset during a run, so each platform
            // is looked at once.
            _currentSearchIndex++;
            if (_currentSearchIndex < _platforms.Length)
            {
                if (!_platforms[_currentSearchIndex].UnitExists && _platforms[_currentSearchIndex].PlatformAvailable)
                {
                    return _platforms[_currentSearchIndex];
                }
                continue;
            }
            else
            {
                return null;
            }
        }
    }

    private IEnumerator ReplicateRoutine(S_Unit unit)
    {
        float currentTime = Time.time;
        S_Unit instance = null;
        _currentSearchIndex = -1;
        while (true)
        {
            S_BattlePlatform targetPlatform = GetNextAvailablePlatform();
            if (targetPlatform != null)
            {
                instance = controllerTower.PlaceHero(_heroCardInfo, targetPlatform.platformId);
                instance.SetSpecialBullet(_heroSpecialCount);
                Instantiate(replicateEffectPrefab, targetPlatform.transform.position, Quaternion.identity);

                if (Locator.AudioManager != null)
                {
                    Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Replicator_HeroPlace);
                }
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(replicateInterval);
        }
        // If copying finished after 0.3 seconds, the wait below adds 0.7 so the object lasts one
        // second.
        if (Time.time - currentTime < 1f)
        {
            yield return new WaitForSeconds(1f - (Time.time - currentTime));
        }
        Destroy(this.gameObject);
    }
}
