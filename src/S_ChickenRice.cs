/*
 * Holds heal and damage display colors, a critical-hit display object, and a readiness flag that a
 * timed coroutine sets.
 */
using System.Collections;
using UnityEngine;

public class S_ChickenRice : MonoBehaviour
{
    public bool isReady;

    public Color damageColor;
    public Color healColor;
    
    public GameObject objectCriticalHitDisplay;

    public Color GetColorByDamageValue(double damage)
    {
        // Only negative damage counts as healing, so -5 returns healColor while 0 and anything
        // above return damageColor.
        if (damage < 0)
        {
            return healColor;
        }
        else
        {
            return damageColor;
        }
    }

    public IEnumerator ReadyRoutine(float duration)
    {
        yield return new WaitForSeconds(duration);
        isReady = true;  //SPECIAL READY
    }
}
