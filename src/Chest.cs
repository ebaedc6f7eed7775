/*
 * Holds one generated chest reward: the distribution it came from, gold, gems, and per-id counts
 * of heroes and consumables. The add methods merge by id, so an id already in a list has its count
 * raised instead of getting a second entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Chest
{
    public ChestDistribution chestInfo;
    public int goldamount;
    public int gemAmount;
    public List<Hero> heroget = new List<Hero>();
    public List<ConsumableGain> consumableGains = new List<ConsumableGain>();

    /// <summary>
    /// Linear search by id: adding (id, 2) then (id, 3) leaves one entry with count 5. A new entry
    /// starts at 0 and then takes count.
    /// </summary>
    public void AddHeroToList(HeroId heroId, int count)
    {
        for (int i = 0; i < heroget.Count; i++)
        {
            if (heroget[i].heroidget == heroId)
            {
                heroget[i].count += count;
                return;
            }
        }

        Hero newHero = new Hero();
        newHero.heroidget = heroId;
        newHero.count += count;
        heroget.Add(newHero);
    }

    public void AddConsToList(ConsumableType consId, int count)
    {
        int total = consumableGains.Count;
        for (int i = 0; i < total; i++)
        {
            if (consumableGains[i].consId == consId)
            {
                consumableGains[i].count += count;
                return;
            }
        }

        ConsumableGain newGain = new ConsumableGain();
        newGain.consId = consId;
        newGain.count += count;
        consumableGains.Add(newGain);
    }
}

public class Hero
{
    public HeroId heroidget;
    public int count;
}

public class ConsumableGain
{
    public ConsumableType consId;
    public int count;
}
