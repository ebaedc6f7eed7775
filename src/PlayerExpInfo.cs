/*
 * Serializable pair of a player level and the experience that level needs.
 */
using System;

[Serializable]
public class PlayerExpInfo
{
    public int level;
    public int expNeeded;
}
