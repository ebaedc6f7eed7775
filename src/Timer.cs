/*
 * Serializable hours, minutes and seconds, held as three separate ints.
 */
using System;

[Serializable]
public struct Timer
{
    public int hour;
    public int mins;
    public int sec;
}
