/*
 * Loads tooltip text data and two tooltip prefabs, shows either tooltip at a given world position
 * on request, and hides both on any left mouse press. InitializeController must finish before
 * ShowTooltip, ShowDimensionTooltip or GetTooltipInfo are used, because they rely on the
 * dictionary and the instances it creates. S_Tooltip reads its text back through GetTooltipInfo,
 * using the controller reference set here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_Tooltip : C_GameController
{
    private S_DimensionTooltip _dimensionTooltipInst;
    private S_Tooltip _tooltipInst;
    private Dictionary<TooltipObject, TooltipInfo> _tooltipDict;

    /// <summary>
    /// Runs every frame, so a shown tooltip stays up only until the next left button press
    /// anywhere.
    /// </summary>
    public void Update()
    {
        if (Input.GetMouseButtonDown(0) == true)
            CloseTooltip();
    }

    public override IEnumerator InitializeController()
    {
        _tooltipDict = new Dictionary<TooltipObject, TooltipInfo>();

        // Load Static Data
        ResourceRequest req = Resources.LoadAsync<SO_TooltipStaticData>("99_StaticDatas/TooltipStaticData");
        yield return req;

        SO_TooltipStaticData data = (SO_TooltipStaticData)req.asset;

        foreach (TooltipInfo info in data.tooltipData)
        {
            // Only the first entry per tooltip type is kept; later duplicates in the static data
            // are skipped.
            if (_tooltipDict.ContainsKey(info.tooltipType) == false)
                _tooltipDict.Add(info.tooltipType, info);
        }

        // Instantiate tooltip
        req = Resources.LoadAsync<GameObject>("Global/P_Tooltip");
        yield return req;
        _tooltipInst = ((GameObject)Instantiate(req.asset)).GetComponent<S_Tooltip>();
        _tooltipInst.transform.SetParent(transform, false);
        // S_Tooltip.SetText looks its text up through this reference, so it must be set before the
        // first ShowTooltip.
        _tooltipInst.controllerTooltip = this;
        _tooltipInst.gameObject.SetActive(false);

        req = Resources.LoadAsync<GameObject>("Global/P_Dimension_Tooltip");
        yield return req;
        _dimensionTooltipInst = ((GameObject)Instantiate(req.asset)).GetComponent<S_DimensionTooltip>();
        _dimensionTooltipInst.transform.SetParent(transform, false);
        _dimensionTooltipInst.gameObject.SetActive(false);
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public TooltipInfo GetTooltipInfo(TooltipObject type)
    {
        // Throws KeyNotFoundException if the static data had no entry for this type.
        return _tooltipDict[type];
    }

    public void ShowTooltip(TooltipObject type, Vector3 position, TooltipMode mode, int fontsize)
    {
        // The tooltip is activated first so its Animator can play in S_Tooltip.ShowTooltip.
        _tooltipInst.gameObject.SetActive(true);
        _tooltipInst.SetText(type, fontsize);
        _tooltipInst.ShowTooltip(mode);
        _tooltipInst.transform.position = position;

        C_LocalizationManager.instance.LocalizeTooltip(_tooltipInst.fitterLoc, type);
        C_LocalizationManager.instance.LocalizeTooltip(_tooltipInst.contentLoc, type);
    }

    public void ShowDimensionTooltip(AreaId areaId, Vector3 position)
    {
        _dimensionTooltipInst.gameObject.SetActive(true);
        _dimensionTooltipInst.SetText(areaId);
        _dimensionTooltipInst.ShowTooltip();
        _dimensionTooltipInst.transform.position = position;
    }

    public void CloseTooltip()
    {
        // These null checks matter because Update can run before the initialization coroutine has
        // created the instances.
        if (_tooltipInst != null)
            _tooltipInst.gameObject.SetActive(false);

        if (_dimensionTooltipInst != null)
            _dimensionTooltipInst.gameObject.SetActive(false);
    }
}
