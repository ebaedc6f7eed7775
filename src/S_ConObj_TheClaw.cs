/*
 * Grabs one enemy unit with a claw and places a copy of its hero on a free platform of the
 * controlling tower. Start waits 0.1 seconds while OnHitUnit records the most recent unit hit.
 * GrabThisUnit then makes that unit immune, stuns it, and attaches a lifting hook. Once the hook
 * has destroyed itself, the hidden copy appears under a dropping hook. GetEmptyPlatform picks the
 * copy's platform, searching outward from the platform id that matches the grabbed unit's.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class S_ConObj_TheClaw : S_Consumable
{
    public GameObject clawPrefab;

    private S_Unit _unitInst;
    private S_ConObj_TheClaw_Hook _clawHookInst;

    private IEnumerator Start()
    {
        // This delay gives the trigger time to register a unit. If nothing was hit by then, the
        // claw removes itself.
        yield return new WaitForSeconds(0.1f);
        if (_unitInst != null)
        {
            StartCoroutine(GrabThisUnit(_unitInst));
        }
        else
        {
            Destroy(gameObject);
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
        // Each hit overwrites the previous one, so the last unit touched before the delay ends is
        // the one grabbed.
        _unitInst = unit;
    }
    #endregion

    /// <summary>
    /// The immunity set below also makes a second claw skip a unit that has already been grabbed.
    /// </summary>
    private IEnumerator GrabThisUnit(S_Unit thisUnit)
    {
        //If the unit is from our side, no high tech marine for you!
        if (thisUnit.towerId == controllerTower.towerId || thisUnit.Immune)
        {
            yield break;
        }
        S_BattlePlatform platform = GetEmptyPlatform(thisUnit.unitPlatform.platformId);
        S_Unit unitInst = null;
        HeroCard thisHeroCard = thisUnit.GetHeroCardFromCurrent();
        thisUnit.SetUnitImmunity(true);
        thisUnit.StunUnit(false, 5f);
        S_ConObj_TheClaw_Hook clawHook = Instantiate(clawPrefab, thisUnit.gameObject.transform, false).GetComponent<S_ConObj_TheClaw_Hook>();
        clawHook.InitTheClaw(thisUnit, true);
        _clawHookInst = clawHook;

        //Methods here places the new marine unit using the hero card
        if (platform != null)
        {
            // The copy is built from the grabbed unit's hero card, takes over its special bullet
            // count, and stays hidden until the lifting hook is gone.
            unitInst = controllerTower.PlaceHero(thisHeroCard, platform.platformId, false, false, null, false, true);
            unitInst.SetSpecialBullet(thisUnit.SpecialCount);
            unitInst.gameObject.SetActive(false);
        }
        else
        {
            yield break;
        }

        // A destroyed hook compares equal to null in Unity, so this loop waits for the hook to
        // finish its animation and remove itself.
        while (_clawHookInst != null)
        {
            yield return null;
        }
        unitInst.gameObject.SetActive(true);
        unitInst.ActivateInvulShield(false);
        S_ConObj_TheClaw_Hook clawHookDown = Instantiate(clawPrefab, unitInst.transform, false).GetComponent<S_ConObj_TheClaw_Hook>();
        clawHookDown.InitTheClaw(unitInst, false);

        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the platform with the id of the given platform if it is free. Otherwise it returns
    /// the nearest free platform found by alternating one step lower, then one step higher, at
    /// growing distances. It returns null if no platform is free or if the id is not found.
    /// </summary>
    private S_BattlePlatform GetEmptyPlatform(int thisPlatformId)
    {
        S_BattlePlatform originPlatform = controllerTower.GetTowerPlatform(thisPlatformId);
        S_BattlePlatform[] allTowerPlatforms = controllerTower.GetTowerPlatforms();

        int originIndex = -1;
        int counter = 0;
        int direction = 1;
        int checkAmount = allTowerPlatforms.Length-1;

        //Checking array to know our original platform number.
        if (originPlatform.PlatformAvailable && !originPlatform.UnitExists)
        {
            return originPlatform;
        }
        // This scan finds the array index of the starting platform, so the neighbor search can
        // work by position.
        for (int i = 0; i < allTowerPlatforms.Length; i++)
        {
            if (allTowerPlatforms[i].platformId == originPlatform.platformId)
            {
                originIndex = i;
            }
        }
        if (originIndex < 0)
        {
            return null;
        }
        //Using the original platform number we start looking for empty platforms.
        while (counter < checkAmount)
        {
            // Each in-range check that fails adds one to counter, so the loop stops after all
            // Length - 1 other platforms have been tried. With 5 platforms and a start at index 2,
            // the order is 1, 3, 0, 4. With a start at index 0, only the higher side is in range,
            // giving 1, 2, 3, 4. With a single platform, no checks are made.
            int checkIndex = originIndex - direction;
            if (checkIndex >= 0)
            {
                if (allTowerPlatforms[checkIndex].PlatformAvailable && !allTowerPlatforms[checkIndex].UnitExists)
                {
                    return allTowerPlatforms[checkIndex];
                }
                else
                {
                    counter++;
                }
            }
            checkIndex = originIndex + direction;
            if (checkIndex < allTowerPlatforms.Length)
            {
                if (allTowerPlatforms[checkIndex].PlatformAvailable && !allTowerPlatforms[checkIndex].UnitExists)
                {
                    return allTowerPlatforms[checkIndex];
                }
                else
                {
                    counter++;
                }
            }
            // The next pass checks the pair of neighbors one step farther away.
            direction++;
        }
        Debug.Log("No platform available...");
        return null;
    }
}
