using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bars over the heroes on the field, driven by C_BattleUI_WorldSpace's unit events. A
/// spawned hero gets a pooled bar that follows it and shows Health / MaxHealth; the bar goes back
/// to the pool when the hero is destroyed. Must sit under the C_BattleUI_WorldSpace canvas.
/// </summary>
public class C_HeroHealthBar : C_GameController
{
    [Header("References")]
    public Slider healthBarPrefab;
    public Transform contHealthBar;
    public Vector2 healthBarOffset;

    private Camera mainCamera;
    private RectTransform canvasRect;
    private List<Slider> healthBarPool;
    private Dictionary<S_Unit, Slider> activeHealthBars;

    public override IEnumerator InitializeController()
    {
        mainCamera = Camera.main;
        canvasRect = GetComponentInParent<C_BattleUI_WorldSpace>().GetComponent<RectTransform>();
        healthBarPool = new List<Slider>();
        activeHealthBars = new Dictionary<S_Unit, Slider>();
        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    private void LateUpdate()
    {
        if (activeHealthBars == null) return;

        foreach (KeyValuePair<S_Unit, Slider> pair in activeHealthBars)
        {
            if (pair.Key != null)
            {
                SetHealthBarPosition(pair.Value, pair.Key);
            }
        }
    }

    public void InitializeHeroHealthBar(object sender, UnitStateInfo args)
    {
        Slider healthBar = null;
        for (int i = 0; i < healthBarPool.Count; i++)
        {
            if (!healthBarPool[i].gameObject.activeSelf)
            {
                healthBar = healthBarPool[i];
                break;
            }
        }
        if (healthBar == null)
        {
            healthBar = Instantiate(healthBarPrefab, contHealthBar, false);
            healthBarPool.Add(healthBar);
        }

        healthBar.gameObject.SetActive(true);
        activeHealthBars[args.unit] = healthBar;
        SetHealthBarPosition(healthBar, args.unit);
        healthBar.value = (float)(args.unit.Health / args.unit.MaxHealth);
    }

    public void UpdateHeroHealthBar(object sender, UnitStateInfo args)
    {
        Slider healthBar;
        if (activeHealthBars.TryGetValue(args.unit, out healthBar))
        {
            healthBar.value = (float)(args.unit.Health / args.unit.MaxHealth);
        }
    }

    public void ResetHeroHealthBar(object sender, UnitStateInfo args)
    {
        Slider healthBar;
        if (activeHealthBars.TryGetValue(args.unit, out healthBar))
        {
            healthBar.gameObject.SetActive(false);
            activeHealthBars.Remove(args.unit);
        }
    }

    /// <summary>
    /// Maps the hero's world position onto the canvas the same way C_BattleUI_WorldSpace places its
    /// damage numbers, then adds the offset.
    /// </summary>
    private void SetHealthBarPosition(Slider healthBar, S_Unit unit)
    {
        Vector2 viewportPosition = mainCamera.WorldToViewportPoint(unit.transform.position);
        healthBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(
            viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f + healthBarOffset.x,
            viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f + healthBarOffset.y);
    }
}
