using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one half-health hero on the platform and respawns the next one whenever it dies, until
/// buffDuration seconds pass.
/// </summary>
public class S_ConObj_UndyingHero_Buff : MonoBehaviour
{
    public C_Tower controllerTower;
    public int buffDuration = 10;
    public int heroHealthDivisible = 2;
    public GameObject heroLandImpact;
    bool _finInitHero = false;
    bool _spawnedHero = false;
    /// <summary>
    /// Whole seconds counted by StartTimer. The loop in StartBuff runs while the count is at most
    /// buffDuration, so 10 lasts about 11 seconds.
    /// </summary>
    int _currentTime = 0;
    S_Unit _heroInst;
    UndyingHeroInitInfo thisUndyingInfo;
    List<HeroId> allHeroesInDeck = new List<HeroId>();
    private int currentHero;
    private BulletInfo _heroBullet = new BulletInfo(3);

    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Y) && _heroInst != null)
        {
            _heroInst.TakeDamage(1000, true);
        }
#endif
    }

    void Start()
    {
        StartCoroutine(StartBuff());
        StartCoroutine(UpdateCoroutine());
        StartCoroutine(SpawnRandomHero());

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Undying_Impact);
            Locator.AudioManager.PlayLoopSound(GameDefine.AudioDefine.SFX_Item_Undying_Aura);
        }
    }

    /// <summary>
    /// Removes the live hero when the buff ends. The aura loop sound is stopped only if a hero
    /// still exists.
    /// </summary>
    void OnDestroy()
    {
        if (_heroInst != null)
        {
            _heroInst.OnUnitDestroyed();
            Destroy(_heroInst.gameObject);
            if (Locator.AudioManager != null)
            {
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Undying_Impact);
                Locator.AudioManager.StopLoopSound();
            }
        }
    }

    public void InitUndyingBuff(UndyingHeroInitInfo undyingInfo)
    {
        thisUndyingInfo = undyingInfo;
        buffDuration = (int)undyingInfo.var1;
    }

    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            // _spawnedHero becomes true only after the first placement callback, so there is no
            // respawn before the first hero lands.
            if (_heroInst == null && _spawnedHero)
            {
                StartCoroutine(SpawnRandomHero());
            }
            else if(_heroInst != null && _finInitHero)
            {
                AddHeroBullet(_heroInst);
            }
            yield return null;
        }
    }

    IEnumerator StartBuff()
    {
        StartCoroutine(StartTimer());
        while (_currentTime <= buffDuration)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    IEnumerator StartTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            _currentTime++;
            yield return null;
        }
    }

    IEnumerator SpawnRandomHero()
    {
        heroLandImpact.SetActive(false);
        _finInitHero = false;
        var allDeckHeroes = thisUndyingInfo.allHeroesInHand;
        int hero = thisUndyingInfo.heroId[currentHero];
        int level = thisUndyingInfo.heroLevel[currentHero];
        // Index wraps round the shuffled order, so heroes repeat in the same cycle.
        currentHero++;
        currentHero %= thisUndyingInfo.heroId.Length;
        HeroStaticCardInfo heroStaticInfo = D_AllStaticDatas.GetHeroCardInfo(allDeckHeroes[hero]);

        HeroId heroId = heroStaticInfo.heroId;
        HeroType heroType = heroStaticInfo.heroType;

        HeroStats heroStat = new HeroStats();
        // Integer division. For example, 101 HP with divisor 2 gives 50.
        heroStat.health = G_FormulaOne.HeroHp(level, heroStaticInfo.baseStats.health) / heroHealthDivisible;
        heroStat.maxHealth = heroStat.health;
        heroStat.damage = G_FormulaOne.HeroDamage(level, heroStaticInfo.baseStats.damage);
        heroStat.speed = G_FormulaOne.HeroSpeed(level, heroStaticInfo.baseStats.speed);

        HeroCard thisHeroCard = new HeroCard(heroId, heroType, level, heroStat);

        _heroInst = controllerTower.PlaceHero(thisHeroCard, 
            thisUndyingInfo.platformId, 
            false,
            false,
            OnPlaceCallback,
            false,
            true);

        yield return null;
        heroLandImpact.SetActive(true);
    }

    void OnPlaceCallback(S_TowerObject objInst)
    {
        AddHeroBullet((S_Unit)objInst);
        _finInitHero = true;
        _spawnedHero = true;
    }

    void AddHeroBullet(S_Unit heroInst)
    {
        if(!heroInst.HasBullet)
        heroInst.AddBullet(_heroBullet, true);
    }
}
