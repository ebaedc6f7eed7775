using System.Collections.Generic;

[System.Serializable]
public class PD_AllHeroCollections
{
    #region FIELD

    //all collections
    public List<PD_HeroData> allHeroCollections = new List<PD_HeroData>();

    #endregion
}

/// <summary>
/// A saved hero entry. Neither constructor sets heroStats, so its fields default to zero.
/// </summary>
[System.Serializable]
public class PD_HeroData
{
    #region FIELD
    //Field to be read
    public HeroId heroId;
    public int heroLevel;
    public int heroCardCount;

    //field calculations
    public HeroStats heroStats;

    //check if cards need upgrade before use in game
    public bool isLocked;
    #endregion

    #region Constructor

    public PD_HeroData() { }
    public PD_HeroData(HeroId _heroId, int _heroLevel, int _heroCards)
    {
        heroId = _heroId;
        heroLevel = _heroLevel;
        heroCardCount = _heroCards;
    }
    #endregion

    #region Property

    /// <summary>
    /// Reference if hero can be upgraded if level is not max, has enough cards.
    /// </summary>
    ///<remarks>
    ///Should return 
    ///level less than max has enough cards.
    ///</remarks>
    public bool CanBeUpgraded
    {
        get
        {
            // With default heroStats, totalCard is 0, so any hero below max level reports true
            // until its stats are filled.
            return heroCardCount >= heroStats.totalCard && heroLevel < D_AllStaticDatas.GetHeroMaxLevel();
        }
    }
    #endregion

    #region Struct

    /// <summary>
    /// Temporary stats container during runtime
    /// </summary>
    public struct HeroStats
    {
        #region Struct Fields

        public int totalCard;
        public int upgradeGold;
        public double hp;
        public double speed;
        public double dmg;
        public int expGain;

        #endregion
    }
    #endregion

}
