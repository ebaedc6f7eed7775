/*
 * Coroutines that call an action once, after the frame ends or after seconds of scaled time.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
    public static IEnumerator DelayEndOfFrame(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    public static IEnumerator DelaySeconds(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
