using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-space overlay for floating damage, regeneration and energy numbers, and a relay of unit
/// events to child controllers such as the hero health bar.
/// </summary>
public class C_BattleUI_WorldSpace : C_GameController
{
    public event EventHandler<UnitStateInfo> OnUnitTakeDamage;
    public event EventHandler<UnitStateInfo> OnUnitSpawned;
    public event EventHandler<UnitStateInfo> OnUnitDestroyed;

    private UnityEngine.Vector2 screenSize;
    private UnityEngine.Vector2 regenVisualRNGPosition;

    private Camera mainCamera;
    private RectTransform canvasRect;
    private GameObject regenVisualPrefab;
    private GameObject damageVisualPrefab;
    private GameObject energyDeductVisualPrefab;
    private List<Text> regenVisualList_TowerLeft;
    private List<Text> regenVisualList_TowerRight;
    private List<S_ChickenRice> takeDamageVisualList;
    private List<Text> energyDeductVisualList;

    //Regenerator Number visual position constraints
    public Vector2 regenVisualTopLeft;
    public Vector2 regenVisualBottomRight;

    //Damage visual position constraints
    public float takeDamagePosThresholdTop;
    public float takeDamagePosThresholdBottom;
    public float takeDamagePosThresholdLeft;
    public float takeDamagePosThresholdRight;

    public C_GameController[] gameControllers;

    //Wezard level indicators
    [Header("References")]
    public Text txtPlayerLevel_PlayerLeft;
    public Text txtPlayerLevel_PlayerRight;

    public Transform contTowerLeftRegenVisual;
    public Transform contTowerRightRegenVisual;
    public Transform contTakeDamageVisual;
    public Transform contEnergyDeductVisual;

    //This controller control all of the
    //world-space UI, damage overhead, regen overhead, and etc

    public override IEnumerator InitializeController()
    {
        mainCamera = Camera.main;

        // The canvas is sized to the camera's screen size, and the later position maths maps
        // viewport coordinates onto this size.
        screenSize = mainCamera.GetComponent<C_Camera>().GetScreenSize();
        canvasRect = GetComponent<RectTransform>();
        canvasRect.sizeDelta = new UnityEngine.Vector2(screenSize.x, screenSize.y);
        regenVisualRNGPosition = new UnityEngine.Vector2();
        regenVisualList_TowerLeft = new List<Text>();
        regenVisualList_TowerRight = new List<Text>();
        takeDamageVisualList = new List<S_ChickenRice>();
        energyDeductVisualList = new List<Text>();

        var req = Resources.LoadAsync<GameObject>("Battle/UI/P_RegenVisual");
        yield return req;
        regenVisualPrefab = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/UI/P_DamageVisual");
        yield return req;
        damageVisualPrefab = (GameObject)req.asset;

        req = Resources.LoadAsync<GameObject>("Battle/UI/P_EnergyDeductVisual");
        yield return req;
        energyDeductVisualPrefab = (GameObject)req.asset;

        foreach (var controller in gameControllers)
        {
            // The exact type is compared, so subclasses of C_HeroHealthBar are not subscribed to
            // unit events.
            if(controller.GetType() == typeof(C_HeroHealthBar))
            {
                OnUnitTakeDamage += ((C_HeroHealthBar)controller).UpdateHeroHealthBar;
                OnUnitSpawned += ((C_HeroHealthBar)controller).InitializeHeroHealthBar;
                OnUnitDestroyed += ((C_HeroHealthBar)controller).ResetHeroHealthBar;
            }
            // Child controllers start one after another, each only after the previous one
            // finishes.
            yield return StartCoroutine(controller.InitializeController());
        }
    }

    //Post-Init method, this will be called
    //after all controllers are done being initialized
    public override IEnumerator PostInitSetting()
    {
        foreach (var controller in gameControllers)
        {
            yield return StartCoroutine(controller.PostInitSetting());
        }
    }

    public void Initialize(int playerLeftLevel, int playerRightLevel)
    {
        txtPlayerLevel_PlayerLeft.text = playerLeftLevel.ToString();
        txtPlayerLevel_PlayerRight.text = playerRightLevel.ToString();
    }

    public void SetLevelIndicatorActive(object sender, TowerFlag args)
    {
        if(args.towerId == TowersId.TOWER_LEFT)
        {
            txtPlayerLevel_PlayerLeft.gameObject.SetActive((bool)args.value);
        }
        else if(args.towerId == TowersId.TOWER_RIGHT)
        {
            txtPlayerLevel_PlayerRight.gameObject.SetActive((bool)args.value);
        }
    }

    /// <summary>
    /// Function to activate damage visual, it will activate 
    /// the unused existing visual instance or spawn
    /// a new one if none of the instance is available
    /// </summary>
    /// <param name="damageInfo"></param>
    public void SpawnDamageHitVisual(DamageInfo damageInfo)
    {
        // Damage visuals are pooled; an entry is reused once its isReady flag turns true again,
        // which is set through ReadyRoutine rather than through the object being inactive.
        for (int i = 0; i < takeDamageVisualList.Count; i++)
        {
            if (takeDamageVisualList[i].isReady)
            {
                StartTakeDamageVisual(takeDamageVisualList[i], damageInfo);
                return;
            }
        }
        //Fall-through scenarios, if execution goes here
        //Create new text-indicator instance
        S_ChickenRice instance = Instantiate(damageVisualPrefab).transform.Find("Text_RegenCount").GetComponent<S_ChickenRice>();
        instance.transform.parent.SetParent(contTakeDamageVisual, false);
        takeDamageVisualList.Add(instance);
        StartTakeDamageVisual(instance, damageInfo);
    }

    /// <summary>
    /// Function to activate energy deduct text, it will activate 
    /// the unused existing text instance or spawn
    /// a new one if none of the instance is available
    /// </summary>
    /// <param name="edInfo"></param>
    public void SpawnEnergyDeductVisual(EnergyDeductInfo edInfo)
    {
        for (int i = 0; i < energyDeductVisualList.Count; i++)
        {
            // Energy and regeneration visuals count as free once their text object is inactive,
            // which depends on their animation turning it off.
            if (!energyDeductVisualList[i].gameObject.activeSelf)
            {
                StartEnergyDeductVisual(energyDeductVisualList[i], edInfo);
                return;
            }
        }
        //Fall-through scenarios, if execution goes here
        //Create new text-indicator instance
        Text instance = Instantiate(energyDeductVisualPrefab).transform.Find("Text_RegenCount").GetComponent<Text>();
        instance.transform.parent.SetParent(contEnergyDeductVisual, false);
        energyDeductVisualList.Add(instance);
        StartEnergyDeductVisual(instance, edInfo);
    }

    /// <summary>
    /// Function to activate regen visual, it will activate 
    /// the unused existing visual instance or spawn
    /// a new one if none of the instance is available
    /// </summary>
    /// <param name="regenInfo"></param>
    public void SpawnRegenNumber(object sender, RegenInfo regenInfo)
    {
        Transform contNumberIndicator = null;
        // Each tower has its own pool and container, so a number always appears above its own
        // tower.
        if (regenInfo.towerId == TowersId.TOWER_LEFT)
        {
            contNumberIndicator = contTowerLeftRegenVisual;
            for (int i = 0; i < regenVisualList_TowerLeft.Count; i++)
            {
                if (!regenVisualList_TowerLeft[i].gameObject.activeSelf)
                {
                    StartRegenAnim(regenVisualList_TowerLeft[i], regenInfo.regenAmount);
                    return;
                }
            }
            //Fall-through scenarios, if execution goes here
            //Create new text-indicator instance
            Text instance = Instantiate(regenVisualPrefab).transform.Find("Text_RegenCount").GetComponent<Text>();
            instance.transform.parent.SetParent(contNumberIndicator, false);
            regenVisualList_TowerLeft.Add(instance);
            StartRegenAnim(instance, regenInfo.regenAmount);
        }
        else if (regenInfo.towerId == TowersId.TOWER_RIGHT)
        {
            contNumberIndicator = contTowerRightRegenVisual;
            for (int i = 0; i < regenVisualList_TowerRight.Count; i++)
            {
                if (!regenVisualList_TowerRight[i].gameObject.activeSelf)
                {
                    StartRegenAnim(regenVisualList_TowerRight[i], regenInfo.regenAmount);
                    return;
                }
            }
            //Fall-through scenarios, if execution goes here
            //Create new text-indicator instance
            Text instance = Instantiate(regenVisualPrefab).transform.Find("Text_RegenCount").GetComponent<Text>();
            instance.transform.parent.SetParent(contNumberIndicator, false);
            regenVisualList_TowerRight.Add(instance);
            StartRegenAnim(instance, regenInfo.regenAmount);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Start anim for regen visual
    /// </summary>
    /// <param name="regenVisual">Visual component to show</param>
    /// <param name="amount">The regen amount to display</param>
    public void StartRegenAnim(Text regenVisual, double amount)
    {
        // Each number gets a random spot within the set rectangle so repeated regen numbers don't
        // stack on each other.
        regenVisualRNGPosition.x = UnityEngine.Random.Range(regenVisualTopLeft.x, regenVisualBottomRight.x);
        regenVisualRNGPosition.y = UnityEngine.Random.Range(regenVisualTopLeft.y, regenVisualBottomRight.y);
        regenVisual.transform.parent.GetComponent<RectTransform>().anchoredPosition = regenVisualRNGPosition;
        regenVisual.transform.parent.GetComponent<Animator>().SetTrigger("MoveUp");
        // Convert.ToInt16 rounds to the nearest value and throws on amounts outside the short
        // range.
        regenVisual.text = "+" + Convert.ToInt16(amount).ToString();
    }

    //Start anim for damage visual
    public void StartTakeDamageVisual(S_ChickenRice chickenRice, DamageInfo damageInfo)
    {
        //Get references
        chickenRice.gameObject.SetActive(true);
        chickenRice.isReady = false;
        // The instance stays unusable for 1 second, which is about how long "MoveUpLonger" is
        // expected to take.
        StartCoroutine(chickenRice.ReadyRoutine(1f));
        Text instance = chickenRice.GetComponent<Text>();
        Vector2 hitVisualPosition;

        // 9999 marks that no bullet height is known, so the tower's own position is used.
        if (damageInfo.bulletYPos == 9999f)
        {
            hitVisualPosition = damageInfo.towerObj.transform.position;
        }
        else
        {
            hitVisualPosition = new Vector2(damageInfo.towerObj.transform.position.x, damageInfo.bulletYPos);
        }

        //Take visual pos then convert to world pos
        //Offset and clamp the position to make visual looks nice
        Vector2 visualWorldPosition = mainCamera.WorldToViewportPoint(hitVisualPosition);
        Vector2 visualPositionClamped = new Vector2(
            visualWorldPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            visualWorldPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);

        if (visualPositionClamped.x > takeDamagePosThresholdRight)
        {
            visualPositionClamped.x = takeDamagePosThresholdRight;
        }
        else if (visualPositionClamped.x < takeDamagePosThresholdLeft)
        {
            visualPositionClamped.x = takeDamagePosThresholdLeft;
        }

        if (visualPositionClamped.y < takeDamagePosThresholdBottom)
        {
            visualPositionClamped.y = takeDamagePosThresholdBottom;
        }
        else if (visualPositionClamped.y > takeDamagePosThresholdTop)
        {
            visualPositionClamped.y = takeDamagePosThresholdTop;
        }

        //Set position and starts the animation
        instance.transform.parent.GetComponent<RectTransform>().anchoredPosition = visualPositionClamped;

        instance.transform.parent.GetComponent<Animator>().SetTrigger("MoveUpLonger");
        // The colour is picked from the signed damage, before the sign is dropped below.
        instance.color = instance.GetComponent<S_ChickenRice>().GetColorByDamageValue((double)damageInfo.damage);

        double damageValue = (double)damageInfo.damage;
        // Negative damage is shown as its absolute value.
        if (damageValue < 0)
        {
            damageValue *= -1;
        }

        // The critical marker is set only for non-zero damage, so a zero hit keeps whatever marker
        // the pooled instance last showed.
        if(damageValue > 0 && chickenRice.objectCriticalHitDisplay != null)
        {
            chickenRice.objectCriticalHitDisplay.SetActive(damageInfo.isCritical);
        }

        instance.text = Convert.ToInt32(damageValue).ToString();
    }

    public void StartEnergyDeductVisual(Text instance, EnergyDeductInfo edInfo)
    {
        //Get references
        instance.gameObject.SetActive(true);
        instance.transform.parent.Find("Img_EnergyIcon").gameObject.SetActive(true);
        instance.transform.parent.Find("Text_RegenCount_Default").gameObject.SetActive(true);

        //Take visual pos then convert to world pos
        //Offset and clamp the position to make visual looks nice
        Vector2 visualWorldPosition = mainCamera.WorldToViewportPoint(edInfo.pos);
        Vector2 visualPositionClamped = new Vector2(
            visualWorldPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            visualWorldPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f + 100);

        //Set position and starts the animation
        instance.transform.parent.GetComponent<RectTransform>().anchoredPosition = visualPositionClamped;

        instance.transform.parent.GetComponent<Animator>().SetTrigger("EnergyDeduct");
        instance.text = Convert.ToInt16(edInfo.count).ToString();
    }

    public void UnitTakeDamage(DamageInfo args)
    {
        if (OnUnitTakeDamage != null)
        {
            // The damaged object is cast to S_Unit, so this throws when the object isn't a unit.
            OnUnitTakeDamage(this, new UnitStateInfo((S_Unit)args.towerObj));
        }
    }

    public void UnitSpawned(object sender, UnitStateInfo args)
    {
        if (OnUnitSpawned != null)
        {
            OnUnitSpawned(sender, args);
        }
    }

    public void UnitDestroyed(object sender, UnitStateInfo args)
    {
        if (OnUnitDestroyed != null)
        {
            OnUnitDestroyed(sender, args);
        }
    }
}
