/*
 * Plays damage flash animations. A tower hit plays Normal unless _animPlaying is set, and the
 * destruction of tower id 1 plays Intense. OnAnimEnd clears the flag and turns the Animator off
 * until the next trigger.
 */
using UnityEngine;

public class S_DamageIndicator : MonoBehaviour
{
    [Header("References")]
    public Animator anim;

    private bool _animPlaying;

    public void OnTowerTakeDamage()
    {
        if(_animPlaying)
        {
            return;
        }

        anim.enabled = true;
        anim.Play("Normal");
    }

    public void OnTowerDestroyed(object sender, CoreStateChangeInfo args)
    {
        // Only tower id 1 triggers the intense animation. Other tower ids are ignored.
        if(args.towerId == 1)
        {
            anim.enabled = true;
            anim.Play("Intense");
        }
    }

    public void OnAnimEnd()
    {
        _animPlaying = false;
        anim.enabled = false;
    }
}
