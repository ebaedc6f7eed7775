/*
 * Game-balance arithmetic and fixed reward tables as static methods, mostly pure functions of a
 * level, rarity, chest type or trophy count. Hero stats, upgrade costs and experience grow as
 * powers of the level; chest rewards come from level bands or per-level tables, and several
 * lookups answer an unhandled chest type with -1 or null. UpgradeHeroCard and GetThisHeroData read
 * and change the player data held by C_PlayerManager.Instance, and the chest-gem, AI-trophy and
 * shop draws use UnityEngine.Random. The trophy methods share GetTrophyGain, and
 * GetNewShopHeroSets stamps its stock with GetTodayInString and sets the card counts that
 * ShopHeroSinglePrice prices against.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.Purchasing;
using System.Globalization;

/// <summary>
/// Holds no instance state; every member is static, so callers use the class name directly, and the
/// only shared data are the private static constants read by the hero and experience formulas.
/// </summary>
public class G_FormulaOne {

    #region Gameplay Related Formula Start
    //HERO RELATED CALCULATION

    public static HeroCard GenerateHeroCard (int herolevel, HeroStaticCardInfo cardInfo) {
        // Each level-dependent stat is the card's base stat passed through its own power curve, so
        // a level 1 card carries its base stats unchanged; the id, energy cost and hero type are
        // copied from the static info without scaling. Example: base damage 50 at level 3 gives 50
        // × 1.04² = 54.08.
        HeroCard tempCard = new HeroCard();
        tempCard.heroId = cardInfo.heroId;
        tempCard.level = herolevel;
        // Each stat helper takes only the level and one base value, so a card's stats can be
        // rebuilt at any time from the static info and the level alone.
        tempCard.stats.maxHealth = HeroHp(herolevel, cardInfo.baseStats.health);
        // Health is copied from maxHealth only after maxHealth is computed, so a new card starts
        // at full health; swapping these two lines would copy the earlier value instead.
        tempCard.stats.health = tempCard.stats.maxHealth;
        tempCard.stats.damage = HeroDamage(herolevel, cardInfo.baseStats.damage);
        tempCard.stats.speed = HeroSpeed(herolevel, cardInfo.baseStats.speed);
        // The energy cost is cast to int and does not depend on the level, so upgrading a hero
        // never changes what it costs to play.
        tempCard.energyCost = (int)cardInfo.energyCost;
        tempCard.type = cardInfo.heroType;
        return tempCard;
    }
    /// <summary>
    /// Per-level growth factors for the three stat curves, compounded once per level above 1.
    /// Damage and health rise 4% a level and speed 10%, so at level 10 damage and health are about
    /// 1.423 times base while speed is about 2.358 times base.
    /// </summary>
    static double _damageFormulaConst = 1.04d;
    static double _hpFormulaConst = 1.04d;
    static double _speedFormulaConst = 1.1d;
    /// <summary>
    /// Returns baseDamage × 1.04^(heroLevel − 1). Level 1 returns the base itself, level 5 gives
    /// 1.04⁴ ≈ 1.170 times base, and level 0 or below gives less than base because the exponent
    /// turns negative. The initial zero is always overwritten.
    /// </summary>
    public static double HeroDamage (int heroLevel, double baseDamage) {
        double result = 0;
        result = Math.Pow(_damageFormulaConst, (heroLevel - 1)) * baseDamage;
        return result;
    }
    /// <summary>
    /// Same curve shape as HeroDamage but driven by _hpFormulaConst, so health and damage can be
    /// tuned apart even though both use 1.04; base health 200 at level 2 gives 208.
    /// </summary>
    public static double HeroHp (int heroLevel, double baseHealth) {
        double result = 0;
        result = Math.Pow(_hpFormulaConst, (heroLevel - 1)) * baseHealth;
        return result;
    }
    /// <summary>
    /// Uses the steeper 1.1 factor: base speed 2 at level 5 becomes 2 × 1.4641 = 2.9282. Any code
    /// that treats speed as bounded must allow for this growth at high levels.
    /// </summary>
    public static double HeroSpeed (int heroLevel, double baseSpeed) {
        double result = 0;
        result = Math.Pow(_speedFormulaConst, (heroLevel - 1)) * baseSpeed;
        return result;
    }

    /// <summary>
    /// param chestType= FREE chest 0-4, CELL chest 2-6. If chest is other type it will return -1.
    /// </summary>
    public static int GetChestGemRewardCount (ChestType chestType) {
        int resultCount = -1;//Don't init with 0, it tells gift card return immediately.
                             //create random range
        int r = UnityEngine.Random.Range(1, 100 + 1);
        //get count
        switch (chestType) {
            // The thresholds 35, 65, 85 and 95 give bands of 35%, 30%, 20%, 10% and 5% for 0 to 4
            // gems, an average of 1.2 gems per free chest.
            case ChestType.FREE:
                if (r <= 35) {
                    resultCount = 0;
                } else if (r <= 65) {
                    resultCount = 1;
                } else if (r <= 85) {
                    resultCount = 2;
                } else if (r <= 95) {
                    resultCount = 3;
                } else {
                    resultCount = 4;
                }
                break;
            // Same band widths as the free chest shifted up by two gems, so a cell chest gives 2
            // to 6 gems, averages 3.2 and never yields zero.
            case ChestType.CELL:
                if (r <= 35) {
                    resultCount = 2;
                } else if (r <= 65) {
                    resultCount = 3;
                } else if (r <= 85) {
                    resultCount = 4;
                } else if (r <= 95) {
                    resultCount = 5;
                } else {
                    resultCount = 6;
                }
                break;
        }
        // For any chest type other than FREE and CELL the switch matches nothing and the initial
        // -1 comes back; a random number is still drawn first.
        return resultCount;
    }
    /// <summary>
    /// param chestType= COMMON 10, RARE 30, EPIC 180, FREE 18, CELL 60 base gold; param formulaType= 0 or 1. Other values return -1.
    /// </summary>
    public static int GetChestGoldRewardCount (ChestType chestType, int formulaType, int level) {
        // Both counts start at -1, and finalCount keeps that value if formulaType is neither 0 nor
        // 1, so callers must treat a negative result as no gold.
        int finalCount = -1;
        int baseCount = -1;
        switch (chestType) {
            case ChestType.COMMON:
                // These base amounts are the level 1 result under formula 0; formula 1 at level 1
                // gives 1.1 times them before rounding.
                baseCount = 10;
                break;
            case ChestType.RARE:
                baseCount = 30;
                break;
            case ChestType.EPIC:
                baseCount = 180;
                break;
            case ChestType.FREE:
                baseCount = 18;
                break;
            case ChestType.CELL:
                baseCount = 60;
                break;
            // An unknown chest type returns before any scaling, so the formula step below always
            // works on one of the five base amounts.
            default:
                return -1;
        }
        switch (formulaType) {
            case 0:
                // Formula 0 raises 1.1 to twice the levels above 1: a common chest at level 2
                // gives 10 × 1.21 = 12.1, rounded to 12, and at level 3 gives 10 × 1.4641 =
                // 14.641, rounded to 15.
                finalCount = (int)Math.Round(baseCount * Mathf.Pow(1.1f, (level - 1) * 2), 0);
                break;
            case 1:
                // Formula 1 uses one more power of 1.1, landing between two consecutive levels of
                // formula 0: the common chest at level 1 gives 11 and at level 2 gives 10 × 1.331
                // = 13.31, rounded to 13. Together the two formulas walk every power 1.1⁰, 1.1¹,
                // 1.1² and so on.
                finalCount = (int)Math.Round(baseCount * Mathf.Pow(1.1f, (level - 1) * 2 + 1), 0);
                break;
        }
        // The product is computed in float by Mathf.Pow, widened to double and rounded by
        // Math.Round, whose default sends exact halves to the even neighbour before the cast to
        // int.
        return finalCount;
    }
    /// <summary>
    /// Returns total hero card count of a chest: a base count plus a fixed increment for each level above 1. Other chest types return -1.
    /// </summary>
    public static int GetTotalHeroCardReward (ChestType chestType, int level) {
        // The start count is the reward at level 1 and each level above adds the spacer; every
        // chest here has a spacer equal to one sixth of its start, so the total equals start ×
        // (level + 5) / 6.
        int finalCount = -1;
        int baseStartCount  = -1;
        int incrementSpacerCount = -1;
        switch (chestType) {
            case ChestType.COMMON:
                baseStartCount = 6;
                incrementSpacerCount = 1;
                break;
            case ChestType.RARE:
                baseStartCount = 18;
                incrementSpacerCount = 3;
                break;
            case ChestType.EPIC:
                baseStartCount = 108;
                incrementSpacerCount = 18;
                break;
            case ChestType.FREE:
                baseStartCount = 6;
                incrementSpacerCount = 1;
                break;
            case ChestType.CELL:
                baseStartCount = 36;
                incrementSpacerCount = 6;
                break;
            // Any chest type outside the five listed returns -1 before the level is used.
            default:
                return -1;
        }
        // Worked numbers: a rare chest at level 4 gives 18 + 3 × 3 = 27 and an epic chest at level
        // 3 gives 108 + 2 × 18 = 144. Level 0 or below gives less than the start count.
        finalCount = baseStartCount + ((level - 1) * incrementSpacerCount);
        return finalCount;
    }

    //get the cons reward count at given chest type and player level
    public static int GetTotalConsCardReward (ChestType chestType, int level) {
        // Unlike the hero-card total, every band here sets a zero spacer, so the result is a step
        // function of level: the count is fixed within a band and jumps by one at each band edge.
        int finalCount = -1;
        int baseStartCount  = -1;
        int incrementSpacerCount = -1;

        switch (chestType) {
            case ChestType.COMMON:
                // Common chest bands: levels up to 3 give 2, 4–8 give 3, 9–13 give 4, 14–18 give
                // 5, 19–23 give 6, 24–28 give 7 and 29 or more give 8. Level 0 or negative falls
                // into the first band because only upper bounds are tested.
                if (level < 4) {
                    baseStartCount = 2;
                    incrementSpacerCount = 0;
                }else if (level < 9) {
                    baseStartCount = 3;
                    incrementSpacerCount = 0;
                } else if (level < 14) {
                    baseStartCount = 4;
                    incrementSpacerCount = 0;
                } else if (level < 19) {
                    baseStartCount = 5;
                    incrementSpacerCount = 0;
                } else if (level < 24) {
                    baseStartCount = 6;
                    incrementSpacerCount = 0;
                } else if (level < 29) {
                    baseStartCount = 7;
                    incrementSpacerCount = 0;
                } else {
                    baseStartCount = 8;
                    incrementSpacerCount = 0;
                }
                break;
            // Rare chest bands: up to level 1 gives 2, then 2–5 give 3, 6–9 give 4, 10–13 give 5,
            // 14–18 give 6, 19–22 give 7, 23–26 give 8 and 27 or more give 9.
            case ChestType.RARE:
                if (level < 2) {
                    baseStartCount = 2;
                    incrementSpacerCount = 0;
                }else if (level < 6) {
                    baseStartCount = 3;
                    incrementSpacerCount = 0;
                } else if (level < 10) {
                    baseStartCount = 4;
                    incrementSpacerCount = 0;
                } else if (level < 14) {
                    baseStartCount = 5;
                    incrementSpacerCount = 0;
                } else if (level < 19) {
                    baseStartCount = 6;
                    incrementSpacerCount = 0;
                } else if (level < 23) {
                    baseStartCount = 7;
                    incrementSpacerCount = 0;
                } else if (level < 27) {
                    baseStartCount = 8;
                    incrementSpacerCount = 0;
                } else {
                    baseStartCount = 9;
                    incrementSpacerCount = 0;
                }
                break;
            // Epic chest bands are two or three levels wide, climbing from 4 at level 1 to 17 from
            // level 29 on; for example level 12 fails every test up to level < 11 and first passes
            // level < 13, giving 9.
            case ChestType.EPIC:
                if (level < 2) {
                    baseStartCount = 4;
                    incrementSpacerCount = 0;
                }else if (level < 4) {
                    baseStartCount = 5;
                    incrementSpacerCount = 0;
                } else if (level < 6) {
                    baseStartCount = 6;
                    incrementSpacerCount = 0;
                } else if (level < 9) {
                    baseStartCount = 7;
                    incrementSpacerCount = 0;
                } else if (level < 11) {
                    baseStartCount = 8;
                    incrementSpacerCount = 0;
                } else if (level < 13) {
                    baseStartCount = 9;
                    incrementSpacerCount = 0;
                } else if (level < 16) {
                    baseStartCount = 10;
                    incrementSpacerCount = 0;
                } else if (level < 18) {
                    baseStartCount = 11;
                    incrementSpacerCount = 0;
                } else if (level < 20) {
                    baseStartCount = 12;
                    incrementSpacerCount = 0;
                } else if (level < 22) {
                    baseStartCount = 13;
                    incrementSpacerCount = 0;
                } else if (level < 25) {
                    baseStartCount = 14;
                    incrementSpacerCount = 0;
                } else if (level < 27) {
                    baseStartCount = 15;
                    incrementSpacerCount = 0;
                } else if (level < 29) {
                    baseStartCount = 16;
                    incrementSpacerCount = 0;
                } else {
                    baseStartCount = 17;
                    incrementSpacerCount = 0;
                }
                break;
            // Free chest bands are the widest: up to 3 gives 1, 4–11 give 2, 12–20 give 3, 21–28
            // give 4 and 29 or more give 5.
            case ChestType.FREE:
                if (level < 4) {
                    baseStartCount = 1;
                    incrementSpacerCount = 0;
                }else if (level < 12) {
                    baseStartCount = 2;
                    incrementSpacerCount = 0;
                } else if (level < 21) {
                    baseStartCount = 3;
                    incrementSpacerCount = 0;
                } else if (level < 29) {
                    baseStartCount = 4;
                    incrementSpacerCount = 0;
                } else {
                    baseStartCount = 5;
                    incrementSpacerCount = 0;
                }
                break;
            // Cell chest bands: up to 2 gives 3, then one more card about every three levels,
            // reaching 12 from level 28 on; level 14 lands in the level < 16 band and gives 7.
            case ChestType.CELL:
                if (level < 3) {
                    baseStartCount = 3;
                    incrementSpacerCount = 0;
                }else if (level < 6) {
                    baseStartCount = 4;
                    incrementSpacerCount = 0;
                } else if (level < 9) {
                    baseStartCount = 5;
                    incrementSpacerCount = 0;
                } else if (level < 12) {
                    baseStartCount = 6;
                    incrementSpacerCount = 0;
                } else if (level < 16) {
                    baseStartCount = 7;
                    incrementSpacerCount = 0;
                } else if (level < 19) {
                    baseStartCount = 8;
                    incrementSpacerCount = 0;
                } else if (level < 22) {
                    baseStartCount = 9;
                    incrementSpacerCount = 0;
                } else if (level < 25) {
                    baseStartCount = 10;
                    incrementSpacerCount = 0;
                } else if (level < 28) {
                    baseStartCount = 11;
                    incrementSpacerCount = 0;
                } else {
                    baseStartCount = 12;
                    incrementSpacerCount = 0;
                }
                break;
            // Chest types other than these five return -1 without reaching the shared formula
            // below.
            default:
                return -1;
        }
        // With every spacer at zero the level term cancels and the band value is returned as is;
        // the formula keeps the same form as GetTotalHeroCardReward, so giving a band a nonzero
        // spacer would add that much per level above 1 on top of it.
        finalCount = baseStartCount + ((level - 1) * incrementSpacerCount);
        return finalCount;
    }
    //get the boss level realtive reward
    public static HeroRaritySet GetGuaranteedHeroCards (ChestType chestType, int level) {
        // Returns the fixed-rarity cards a chest promises at a level, as a set of packs pairing a
        // hero rarity with a count. FREE and COMMON share one level table, RARE and CELL have
        // their own bands, and EPIC uses an exact table for levels 1 to 30; any other chest type
        // falls through to the zero set at the end.
        switch (chestType) {
            // The stacked case labels send FREE chests through the same branches as COMMON, so the
            // two cannot differ here without splitting these labels.
            case ChestType.FREE:
            case ChestType.COMMON:
                if (level < 10) {
                    // Low levels still get a one-pack array whose count is zero and whose rarity
                    // keeps its default, so code iterating the packs can run over it without a
                    // null or empty check on the array.
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                value = 0
                            }
                        }
                    }
                ;
            } else if (level < 15) {
                    // From level 10 the common table adds one guaranteed rare hero every five
                    // levels: 10–14 give 1, 15–19 give 2, 20–24 give 3, 25–29 give 4 and 30 or
                    // more give 5.
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                heroRarity = HeroRarity.RARE,
                                value = 1
                            }
                        }
                    }
                ;
            } else if (level < 20) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 2
                            }
                        }
                    }
                ;
            } else if (level < 25) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 3
                            }
                        }
                    }
                ;
            } else if (level < 30) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 4
                            }
                        }
                    }
                ;
            } else {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 5
                            }
                        }
                    }
                ;
            }
            break;
            case ChestType.RARE:
                // Rare chests guarantee nothing up to level 2, then one rare hero at 3–6, adding
                // one for each further four levels up to 7 from level 27 on; level 12 falls in the
                // level < 15 band and gives 3.
                if (level < 3) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                value = 0
                            }
                        }
                    }
                ;
            } else if (level < 7) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                heroRarity = HeroRarity.RARE,
                                value = 1
                            }
                        }
                    }
                ;
            } else if (level < 11) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 2
                            }
                        }
                    }
                ;
            } else if (level < 15) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 3
                            }
                        }
                    }
                ;
            } else if (level < 19) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 4
                            }
                        }
                    }
                ;
            } else if (level < 23) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 5
                            }
                        }
                    }
                ;
            } else if (level < 27) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 6
                            }
                        }
                    }
                ;
            } else {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 7
                            }
                        }
                    }
                ;
            }
            break;
            case ChestType.EPIC:
                // Each epic entry holds two packs, rare then epic. The rare count grows by about
                // 3.6 per level, from 22 at level 1 to 126 at level 30, while the epic count grows
                // from 3 to 20; level 10, for instance, gives 54 rare and 9 epic.
                switch (level) {
                case 1:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 22
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 2:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 25
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                case 3:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 29
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 5
                            }
                        }
                    }
                ;
                case 4:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 32
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 5
                            }
                        }
                    }
                ;
                case 5:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 36
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 6
                            }
                        }
                    }
                ;
                case 6:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 40
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 6
                            }
                        }
                    }
                ;
                case 7:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 43
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 7
                            }
                        }
                    }
                ;
                case 8:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 47
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 7
                            }
                        }
                    }
                ;
                case 9:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 50
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 8
                            }
                        }
                    }
                ;
                case 10:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 54
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 9
                            }
                        }
                    }
                ;
                case 11:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 58
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 9
                            }
                        }
                    }
                ;
                case 12:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 61
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 10
                            }
                        }
                    }
                ;
                case 13:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 65
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 10
                            }
                        }
                    }
                ;
                case 14:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 68
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 11
                            }
                        }
                    }
                ;
                case 15:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 72
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 12
                            }
                        }
                    }
                ;
                case 16:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 76
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 12
                            }
                        }
                    }
                ;
                case 17:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 79
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 13
                            }
                        }
                    }
                ;
                case 18:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 83
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 13
                            }
                        }
                    }
                ;
                case 19:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 86
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 14
                            }
                        }
                    }
                ;
                case 20:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 90
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 14
                            }
                        }
                    }
                ;
                case 21:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 94
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 15
                            }
                        }
                    }
                ;
                case 22:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 97
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 16
                            }
                        }
                    }
                ;
                case 23:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 101
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 16
                            }
                        }
                    }
                ;
                case 24:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 104
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 17
                            }
                        }
                    }
                ;
                case 25:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 108
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 17
                            }
                        }
                    }
                ;
                case 26:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 112
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 18
                            }
                        }
                    }
                ;
                case 27:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 115
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 18
                            }
                        }
                    }
                ;
                case 28:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 119,
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 19
                            }
                        }
                    }
                ;
                case 29:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 122
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 20
                            }
                        }
                    }
                ;
                case 30:
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 126
                            },
                            new HeroRarityIntPack(){
                                heroRarity = HeroRarity.EPIC,
                                value = 20
                            }
                        }
                    }
                ;
                // Levels outside 1 to 30 return null for epic chests only, while other chest types
                // return a set even for extreme levels, so callers handling epic chests must check
                // for null.
                default:
                    return null;
                }
                break;
            case ChestType.CELL:
                // Cell chests always guarantee rare heroes, starting at 5 for levels up to 2 and
                // rising by two per two-level band, except at 11–12 and 21–22 where the step is
                // one, up to 31 from level 29 on.
                if (level < 3) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                heroRarity = HeroRarity.RARE,
                                value = 5
                            }
                        }
                    }
                ;
            } else if (level < 5) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                heroRarity = HeroRarity.RARE,
                                value = 7
                            }
                        }
                    }
                ;
            } else if (level < 7) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                heroRarity = HeroRarity.RARE,
                                value = 9
                            }
                        }
                    }
                ;
            } else if (level < 9) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack() {
                                heroRarity = HeroRarity.RARE,
                                value = 11
                            }
                        }
                    }
                ;
            } else if (level < 11) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 13
                            }
                        }
                    }
                ;
            } else if (level < 13) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 14
                            }
                        }
                    }
                ;
            } else if (level < 15) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 16
                            }
                        }
                    }
                ;
            } else if (level < 17) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 18
                            }
                        }
                    }
                ;
            } else if (level < 19) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 20
                            }
                        }
                    }
                ;
            } else if (level < 21) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 22
                            }
                        }
                    }
                ;
            } else if (level < 23) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 23
                            }
                        }
                    }
                ;
            } else if (level < 25) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 25
                            }
                        }
                    }
                ;
            } else if (level < 27) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 27
                            }
                        }
                    }
                ;
            } else if (level < 29) {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 29
                            }
                        }
                    }
                ;
            } else {
                    return new HeroRaritySet() {
                        packs = new HeroRarityIntPack[]{
                            new HeroRarityIntPack () {
                                heroRarity = HeroRarity.RARE,
                                value = 31
                            }
                        }
                    }
                ;
            }
        }
        // Chest types with no case above reach this fallback: one pack with a zero count and
        // default rarity, the same shape as the low-level results.
        return new HeroRaritySet() {
            packs = new HeroRarityIntPack[]{new HeroRarityIntPack() {
                    value = 0
                }
            }
        }
    ;
    }
    /// <summary>
    /// Mirrors GetGuaranteedHeroCards for consumables, with the same chest grouping and the same
    /// null and zero-pack results, but with smaller counts that change less often.
    /// </summary>
    public static ConsumableRaritySet GetGuaranteedConsCards (ChestType chestType, int level) {
        switch (chestType) {
            case ChestType.FREE:
            case ChestType.COMMON:
                // Free and common chests guarantee no consumables below level 10, then one rare at
                // 10–19, two at 20–29 and three from 30 on.
                if (level < 10) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                value = 0
                            }
                        }
                    }
                ;
            } else if (level < 20) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 1
                            }
                        }
                    }
                ;
            } else if (level < 30) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            }
                        }
                    }
                ;
            } else {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            }
                        }
                    }
                ;
            }
            break;
            case ChestType.RARE:
                // Rare chests start one rare consumable at level 3, add a second at 15 and a third
                // at 27.
                if (level < 3) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                value = 0
                            }
                        }
                    }
                ;
            } else if (level < 15) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 1
                            }
                        }
                    }
                ;
            } else if (level < 27) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            }
                        }
                    }
                ;
            } else {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            }
                        }
                    }
                ;
            }
            break;
            case ChestType.EPIC:
                // The epic table changes in steps: levels 1–5 give 2 rare and 1 epic, 6–11 give 3
                // and 2, 12–14 give 4 and 2, 15–16 give 4 and 3, 17–22 give 5 and 3, 23–24 give 6
                // and 3, 25–28 give 6 and 4, and 29–30 give 7 and 4.
                switch (level) {
                case 1:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 1
                            }
                        }
                    }
                ;
                case 2:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 1
                            }
                        }
                    }
                ;
                case 3:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 1
                            }
                        }
                    }
                ;
                case 4:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 1
                            }
                        }
                    }
                ;
                case 5:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 1
                            }
                        }
                    }
                ;
                case 6:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 7:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 8:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 9:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 10:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 11:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 12:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 4
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 13:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 4
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 14:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 4
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 2
                            }
                        }
                    }
                ;
                case 15:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 4
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 16:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 4
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 17:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 18:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 19:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 20:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 21:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 22:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 23:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 6
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 24:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 6
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 3
                            }
                        }
                    }
                ;
                case 25:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 6
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                case 26:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 6
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                case 27:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 6
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                case 28:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 6
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                case 29:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 7
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                case 30:
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 7
                            },
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.EPIC,
                                value = 4
                            }
                        }
                    }
                ;
                // As with hero cards, an epic chest outside levels 1 to 30 gets null rather than a
                // zero set.
                default:
                    return null;
                }
                break;
            case ChestType.CELL:
                // Cell chests always guarantee at least one rare consumable: 1 up to level 4, 2 at
                // 5–12, 3 at 13–20, 4 at 21–28 and 5 from 29 on.
                if (level < 5) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 1
                            }
                        }
                    }
                ;
            } else if (level < 13) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack() {
                                consRarity = ConsumableRarity.RARE,
                                value = 2
                            }
                        }
                    }
                ;
            } else if (level < 21) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 3
                            }
                        }
                    }
                ;
            } else if (level < 29) {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 4
                            }
                        }
                    }
                ;
            } else {
                    return new ConsumableRaritySet() {
                        packs = new ConsumableRarityIntPack[]{
                            new ConsumableRarityIntPack () {
                                consRarity = ConsumableRarity.RARE,
                                value = 5
                            }
                        }
                    }
                ;
            }
        }
        // Any other chest type gets a single zero-count pack with default rarity.
        return new ConsumableRaritySet() {
            packs = new ConsumableRarityIntPack[]{new ConsumableRarityIntPack() {
                    value = 0
                }
            }
        }
    ;
    }

    //how much cards needed to upgrade
    public static int CardRequiredToUpgrade (HeroRarity heroRarity, int heroLevel) {
        // All three rarities use power 2, so the card count is (level + 1)²: a level 4 hero needs
        // 25 cards whatever its rarity. A rarity outside the switch leaves the power at 0 and
        // needs exactly 1 card.
        int cardCountReturn = 0;
        float finalPower = 0;
        switch(heroRarity) {
            case HeroRarity.COMMON :
                finalPower = 2;
                break;
            case HeroRarity.RARE :
                finalPower = 2f;
                break;
            case HeroRarity.EPIC :
                finalPower = 2f;
                break;
        }
        // Convert.ToInt32 on a double rounds to the nearest integer with halves to even instead of
        // truncating; with a whole-number power the value is exact anyway.
        cardCountReturn = Convert.ToInt32(Math.Pow((heroLevel + 1), finalPower));
        return cardCountReturn;
    }
    //how much gold needed to upgrade
    public static int GoldRequiredToUpgrade (HeroRarity heroRarity, int heroLevel) {
        // Gold cost is (level + 1) raised to 3, 3.1 or 3.2 by rarity, so rarer heroes cost more at
        // every level above 0. A rarity outside the switch gives power 0 and a cost of 1.
        int goldCostReturn = 0;
        float finalPower = 0;
        switch (heroRarity) {
            case HeroRarity.COMMON:
                finalPower = 3;//3 for common, 3.1 for rare, 3.2 for epic
                break;
            case HeroRarity.RARE :
                finalPower = 3.1f;//3 for common, 3.1 for rare, 3.2 for epic
                break;
            case HeroRarity.EPIC :
                finalPower = 3.2f;//3 for common, 3.1 for rare, 3.2 for epic
                break;
        }
        // Worked numbers for level 4: common 5³ = 125, rare 5^3.1 ≈ 146.83 rounded to 147, epic
        // 5^3.2 ≈ 172.47 rounded to 172.
        goldCostReturn = Convert.ToInt32(Math.Pow((heroLevel + 1), finalPower));
        return goldCostReturn;
    }
    //how much exp gain from card
    public static int ExpGainFromCard (HeroRarity heroRarity, int heroLevel) {
        // Experience is a rarity-dependent power of (level + 1) plus a flat bonus of 5, 10 or 15.
        // A rarity outside the switch uses power 0 and no bonus, giving 1.
        int expGain = 0;
        float finalPower = 0;
        int finalAdd = 0;
        switch (heroRarity) {
            case HeroRarity.COMMON:
                finalPower = 2.30f;//  2.3 common, 2.6 rare, 2.9 epic
                finalAdd = 5;
                break;
            case HeroRarity.RARE :
                finalPower = 2.60f;
                finalAdd = 10;
                break;
            case HeroRarity.EPIC :
                finalPower = 2.90f;
                finalAdd = 15;
                break;
        }
        // The bonus is added after rounding. Level 4: common 5^2.3 ≈ 40.52 → 41 + 5 = 46, rare
        // 5^2.6 ≈ 65.66 → 66 + 10 = 76, epic 5^2.9 ≈ 106.42 → 106 + 15 = 121.
        expGain = Convert.ToInt32(Math.Pow((heroLevel + 1), finalPower)) + finalAdd;
        return expGain;
    }
    #endregion

    #region Data Return Fomula Start
    /// <summary>
    /// Scans the player's own hero collection held by C_PlayerManager.Instance and returns the
    /// first entry with the id; the stored object itself is returned, so changes made through the
    /// result change the player data.
    /// </summary>
    public static PD_HeroData GetThisHeroData (HeroId heroId) {
        PD_HeroData heroReturn = new PD_HeroData();
        // Requires C_PlayerManager.Instance and its playerData to be set up before the call;
        // duplicate ids resolve to the earliest entry.
        foreach (PD_HeroData singleData in C_PlayerManager.Instance.playerData.PlayerHeroes.allHeroCollections) {
            if (singleData.heroId == heroId) {
                heroReturn = singleData;
                return heroReturn;
            }
        }
        // Returns null when no hero matches, so callers must check the result before use.
        return null;//null=error
    }
    //find hero data in a list only containing this single user
    public static int GetHeroIndexInList (HeroId heroId, List<PD_HeroData> myHeroList) {
        // Linear scan returning the index of the first hero with the id; the list is whatever the
        // caller passes, not necessarily the stored collection.
        for (int i = 0; i < myHeroList.Count; i++) {
            if (heroId == myHeroList[i].heroId)
                return i;
        }
        Debug.LogWarning("Hero Card not found in Player heroList");
        // The -1 result, logged as a warning first, is the sentinel UpgradeHeroCard checks before
        // indexing.
        return -1;
    }
    public static void UpgradeHeroCard (HeroId heroId,
        List<PD_HeroData> heroList,
        int cardDeduction,
        int goldDeduction,
        int expGain) {
        // Works on the list the caller supplies but also changes experience and gold on the shared
        // player data, so the list and the player data are expected to belong to the same player.
        int heroIndex = GetHeroIndexInList(heroId, heroList);
        // A missing hero returns before anything is changed, so cards, level, experience and gold
        // stay untouched.
        if (heroIndex < 0) {
            return;
        }
        // The deductions are applied as given without comparing them to the current card count or
        // gold, so callers are expected to check affordability beforehand, for example against
        // CardRequiredToUpgrade and GoldRequiredToUpgrade.
        heroList[heroIndex].heroCardCount -= cardDeduction;
        // The level rises by exactly one per call, whatever the deductions were.
        heroList[heroIndex].heroLevel += 1;//upgrade
        // Experience and gold change on the player as a whole, not on the list entry, so one
        // upgrade moves both the hero and the player totals.
        C_PlayerManager.Instance.playerData.PlayerExperience += expGain;
        // The stat refresh below runs after the level increment, so RefreshThisHeroStats sees the
        // new level; moving it above the increment would refresh with the old one.
        C_PlayerManager.Instance.playerData.PlayerGold -= goldDeduction;
        //refresh hero stats
        C_PlayerManager.Instance.RefreshThisHeroStats(heroId);//refresh the hero stats after upgrade, don't need to refresh all my heroes
    }
    /// <summary>
    /// Inverts exp = level^3.455 + 15, so the level is floor((experience − 15)^(1 / 3.455)).
    /// Experience 26 gives 11^0.2894 ≈ 2.002 and level 2, while 25 gives 10^0.2894 ≈ 1.947 and
    /// level 1.
    /// </summary>
    public static int PlayerExpToLevel (int experience) {
        int currentLevel = 0;
        // Any experience at or below the offset of 15, including zero and negatives, returns level
        // 1 before the root is taken, which also keeps Math.Pow off negative bases.
        if (experience <= 0 || experience <= _expAddtionFormula) {
            return currentLevel = 1;
        }
        // Worked: 1015 experience gives 1000^0.2894 ≈ 7.38, floored to level 7. Math.Floor runs
        // before Convert.ToInt32, so the conversion never rounds up.
        currentLevel = Convert.ToInt32(Math.Floor(Math.Pow((experience - _expAddtionFormula), 1 / _expFormulaConst)));
        return currentLevel;
    }
    /// <summary>
    /// These constants sit below the method that reads them; static field initializers run before
    /// any static member is first used, so their position in the file has no effect.
    /// </summary>
    static float _expFormulaConst = 3.455f;
    static int _expAddtionFormula = 15;
    ///to get formula to back up the next total exp needed in new formula 
    public static int PlayerNextTotalExp (int myLevel) {//can be use for both next exp limit and remaining exp to next level
        // Next-level experience comes from the static table in D_AllStaticDatas, not from the
        // constants above, so changing _expFormulaConst or _expAddtionFormula does not change this
        // value.
        return D_AllStaticDatas.LevelExpNeeded(myLevel);//指的下一级别
    }
    //to return how much do i require to level up in new formula
    public static int PlayerExpRemainingToNext (int myLevel, int nextLevelExp, int nowExp) {
        // Plain subtraction: a next-level total of 500 with 320 earned leaves 180. The result is
        // negative when nowExp already exceeds nextLevelExp.
        return nextLevelExp - nowExp;
    }


    #region Chest Gem Formula start
    public static int CostToUnlockChestNow (double timeNow) {
        // Rounds up, so each started block of 360 units of remaining time costs one gem: 3600
        // gives 10, 3601 gives 11, and 0 gives 0.
        return Convert.ToInt32(Math.Ceiling(timeNow / 360));
    }
    #endregion

    #endregion

    //=========================================================================================================
    //	below is other formula area. They are normally not used when game already up
    //=========================================================================================================

    //this is for diorama game
    public static float GetNormalBatteryHealth (int playerLevel) {
        // Starts at 800 and compounds 4% per level above 1 in float, so level 3 gives 800 × 1.04 ×
        // 1.04 = 865.28; levels 1 and below return 800.
        float health = 800;
        for (; playerLevel > 1; playerLevel--) {
            // The loop counts the parameter down as its counter, so it runs playerLevel − 1 times;
            // the caller's variable is unaffected because the int is passed by value.
            health += health * 0.04f;
        }
        return health;
    }
    //this is for diorama game
    public static float GetMainBatteryHealth (int playerLevel) {
        // Same 4% compounding from a base of 2000: level 2 gives 2080 and level 3 gives 2163.2.
        float health = 2000;
        for (; playerLevel > 1; playerLevel--) {
            health += health * 0.04f;
        }
        return health;
    }
    //Cost reward for the match
    public static int GetGoldRewardForWinMatch (int _playerLevel) {
        // Square of the player level, so level 7 earns 49; Mathf.Pow works in float and RoundToInt
        // turns the result back into an int.
        return Mathf.RoundToInt(Mathf.Pow(_playerLevel, 2));
    }
    //this is for diorama game
    public static int GetMaxEnergy (int playerLevel) {
        // Levels 1 to 30 map to fixed values below; any other level, including 0 and levels above
        // 30, keeps the initial 200.
        int returnValue = 200;
        switch (playerLevel) {
            // The table rises by 15 per level from 150 at level 1 to 210 at level 5, by 10 per
            // level to 340 at level 18, then by 5 per level to 400 at level 30.
            case 1:
                returnValue = 150;
                break;
            case 2:
                returnValue = 165;
                break;
            case 3:
                returnValue = 180;
                break;
            case 4:
                returnValue = 195;
                break;
            case 5:
                returnValue = 210;
                break;
            case 6:
                returnValue = 220;
                break;
            case 7:
                returnValue = 230;
                break;
            case 8:
                returnValue = 240;
                break;
            case 9:
                returnValue = 250;
                break;
            case 10:
                returnValue = 260;
                break;
            case 11:
                returnValue = 270;
                break;
            case 12:
                returnValue = 280;
                break;
            case 13:
                returnValue = 290;
                break;
            case 14:
                returnValue = 300;
                break;
            case 15:
                returnValue = 310;
                break;
            case 16:
                returnValue = 320;
                break;
            case 17:
                returnValue = 330;
                break;
            case 18:
                returnValue = 340;
                break;
            case 19:
                returnValue = 345;
                break;
            case 20:
                returnValue = 350;
                break;
            case 21:
                returnValue = 355;
                break;
            case 22:
                returnValue = 360;
                break;
            case 23:
                returnValue = 365;
                break;
            case 24:
                returnValue = 370;
                break;
            case 25:
                returnValue = 375;
                break;
            case 26:
                returnValue = 380;
                break;
            case 27:
                returnValue = 385;
                break;
            case 28:
                returnValue = 390;
                break;
            case 29:
                returnValue = 395;
                break;
            case 30:
                returnValue = 400;
                break;
        }
        return returnValue;
    }
    //to compare player level (receive minus result number) in trophy library
    private static int GetTrophyGain (int difference) {       //(50/(Math.pow(10,(malePlayerLevel-playerLevel)/400)+1)); 
        // The difference is player trophies minus opponent trophies. The gain is 50 /
        // (10^(difference / 400) + 1), which falls from 50 toward 0 as the player's lead grows and
        // equals 25 at zero difference.
        if (difference >= 0) {
            // A lead is rounded up: a difference of 200 gives 50 / 4.1623 ≈ 12.01, returned as 13.
            // The double cast keeps the division by 400 from truncating.
            return (int)(Math.Ceiling((50 / (Math.Pow(10, (((double)difference) / 400)) + 1))));//round up
        } else {
            // A deficit is rounded down: a difference of −200 gives 50 / 1.3162 ≈ 37.99, returned
            // as 37.
            return (int)(Math.Floor((50 / (Math.Pow(10, (((double)difference) / 400)) + 1))));//round down
        }
    }
    //
    public static int GetAiTrophyValue (int playerTrophy, int randomRange) {
        // The upper bound gets +1 because the integer Random.Range excludes it, so 1000 with a
        // range of 50 yields 950 to 1050 inclusive.
        return UnityEngine.Random.Range(playerTrophy - randomRange, playerTrophy + randomRange + 1);
    }
    //
    public static int BattleGainTrophy (int playerTrophy, int enemyTrophy) {
        // Passing player minus enemy means beating a stronger opponent gives more than 25 trophies
        // and beating a weaker one fewer.
        int result = GetTrophyGain(playerTrophy - enemyTrophy);
        return result;

    }
    //
    public static int BattleLossTrophy (int playerTrophy, int enemyTrophy) {
        // Loss is the complement of the win gain for the same pair, so win and loss at one trophy
        // difference always sum to 50: at a difference of 200 a win gives 13 and a loss costs 37.
        int result = 50 - GetTrophyGain(playerTrophy - enemyTrophy);
        return result;
    }
    //
    public static int BattleGainCoin (int level, int areaTrophy) {
        // Returns 25 whatever the level and trophy count.
        return 25;
    }
    //return the online setver today target date
    public static string GetTodayInString () {
        // Counts whole days between the DateTime with zero ticks and the time from
        // ServerTimeGetter.singleton, then turns the number into a string; the value changes once
        // per day of that clock, so two calls on the same server day return the same text.
        return Math.Floor((ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8() - new DateTime(0)).TotalDays)+"";
    }
    //to get common bullet damage
    public static double GetBulletFinalDamage (int chargeCount) {
        // Every three charges make one full unit of damage and the remainder adds a partial third:
        // 7 charges give 2 + 0.34 = 2.34, and 5 give 1 + 0.66 = 1.66.
        int full = chargeCount / 3;
        int remain = chargeCount % 3;
        double finalValue = full;
        // For negative counts the C# remainder is negative, matches no case and adds nothing, so
        // −4 returns −1.
        switch (remain) {
            case 0:
                break;
            case 1:
                finalValue += 0.34;
                break;
            case 2:
                finalValue += 0.66;
                break;
        }
        return finalValue;
    }

    //ICE SHOP HERO - for pokemonHunt android game
    //get the exact hero from a share list of hero
    public static ShopHeroData GetThisShopHeroData (HeroId heroId, List<ShopHeroData> currentShopHero) {
        // Linear scan over the given shop list returning the first entry with the id, or null when
        // none matches.
        foreach (ShopHeroData singleData in currentShopHero) {
            if (singleData.heroId == heroId) {
                return singleData;
            }
        }
        return null;//null = error
    }
    //get the single shop hero price
    public static int ShopHeroSinglePrice (HeroRarity cardRarity, int cardLeft) {
        // The price climbs as stock drops: baseNumber counts cards sold plus one, is squared and
        // increased by 1, then scaled by 1, 10 or 100 for common, rare and epic. A rarity outside
        // the switch returns -1.
        int finalPrice = -1;
        int baseNumber = -1;

        switch (cardRarity) {
            case HeroRarity.COMMON:
                // Common stock starts at 100, so the first card costs 1² + 1 = 2 and, with 90
                // left, 11² + 1 = 122.
                baseNumber = 100 - cardLeft + 1;
                finalPrice = ((int)Math.Pow(baseNumber, 2)) + 1;
                break;
            case HeroRarity.RARE:
                // Rare stock starts at 50: with 50 left the price is (1 + 1) × 10 = 20, with 40
                // left (121 + 1) × 10 = 1220.
                baseNumber = 50 - cardLeft + 1;
                finalPrice = (((int)Math.Pow(baseNumber, 2)) + 1) * 10;
                break;
            case HeroRarity.EPIC:
                // Epic stock starts at 10: with 10 left the price is 200, and with only the last
                // card left (100 + 1) × 100 = 10100.
                baseNumber = 10 - cardLeft + 1;
                finalPrice = (((int)Math.Pow(baseNumber, 2)) + 1) * 100;
                break;
        }
        return finalPrice;
    }
    //get the new random hero sets
    public static PD_ShopHeroesInfo GetNewShopHeroSets (AreaId playerDimension) {
        // Builds a fresh shop offer for a dimension: two common heroes, one rare and one epic, all
        // different, each stocked at the counts ShopHeroSinglePrice starts from, and stamped with
        // the current server day.
        PD_ShopHeroesInfo newHeroSetInfo = new PD_ShopHeroesInfo();
        List<ShopHeroData> allNewHeroCards = new List<ShopHeroData>();//temp share

        List<HeroStaticCardInfo> staticHeroList;
        int randomNumber;
        // One set spans all three loops, so no hero id appears twice in the offer, even across
        // rarities.
        HashSet<HeroId> tempSetToCompareHero = new HashSet<HeroId>();
        for (int i = 0; i < 2; i++) {//2 common
            // The rarity list is fetched again on each pass; the draw indexes straight into it, so
            // each list must be non-empty.
            staticHeroList = D_AllStaticDatas.GetHeroesInfoByDimension(playerDimension, HeroRarity.COMMON);//all static common// get one from list by random range it
            randomNumber = UnityEngine.Random.Range(0, staticHeroList.Count);//draw a random number
            // The redraw repeats until it finds an id not yet chosen, so it needs at least one
            // unchosen hero in the list; the two common picks need two distinct common heroes.
            while (tempSetToCompareHero.Contains(staticHeroList[randomNumber].heroId)) {
                randomNumber = UnityEngine.Random.Range(0, staticHeroList.Count);
            }//pop out a non-duplicate number to get the new hero
            // Stock of 100 common, 50 rare and 10 epic matches the starting numbers in
            // ShopHeroSinglePrice, where a full stock gives the lowest price.
            allNewHeroCards.Add(new ShopHeroData(staticHeroList[randomNumber].heroId, 100));//=create new share hero data
            tempSetToCompareHero.Add(staticHeroList[randomNumber].heroId);
        }
        for (int i = 0; i < 1; i++) {//1 rare
            staticHeroList = D_AllStaticDatas.GetHeroesInfoByDimension(playerDimension, HeroRarity.RARE);//all static rare// get one from list by random range it
            randomNumber = UnityEngine.Random.Range(0, staticHeroList.Count);//draw a random number
            while (tempSetToCompareHero.Contains(staticHeroList[randomNumber].heroId)) {
                randomNumber = UnityEngine.Random.Range(0, staticHeroList.Count);
            }//pop out a non-duplicate number to get the new hero
            allNewHeroCards.Add(new ShopHeroData(staticHeroList[randomNumber].heroId, 50));//=create new share hero data
            tempSetToCompareHero.Add(staticHeroList[randomNumber].heroId);
        }
        for (int i = 0; i < 1; i++) {//1 epic
            staticHeroList = D_AllStaticDatas.GetHeroesInfoByDimension(playerDimension, HeroRarity.EPIC);//all static epic// get one from list by random range it
            randomNumber = UnityEngine.Random.Range(0, staticHeroList.Count);//draw a random number
            while (tempSetToCompareHero.Contains(staticHeroList[randomNumber].heroId)) {
                randomNumber = UnityEngine.Random.Range(0, staticHeroList.Count);
            }//pop out a non-duplicate number to get the new hero
            allNewHeroCards.Add(new ShopHeroData(staticHeroList[randomNumber].heroId, 10));//=create new share hero data
            tempSetToCompareHero.Add(staticHeroList[randomNumber].heroId);
        }
        // The timestamp is the day string from GetTodayInString, so offers built on the same
        // server day carry the same value.
        newHeroSetInfo.timestamp = G_FormulaOne.GetTodayInString();
        newHeroSetInfo.heroesForSale = allNewHeroCards;
        return newHeroSetInfo;
    }

    //SHOP FOR ANDROID GAME
    public static int GetChestPriceInGem (ChestType chestType, AreaId dimension) {
        //this fist part fix the chest price need? it is dim1,2,3
        int resultPrice = -1;
        // The first switch picks a gem base per dimension and the second scales it by chest type,
        // so the price is base × multiplier: a rare chest in DIMENSION_1 costs 60 × 3 = 180 and an
        // epic chest in DIMENSION_3 costs 73 × 18 = 1314.
        switch (dimension) {
            case AreaId.DIMENSION_1:
                resultPrice = 60; //60 
                break;
            case AreaId.DIMENSION_2:
                resultPrice = 66; //66 //normal * 1.1
                break;
            case AreaId.DIMENSION_3:
                resultPrice = 73;//73 //dim2 * 1.1 = 66 * 1.1
                break;
            case AreaId.DIMENSION_4:
                resultPrice = 80;//dim3 * 1.1 = 73 * 1.1
                break;
            case AreaId.DIMENSION_5:
                resultPrice = 88;//dim4 * 1.1 = 80 * 1.1
                break;
            default:
                break;
        }

        //this 2nd part fix how much gems for each chest, value will be multiply for 3/6/18 if chest is upgrade
        switch (chestType) {
            // COMMON leaves the base unchanged; FREE and any other type fall to the default and
            // also pay the base price.
            case ChestType.COMMON:
                resultPrice = resultPrice; //normal times 1
                break;
            case ChestType.RARE:
                resultPrice *= 3;
                break;
            case ChestType.CELL:
                // A cell chest in DIMENSION_5 costs 88 × 6 = 528.
                resultPrice *= 6;
                break;
            case ChestType.EPIC:
                resultPrice *= 18 ;
                break;
            default:
                break;
        }
        return resultPrice;
    }
    public static String GetGoldVisualText (int goldAmount) {
        // The invariant culture's NumberFormat is read-only, so it is cloned before the group
        // separator is set; setting it on the shared instance would throw.
        NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        nfi.NumberGroupSeparator = " ";
        // The "#,#" pattern groups thousands with the space set above: 1234567 becomes "1 234
        // 567".
        string returnString = goldAmount.ToString("#,#", nfi);
        return returnString;
    }
}
