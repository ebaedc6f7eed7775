/*
 * Serializable shop state: a timestamped list of heroes on sale with their remaining cards, and a
 * timestamped list of promotion item ids. D_PlayerData fills heroesForSale with its default stock
 * or with generated sets.
 */
using System.Collections.Generic;

[System.Serializable]
public class PD_ShopHeroesInfo
{
    #region FIELD

    public string timestamp;

    public List<ShopHeroData> heroesForSale;
    #endregion
}

[System.Serializable]
public class ShopHeroData
{
    #region FIELD

    public HeroId heroId;
    public int cardRemaining;

    #endregion

    public ShopHeroData(HeroId _heroId, int _cardsAvailable)
    {
        heroId = _heroId;
        cardRemaining = _cardsAvailable;
    }
}

[System.Serializable]
public class ShopPromotionsInfo
{
    public string timestamp;

    public List<string> shopPromoItemId = new List<string>();
}
