/*
 * Loads the hero card asset from Resources once in Start and indexes its entries by heroId.
 * GetHeroStaticCardInfo is then a dictionary lookup that returns null for unknown ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestHeroStaticInfo : MonoBehaviour
{
    private Dictionary<HeroId, HeroStaticCardInfo> _heroStaticCardInfoDict;

    private void Start()
    {
        _heroStaticCardInfoDict = new Dictionary<HeroId, HeroStaticCardInfo>();
        HeroStaticCardData heroStaticCardData = Resources.Load<HeroStaticCardData>("99_StaticDatas/HeroStaticDatas");
        foreach(HeroStaticCardInfo heroCardInfo in heroStaticCardData.heroStaticCardInfo)
        {
            // Add throws if two entries share a heroId.
            _heroStaticCardInfoDict.Add(heroCardInfo.heroId, heroCardInfo);
        }
    }

    public HeroStaticCardInfo GetHeroStaticCardInfo(HeroId heroId)
    {
        if (!_heroStaticCardInfoDict.ContainsKey(heroId)) return null;
        return _heroStaticCardInfoDict[heroId];
    }
}
