/*
 * Holds precomputed Animator hashes for state or parameter names, so callers pass ints instead of
 * hashing the strings on every animator call.
 */
using UnityEngine;

public static class AnimatorDefine
{
    public static readonly int Default = Animator.StringToHash("Default");

    public static readonly int MoveRight = Animator.StringToHash("MoveRight");
    public static readonly int MoveRightNegative = Animator.StringToHash("MoveRightNegative");

    public static readonly int MoveLeft = Animator.StringToHash("MoveLeft");
    public static readonly int MoveLeftNegative = Animator.StringToHash("MoveLeftNegative");
}
