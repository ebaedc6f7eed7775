/*
 * Serializable records for extra player stats: chest cycle, wins, matches and per-hero play
 * counts, plus an ads quota record. D_PlayerData reads totalWins and seeds a zero play count for
 * each starting hero.
 */
using System.Collections.Generic;

[System.Serializable]
public class PD_AdditionalInfo
{
    #region FIELD

    public int currentChestCycle;
    public int totalWins;
    public int matchPlayed;
    public List<HeroPlayedCount> heroPlayedCount = new List<HeroPlayedCount>();

    #endregion
}

[System.Serializable]
public class HeroPlayedCount
{
    #region FIELD

    public HeroId heroId;
    public int timesPlayed;

    #endregion

    public HeroPlayedCount( HeroId hero, int playCounter )
    {
        heroId = hero;
        timesPlayed = playCounter;
    }
}

[System.Serializable]
public class PlayerAdsInfo
{
    public string timestamp;
    public int chestQuota;
    public int gemQuota;
}
