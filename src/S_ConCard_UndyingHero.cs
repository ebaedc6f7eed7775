/*
 * A consumable card that places an undying-hero effect on a platform when it is dropped there. On
 * initialization it collects hero ids from player 0's deck, and also from player 1's deck when
 * that player's control type is not NONE. On drag end it looks up the platform closest to the
 * pointer. If the card is not returned to its slot and that platform is free, it sends the tower
 * control a shuffled order of deck indices with a random level for each, then uses up one card.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;

public class S_ConCard_UndyingHero : S_ConsumableCard
{
    public GameObject undyingInst;
    public int minHeroLevel = 1;
    public int maxHeroLevel = 5;
    public List<HeroId> allHeroInDeck = new List<HeroId>();
    private int _platformId;

    public override void SpecificCardInitialize()
    {
        GetHeroesInDeck();
    }

    public override void OnCardDragBegin(PointerEventData eventData)
    {

    }

    public override void OnCardDragEnd(PointerEventData eventData)
    {
        Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(eventData.position);
        S_BattlePlatform platform = _towerControl.controllerTower.GetClosestPlatform(mouseWorldPosition);

        var heroLevelList = new List<ObscuredInt>();
        var heroIdLevel = new List<ObscuredInt>();
        for(int i = 0; i < allHeroInDeck.Count; i++)
        {
            // Each entry is an index into allHeroInDeck, not a hero id, so the shuffle gives the
            // order in which the deck heroes are used.
            heroIdLevel.Add(i);
            // The integer Random.Range excludes its maximum, so the +1 makes maxHeroLevel
            // reachable. With 1 and 5, levels fall between 1 and 5.
            heroLevelList.Add(Random.Range(minHeroLevel, maxHeroLevel + 1));
        }
        heroIdLevel = ListHelper.SuffleList<ObscuredInt>(heroIdLevel);
        int levelToSpawn = Random.Range(minHeroLevel, maxHeroLevel + 1);
        int heroToSpawn = Random.Range(0, allHeroInDeck.Count);
        // GotEmptyPlatform runs only after the slot check fails, and it sets _platformId, which
        // the info below reads.
        if (!CardInSlotReturnBorder() && GotEmptyPlatform(mouseWorldPosition, platform))
        {
            _towerControl.OnConsumableCardActivated(this, new UndyingHeroInitInfo{platformId = _platformId, 
                allHeroesInHand = allHeroInDeck, heroId = heroIdLevel.ToArray(), heroLevel = heroLevelList.ToArray(),
                var1 = consumableStaticInfo.variable1, var2 = consumableStaticInfo.variable2, var3 = consumableStaticInfo.variable3});
            IncrementConsumableCount(-1);
        }
    }

    void GetHeroesInDeck()
    {
        foreach (HeroId heroId in _towerControl.controllerTower.controllerBattle.controllerTowerPlayers[0].towerControl.GetHeroIdsFromDeck())
        {
            allHeroInDeck.Add(heroId);
        }

        if (_towerControl.controllerTower.controllerBattle.controllerTowerPlayers[1].controlType != ControlPanelType.NONE)
        {
            foreach(HeroId heroId in _towerControl.controllerTower.controllerBattle.controllerTowerPlayers[1].towerControl.GetHeroIdsFromDeck())
            {
                // A hero found in both decks is added once.
                if (allHeroInDeck.Contains(heroId))
                    continue;

                allHeroInDeck.Add(heroId);
            }
        }
    }

    private bool GotEmptyPlatform(Vector3 pos, S_BattlePlatform platform)
    {
        if(platform != null &&
         platform.PlatformAvailable &&
         !platform.UnitExists)
        {
            _platformId = platform.platformId;
            return true;
        }
        return false;
    }
}
