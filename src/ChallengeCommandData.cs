/*
 * Serializable record that carries a sender string and a command string.
 */
using System;

[Serializable]
public class ChallengeCommandData
{
    public string sender;
    public string command;
}
