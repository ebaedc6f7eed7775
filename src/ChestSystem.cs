/*
 * Generates random chest rewards from the static chest data. Start loads the chest distributions
 * and the per-chest-type rarity weights from D_AllStaticDatas; generateChest and chestCheck find a
 * distribution by area and rarity, and GenerateChest builds a Chest from one: hero cards, then
 * consumables through GenerateConsumables, then gold and gems. Card totals and guaranteed cards
 * come from G_FormulaOne by chest type and player level, and the remaining cards are rolled by
 * rarity from cumulative weights. The generators share _totalWeightage and each resets it first;
 * reward and itemCount are written by ChestCardPanel.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestSystem : MonoBehaviour
{
    /// <summary>
    /// Supplies chanceSettings, the rarity weight tables every generator reads; null until Start
    /// runs.
    /// </summary>
    private ChestStaticData chestStaticData;
    /// <summary>
    /// Searched by chestCheck; generateChest returns indexes into this array.
    /// </summary>
    private ChestDistribution[] ChestData;

    /// <summary>
    /// Not read here; ChestCardPanel sets it to the number of hero entries in reward.
    /// </summary>
    public int itemCount;

    /// <summary>
    /// The chest ChestCardPanel is showing, set in its SetParams; the generators return new chests
    /// and never assign it.
    /// </summary>
    public Chest reward;

    /// <summary>
    /// Sum of one rarity table's weights. It is built with +=, so each generator zeroes it before
    /// summing, and the sum from GenerateChest's hero table is lost once GenerateConsumables resets
    /// it.
    /// </summary>
    private float _totalWeightage;

    /// <summary>
    /// Runs before the first frame; the lookups and generators all read the fields set here, so
    /// calls made before Start throw a null reference.
    /// </summary>
    private void Start()
    {
        ChestData = D_AllStaticDatas.GetAllChestStaticData().chestDistributions;
        chestStaticData = D_AllStaticDatas.GetAllChestStaticData();
    }

    public int generateChest(int areaID, int rarity)
    {
        // Picks a random area and rarity below the given bounds and returns the index of their
        // chest distribution in ChestData, or -1 when none matches.
        areaID = Random.Range(0, areaID);
        // Int Random.Range excludes its upper bound: a bound of 3 gives 0, 1 or 2, and a bound of
        // 0 or 1 gives 0. This holds for both draws.
        rarity = Random.Range(0, rarity);

        // The drawn numbers are cast straight to AreaId and ChestRarity. When chestCheck finds
        // nothing it returns null, and IndexOf then gives -1 unless ChestData holds a null
        // element.
        return System.Array.IndexOf(ChestData, chestCheck((AreaId)areaID, (ChestRarity)rarity));
    }

    /// <summary>
    /// Returns the first distribution whose area and rarity both match, or null; later entries with
    /// the same pair are never returned.
    /// </summary>
    public ChestDistribution chestCheck(AreaId areaID, ChestRarity rarity)
    {
        for (int i = 0; i < ChestData.Length; i++)
        {
            if (ChestData[i].area == areaID && ChestData[i].rarity == rarity)
            {
                return ChestData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Tallies hero cards per rarity in a dictionary, then draws each card from the dimension's
    /// whole hero list by scanning for that rarity, so the heroes are not limited to six
    /// preselected ones. Consumables come from GenerateConsumables and gold from the same range as
    /// GenerateChest; gemAmount stays 0.
    /// </summary>
    public Chest GenerateChestOld(ChestDistribution distribution)
    {
        int playerLevel = C_PlayerManager.Instance.PlayerLevel;
        float randomVal;

        Chest newChest = new Chest();
        newChest.chestInfo = distribution;

        _totalWeightage = 0;

        // Total hero cards for this chest type and level. Guaranteed cards are taken off below and
        // the remainder is rolled; if the guaranteed cards reach the total, nothing is rolled.
        int remainingCardsForHero = G_FormulaOne.GetTotalHeroCardReward(distribution.chestType, playerLevel);

        HeroRaritySet guaranteedHeroCards = G_FormulaOne.GetGuaranteedHeroCards(distribution.chestType, playerLevel);
        Dictionary<HeroRarity, int> heroIDs = new Dictionary<HeroRarity, int>();

        // Guaranteed counts merge by rarity: packs of one rarity worth 2 and 1 give a single entry
        // of 3 and cut the remainder by 3.
        foreach (HeroRarityIntPack pack in guaranteedHeroCards.packs)
        {
            if (!heroIDs.ContainsKey(pack.heroRarity))
                heroIDs.Add(pack.heroRarity, (int)pack.value);
            else
                heroIDs[pack.heroRarity] += (int)pack.value;

            remainingCardsForHero -= (int)pack.value;
        }

        // Slot 0 stays 0 as the lower edge of the first band, and slots 1 to 3 receive the table's
        // weights, so a table of three weights fills it.
        float[] dropChances = new float[4];

        // Only tables whose chestType equals this chest's type are used; with no match, only the
        // guaranteed cards are added.
        foreach (ChestTypeRarityPack chestRarityCount in chestStaticData.chanceSettings)
        {
            if (chestRarityCount.chestType == distribution.chestType)
            {
                //Legnedary chance
                dropChances[0] = 0;

                for (int i = 0; i < chestRarityCount.heroPack.Length; i++)
                    dropChances[i + 1] = (int)chestRarityCount.heroPack[i].value;

                // Slot 0 is 0, so this is the sum of the table's weights.
                for (int i = 0; i < dropChances.Length; i++)
                    _totalWeightage += dropChances[i];


                // Turns the weights into cumulative bounds: weights 60, 30 and 10 sum to 100 and
                // give 0, 0.6, 0.9 and 1.0. Each weight is cut to an int before the division.
                for (int i = 0; i < chestRarityCount.heroPack.Length; i++)
                {
                    dropChances[i + 1] = ((int)chestRarityCount.heroPack[i].value / _totalWeightage);
                    dropChances[i + 1] += dropChances[i];
                }

                // Each draw lies in [0, 1]. The i whose band (dropChances[i], dropChances[i+1])
                // holds the draw becomes (HeroRarity)i, so with the bounds above a draw of 0.75
                // gives rarity 1. Both tests are strict, so a draw exactly on a bound matches
                // nothing and the loop draws again without using up a card.
                while (remainingCardsForHero > 0)
                {
                    randomVal = Random.Range(0.0f, 1.0f);

                    for (int i = 0; i < dropChances.Length - 1; i++)
                    {
                        if (randomVal > dropChances[i] && randomVal < dropChances[i + 1])
                        {
                            HeroRarity newRarity = (HeroRarity)i;

                            //if this key exists, just add value by one else create new entry in dictionary
                            if (heroIDs.ContainsKey(newRarity))
                                heroIDs[newRarity] = heroIDs[newRarity] + 1;
                            else
                                heroIDs.Add(newRarity, 1);

                            remainingCardsForHero--;
                            break;
                        }
                    }
                }

            }

        }


        //=========




        List<HeroStaticCardInfo> randomHeroCards = D_AllStaticDatas.GetHeroesInfoByDimension(C_PlayerManager.Instance.Dimension);

        //===
        foreach (HeroRarity heroRarity in heroIDs.Keys)
        {
            // Cards are added one at a time, and AddHeroToList merges repeats, so drawing the same
            // hero twice gives one entry of 2.
            int count = heroIDs[heroRarity];

            //for each hero to be added of that rarity
            while (count > 0)
            {
                int initialRandom;
                int randomCardID = Random.Range(0, dropChances.Length);

                initialRandom = randomCardID;

                if (randomHeroCards[randomCardID].rarity == heroRarity)
                {
                    newChest.AddHeroToList(randomHeroCards[randomCardID].heroId, 1);
                    count--;
                }
                else
                {
                    // After a miss, steps forward one card at a time, wrapping from the end to
                    // index 0, and takes the first hero of the wanted rarity; coming back to the
                    // start index ends the scan without adding a card.
                    while (true)
                    {
                        randomCardID++;

                        if (randomCardID == randomHeroCards.Count)
                            randomCardID = 0;

                        if (randomHeroCards[randomCardID].rarity == heroRarity)
                        {
                            newChest.AddHeroToList(randomHeroCards[randomCardID].heroId, 1);
                            count--;
                            break;
                        }

                        if (randomCardID == initialRandom)
                            break;
                    }
                }
            }
        }
        //===

        GenerateConsumables(distribution, newChest);

        //=========

        newChest.goldamount = Random.Range(G_FormulaOne.GetChestGoldRewardCount(distribution.chestType, 0, playerLevel), G_FormulaOne.GetChestGoldRewardCount(distribution.chestType, 1, playerLevel) + 1);

        return newChest;
    }

    /// <summary>
    /// Consumable twin of the GenerateChestOld hero roll: guaranteed counts are merged by rarity,
    /// the rest are rolled from the consumablePack weights, and each card is found by a circular
    /// scan of the dimension's consumables and added to thisChest in place.
    /// </summary>
    private void GenerateConsumablesOld(ChestDistribution distribution, Chest thisChest)
    {
        int playerLevel = C_PlayerManager.Instance.PlayerLevel;
        float randomVal = 0;

        _totalWeightage = 0;
        int remainingCardsForCons = G_FormulaOne.GetTotalConsCardReward(distribution.chestType, playerLevel);

        ConsumableRaritySet guaranteedConsCards = G_FormulaOne.GetGuaranteedConsCards(distribution.chestType, playerLevel);
        Dictionary<ConsumableRarity, int> consIDs = new Dictionary<ConsumableRarity, int>();

        foreach (ConsumableRarityIntPack pack in guaranteedConsCards.packs)
        {
            if (!consIDs.ContainsKey(pack.consRarity))
                consIDs.Add(pack.consRarity, (int)pack.value);
            else
                consIDs[pack.consRarity] += (int)pack.value;

            remainingCardsForCons -= (int)pack.value;
        }

        // Same table layout as in the hero roll: slot 0 is the lower edge and slots 1 to 3 hold
        // the consumablePack weights.
        float[] dropChances = new float[4];

        foreach (ChestTypeRarityPack chestRarityCount in chestStaticData.chanceSettings)
        {
            if (chestRarityCount.chestType == distribution.chestType)
            {
                //Legnedary chance
                dropChances[0] = 0;

                for (int i = 0; i < chestRarityCount.consumablePack.Length; i++)
                    dropChances[i + 1] = (int)chestRarityCount.consumablePack[i].value;

                for (int i = 0; i < dropChances.Length; i++)
                    _totalWeightage += dropChances[i];


                for (int i = 0; i < chestRarityCount.consumablePack.Length; i++)
                {
                    dropChances[i + 1] = ((int)chestRarityCount.consumablePack[i].value / _totalWeightage);
                    dropChances[i + 1] += dropChances[i];
                }

                while (remainingCardsForCons > 0)
                {
                    randomVal = Random.Range(0.0f, 1.0f);

                    for (int i = 0; i < dropChances.Length - 1; i++)
                    {
                        // Band i becomes (ConsumableRarity)i; a draw on a bound matches no band
                        // and is drawn again.
                        if (randomVal > dropChances[i] && randomVal < dropChances[i + 1])
                        {
                            ConsumableRarity newRarity = (ConsumableRarity)i;

                            //if this key exists, just add value by one else create new entry in dictionary
                            if (consIDs.ContainsKey(newRarity))
                                consIDs[newRarity] = consIDs[newRarity] + 1;
                            else
                                consIDs.Add(newRarity, 1);

                            remainingCardsForCons--;
                            break;
                        }
                    }
                }

            }

        }


        //=========




        List<ConsumableStaticInfo> randomConsCards = D_AllStaticDatas.GetConsInfoByDimension(C_PlayerManager.Instance.Dimension);

        //===
        foreach (ConsumableRarity consRarity in consIDs.Keys)
        {
            int count = consIDs[consRarity];

            //for each consumable to be added of that rarity
            while (count > 0)
            {
                int initialRandom;
                int randomCardID = Random.Range(0, dropChances.Length);

                initialRandom = randomCardID;

                if (randomConsCards[randomCardID].rarity == consRarity)
                {
                    thisChest.AddConsToList(randomConsCards[randomCardID].type, 1);
                    count--;
                }
                else
                {
                    // Circular scan from the start index; returning to it ends the scan without
                    // adding a card.
                    while (true)
                    {
                        randomCardID++;

                        if (randomCardID == randomConsCards.Count)
                            randomCardID = 0;

                        if (randomConsCards[randomCardID].rarity == consRarity)
                        {
                            thisChest.AddConsToList(randomConsCards[randomCardID].type, 1);
                            count--;
                            break;
                        }

                        if (randomCardID == initialRandom)
                            break;
                    }
                }
            }
        }
    }



    /// <summary>
    /// Fixes up to six heroes first, one epic, two rare and three common, and splits every
    /// guaranteed and rolled hero card among them, so AddHeroToList is called at most six times. It
    /// then fills consumables through GenerateConsumables and sets gold and gems.
    /// </summary>
    public Chest GenerateChest(ChestDistribution distribution)
    {
        int playerLevel = C_PlayerManager.Instance.PlayerLevel;
        float randomVal;

        Chest newChest = new Chest();
        newChest.chestInfo = distribution;

        _totalWeightage = 0;

        //STATIC CARDS=========================================================
        int remainingCardsForHero = G_FormulaOne.GetTotalHeroCardReward(distribution.chestType, playerLevel);

        // Guaranteed cards by rarity, applied to the preselected heroes once those are chosen.
        HeroRaritySet guaranteedHeroCards = G_FormulaOne.GetGuaranteedHeroCards(distribution.chestType, playerLevel);

        // Heroes of the player's dimension, one list per rarity; the rare and common lists shrink
        // below as picks are removed, so later picks differ.
        List<HeroStaticCardInfo> randomHeroEpicCards = D_AllStaticDatas.GetHeroesInfoByDimension(C_PlayerManager.Instance.Dimension, HeroRarity.EPIC);
        List<HeroStaticCardInfo> randomHeroRareCards = D_AllStaticDatas.GetHeroesInfoByDimension(C_PlayerManager.Instance.Dimension, HeroRarity.RARE);
        List<HeroStaticCardInfo> randomHeroCommonCards = D_AllStaticDatas.GetHeroesInfoByDimension(C_PlayerManager.Instance.Dimension, HeroRarity.COMMON);

        HeroId epicId1, rareId1, rareId2, commonId1, commonId2, commonId3;
        int epicCount = 0, rare1Count = 0, rare2Count = 0, common1Count = 0, common2Count = 0, common3Count = 0;

        // Int Random.Range excludes Count, so the index runs from 0 to Count - 1.
        epicId1 = randomHeroEpicCards[Random.Range(0, randomHeroEpicCards.Count)].heroId;

        rareId1 = randomHeroRareCards[Random.Range(0, randomHeroRareCards.Count)].heroId;
        // With a single rare hero both rare slots use it; otherwise the first pick is removed
        // before the second is drawn, so the two differ.
        if (randomHeroRareCards.Count <= 1)
            rareId2 = rareId1;
        else
        {
            foreach (HeroStaticCardInfo card in randomHeroRareCards)
            {
                if (card.heroId == rareId1)
                {
                    // Breaking right after Remove leaves the foreach before its enumerator moves
                    // on, which would throw once the list has changed.
                    randomHeroRareCards.Remove(card);
                    break;
                }
            }

            rareId2 = randomHeroRareCards[Random.Range(0, randomHeroRareCards.Count)].heroId;
        }

        // The three commons are drawn the same way, with each pick removed before the next draw,
        // so commonId1, commonId2 and commonId3 come from three different list entries.
        commonId1 = randomHeroCommonCards[Random.Range(0, randomHeroCommonCards.Count)].heroId;
        foreach (HeroStaticCardInfo card in randomHeroCommonCards)
        {
            if (card.heroId == commonId1)
            {
                randomHeroCommonCards.Remove(card);
                break;
            }
        }

        commonId2 = randomHeroCommonCards[Random.Range(0, randomHeroCommonCards.Count)].heroId;
        foreach (HeroStaticCardInfo card in randomHeroCommonCards)
        {
            if (card.heroId == commonId2)
            {
                randomHeroCommonCards.Remove(card);
                break;
            }
        }

        commonId3 = randomHeroCommonCards[Random.Range(0, randomHeroCommonCards.Count)].heroId;
        foreach (HeroStaticCardInfo card in randomHeroCommonCards)
        {
            if (card.heroId == commonId3)
            {
                randomHeroCommonCards.Remove(card);
                break;
            }
        }

        // Guaranteed epic cards all go to epicId1 and guaranteed rare cards to rareId1; packs of
        // any other rarity are skipped and do not reduce the remainder.
        foreach (HeroRarityIntPack pack in guaranteedHeroCards.packs)
        {
            if (pack.heroRarity == HeroRarity.EPIC)
            {
                epicCount = (int)pack.value;
                remainingCardsForHero -= epicCount;
            }
            else if (pack.heroRarity == HeroRarity.RARE)
            {
                rare1Count = (int)pack.value;
                remainingCardsForHero -= rare1Count;
            }
        }

        // Bounds table as in GenerateChestOld: slot 0 is the lower edge and slots 1 to 3 take the
        // heroPack weights.
        float[] dropChances = new float[4];

        // Only the table for this chest type is used; with none, only the guaranteed cards are
        // given.
        foreach (ChestTypeRarityPack chestRarityCount in chestStaticData.chanceSettings)
        {
            if (chestRarityCount.chestType == distribution.chestType)
            {
                //Legnedary chance
                dropChances[0] = 0;

                for (int i = 0; i < chestRarityCount.heroPack.Length; i++)
                    dropChances[i + 1] = (int)chestRarityCount.heroPack[i].value;

                for (int i = 0; i < dropChances.Length; i++)
                    _totalWeightage += dropChances[i];


                // Weights 70, 20 and 10 become bounds 0, 0.7, 0.9 and 1.0.
                for (int i = 0; i < chestRarityCount.heroPack.Length; i++)
                {
                    dropChances[i + 1] = ((int)chestRarityCount.heroPack[i].value / _totalWeightage);
                    dropChances[i + 1] += dropChances[i];
                }

                // Band i of the bounds gives (HeroRarity)i, so with the bounds above a draw of 0.8
                // gives rarity 1. A draw exactly on a bound fails both strict tests and is drawn
                // again without using up a card.
                while (remainingCardsForHero > 0)
                {
                    randomVal = Random.Range(0.0f, 1.0f);

                    for (int i = 0; i < dropChances.Length - 1; i++)
                    {
                        if (randomVal > dropChances[i] && randomVal < dropChances[i + 1])
                        {
                            HeroRarity newRarity = (HeroRarity)i;

                            // Rolled cards go to the preselected heroes: a rare card goes to rare
                            // slot 1 or 2 and a common card to one of the three common slots, each
                            // with even odds, because int Random.Range(0, 2) gives 0 or 1 and
                            // Random.Range(0, 3) gives 0 to 2. Any other rarity reaches the
                            // default case and uses up a card without adding one.
                            switch (newRarity)
                            {
                                case HeroRarity.EPIC:
                                    epicCount++;
                                    break;
                                case HeroRarity.RARE:
                                    switch (Random.Range(0, 2))
                                    {
                                        case 0:
                                            rare1Count++;
                                            break;
                                        case 1:
                                            rare2Count++;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case HeroRarity.COMMON:
                                    switch (Random.Range(0, 3))
                                    {
                                        case 0:
                                            common1Count++;
                                            break;
                                        case 1:
                                            common2Count++;
                                            break;
                                        case 2:
                                            common3Count++;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            remainingCardsForHero--;
                            break;
                        }
                    }
                }

            }
        }

        // Only heroes with a positive count are added, so none appears with count 0.
        if (epicCount > 0)
            newChest.AddHeroToList(epicId1, epicCount);

        // If both rare slots hold the same hero, their counts go in as one call: counts of 2 and 1
        // give one entry of 3.
        if (rareId1 == rareId2)
        {
            if (rare1Count + rare2Count > 0)
                newChest.AddHeroToList(rareId1, rare1Count + rare2Count);
        }
        else
        {
            if (rare1Count > 0)
                newChest.AddHeroToList(rareId1, rare1Count);

            if (rare2Count > 0)
                newChest.AddHeroToList(rareId2, rare2Count);
        }

        if (common1Count > 0)
            newChest.AddHeroToList(commonId1, common1Count);

        if (common2Count > 0)
            newChest.AddHeroToList(commonId2, common2Count);

        if (common3Count > 0)
            newChest.AddHeroToList(commonId3, common3Count);


        //CONSUMABLES=========================================================
        GenerateConsumables(distribution, newChest);

        // The value fetched with 0 is the minimum and the one fetched with 1 the maximum. Int
        // Random.Range excludes its upper bound, so the +1 lets the maximum be drawn: 100 and 150
        // give any value from 100 to 150.
        newChest.goldamount = Random.Range(G_FormulaOne.GetChestGoldRewardCount(distribution.chestType, 0, playerLevel), G_FormulaOne.GetChestGoldRewardCount(distribution.chestType, 1, playerLevel) + 1);
        // A negative gem count is raised to 0; gems depend on the chest type only, not on the
        // level.
        newChest.gemAmount = Mathf.Max(0, G_FormulaOne.GetChestGemRewardCount(distribution.chestType));

        //=========

        return newChest;
    }

    /// <summary>
    /// Consumable version of the GenerateChest hero roll: one epic, up to two rare and three
    /// different common consumable types are fixed, guaranteed and rolled consumable cards are
    /// split among them, and the results are added to thisChest in place with at most six
    /// AddConsToList calls.
    /// </summary>
    private void GenerateConsumables(ChestDistribution distribution, Chest thisChest)
    {
        int playerLevel = C_PlayerManager.Instance.PlayerLevel;
        float randomVal = 0;

        // Reset because the hero roll in GenerateChest leaves its own sum here, and the sum below
        // is built with +=.
        _totalWeightage = 0;
        int remainingCardsForCons = G_FormulaOne.GetTotalConsCardReward(distribution.chestType, playerLevel);

        ConsumableRaritySet guaranteedConsCards = G_FormulaOne.GetGuaranteedConsCards(distribution.chestType, playerLevel);

        List<ConsumableStaticInfo> randomConsEpicCards = D_AllStaticDatas.GetConsInfoByDimension(C_PlayerManager.Instance.Dimension, ConsumableRarity.EPIC);
        List<ConsumableStaticInfo> randomConsRareCards = D_AllStaticDatas.GetConsInfoByDimension(C_PlayerManager.Instance.Dimension, ConsumableRarity.RARE);
        List<ConsumableStaticInfo> randomConsCommonCards = D_AllStaticDatas.GetConsInfoByDimension(C_PlayerManager.Instance.Dimension, ConsumableRarity.COMMON);

        ConsumableType epicId1, rareId1, rareId2, commonId1, commonId2, commonId3;
        int epicCount = 0, rare1Count = 0, rare2Count = 0, common1Count = 0, common2Count = 0, common3Count = 0;

        epicId1 = randomConsEpicCards[Random.Range(0, randomConsEpicCards.Count)].type;

        rareId1 = randomConsRareCards[Random.Range(0, randomConsRareCards.Count)].type;
        // A single rare type fills both rare slots; otherwise the first pick is removed so that
        // the second differs.
        if (randomConsRareCards.Count <= 1)
            rareId2 = rareId1;
        else
        {
            foreach (ConsumableStaticInfo card in randomConsRareCards)
            {
                if (card.type == rareId1)
                {
                    // Break right after Remove, before the enumerator advances over the changed
                    // list.
                    randomConsRareCards.Remove(card);
                    break;
                }
            }

            rareId2 = randomConsRareCards[Random.Range(0, randomConsRareCards.Count)].type;
        }

        // Each common pick is removed before the next draw, so the three common types come from
        // different entries.
        commonId1 = randomConsCommonCards[Random.Range(0, randomConsCommonCards.Count)].type;
        foreach (ConsumableStaticInfo card in randomConsCommonCards)
        {
            if (card.type == commonId1)
            {
                randomConsCommonCards.Remove(card);
                break;
            }
        }

        commonId2 = randomConsCommonCards[Random.Range(0, randomConsCommonCards.Count)].type;
        foreach (ConsumableStaticInfo card in randomConsCommonCards)
        {
            if (card.type == commonId2)
            {
                randomConsCommonCards.Remove(card);
                break;
            }
        }

        commonId3 = randomConsCommonCards[Random.Range(0, randomConsCommonCards.Count)].type;
        foreach (ConsumableStaticInfo card in randomConsCommonCards)
        {
            if (card.type == commonId3)
            {
                randomConsCommonCards.Remove(card);
                break;
            }
        }



        // Guaranteed epic cards go to epicId1 and guaranteed rare cards to rareId1; other rarities
        // are skipped and leave the remainder unchanged.
        foreach (ConsumableRarityIntPack pack in guaranteedConsCards.packs)
        {
            if (pack.consRarity == ConsumableRarity.EPIC)
            {
                epicCount = (int)pack.value;
                remainingCardsForCons -= epicCount;
            }
            else if (pack.consRarity == ConsumableRarity.RARE)
            {
                rare1Count = (int)pack.value;
                remainingCardsForCons -= rare1Count;
            }
        }

        float[] dropChances = new float[4];

        foreach (ChestTypeRarityPack chestRarityCount in chestStaticData.chanceSettings)
        {
            if (chestRarityCount.chestType == distribution.chestType)
            {
                //Legnedary chance
                dropChances[0] = 0;

                // Slot 0 stays 0; slots 1 to 3 take the consumablePack weights.
                for (int i = 0; i < chestRarityCount.consumablePack.Length; i++)
                    dropChances[i + 1] = (int)chestRarityCount.consumablePack[i].value;

                for (int i = 0; i < dropChances.Length; i++)
                    _totalWeightage += dropChances[i];


                // Cumulative bounds: weights 50, 40 and 10 give 0, 0.5, 0.9 and 1.0.
                for (int i = 0; i < chestRarityCount.consumablePack.Length; i++)
                {
                    dropChances[i + 1] = ((int)chestRarityCount.consumablePack[i].value / _totalWeightage);
                    dropChances[i + 1] += dropChances[i];
                }

                while (remainingCardsForCons > 0)
                {
                    randomVal = Random.Range(0.0f, 1.0f);

                    for (int i = 0; i < dropChances.Length - 1; i++)
                    {
                        // Band i gives (ConsumableRarity)i; a draw on a bound matches no band and
                        // is drawn again.
                        if (randomVal > dropChances[i] && randomVal < dropChances[i + 1])
                        {
                            ConsumableRarity newRarity = (ConsumableRarity)i;

                            // Rare cards split evenly between the two rare slots and commons among
                            // the three common slots; any other rarity uses up a card and adds
                            // nothing.
                            switch (newRarity)
                            {
                                case ConsumableRarity.EPIC:
                                    epicCount++;
                                    break;
                                case ConsumableRarity.RARE:
                                    switch (Random.Range(0, 2))
                                    {
                                        case 0:
                                            rare1Count++;
                                            break;
                                        case 1:
                                            rare2Count++;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case ConsumableRarity.COMMON:
                                    switch (Random.Range(0, 3))
                                    {
                                        case 0:
                                            common1Count++;
                                            break;
                                        case 1:
                                            common2Count++;
                                            break;
                                        case 2:
                                            common3Count++;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }

                                remainingCardsForCons--;
                            break;
                        }
                    }
                }

            }

        }


        // Only positive counts are added.
        if (epicCount > 0)
            thisChest.AddConsToList(epicId1, epicCount);

        // When both rare slots hold the same type, their counts are summed into one call.
        if (rareId1 == rareId2)
        {
            if (rare1Count + rare2Count > 0)
                thisChest.AddConsToList(rareId1, rare1Count + rare2Count);
        }
        else
        {
            if (rare1Count > 0)
                thisChest.AddConsToList(rareId1, rare1Count);

            if (rare2Count > 0)
                thisChest.AddConsToList(rareId2, rare2Count);
        }

        if (common1Count > 0)
            thisChest.AddConsToList(commonId1, common1Count);

        if (common2Count > 0)
            thisChest.AddConsToList(commonId2, common2Count);

        if (common3Count > 0)
            thisChest.AddConsToList(commonId3, common3Count);
    }
}
