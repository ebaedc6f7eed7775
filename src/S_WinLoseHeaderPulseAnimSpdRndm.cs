/*
 * On start, sets this object's uniform scale to a random value from 0.6 to 1.2 and its Animator
 * speed to a random value from 0.3 to 2.
 */
using UnityEngine;

public class S_WinLoseHeaderPulseAnimSpdRndm : MonoBehaviour
{
    public Animator mAnimator;

    void Start ()
    {
        transform.localScale = Vector3.one * Random.Range (0.6f, 1.2f);
        mAnimator.speed = Random.Range (0.3f, 2f);
    }
}
