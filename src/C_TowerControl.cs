/*
 * Base for a tower's controller, holding its deck, consumables, energy-mode flags and tower
 * reference, with empty virtual hooks for subclasses. InitializeTowerControl must run before
 * subclasses read towerId or the shared settings asset.
 */
using UnityEngine;

public class C_TowerControl : MonoBehaviour {

    public DeckInfo deck;
    public ConsumablesInfo consumableInfo;

    public bool doubleEnergy;
    public bool overtime;

    public int towerId;

    public C_Tower controllerTower;

    protected SO_TowerControlSettings towerControlSettings;

    public void InitializeTowerControl(C_Tower controllerTower)
    {
        this.controllerTower = controllerTower;
        towerId = controllerTower.towerId;
        towerControlSettings = Resources.Load<SO_TowerControlSettings>("21_ScriptableObjects/00_Global/TowerControlSettings");
    }

    public virtual void StartTowerControl()
    {

    }

    /// <summary>
    /// Returns hero ids in deck order, one per card.
    /// </summary>
    public HeroId[] GetHeroIdsFromDeck()
    {
        HeroId[] heroIds = new HeroId[deck.cards.Length];
        int num = 0;

        foreach (CardInfo card in deck.cards)
        {
            heroIds[num] = card.heroId;
            num++;
        }

        return heroIds;
    }

    public virtual void ActivateComeback()
    {

    }

    public virtual void ForceSpawnUnit()
    {

    }
}
