using UnityEngine;

/// <summary>
/// The arena tooltip of the home page: the area's localized name and number.
/// </summary>
public class S_DimensionTooltip : MonoBehaviour
{
    private Animator _anim;

    [Header("References")]
    public I2.Loc.Localize dimensionNameLoc;
    public I2.Loc.Localize dimensionNumberLoc;

    private void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    public void SetText(AreaId areaId)
    {
        C_LocalizationManager.instance.LocalizeDimensions(areaId, dimensionNameLoc, dimensionNumberLoc);
    }

    public void ShowTooltip()
    {
        _anim.enabled = true;
        _anim.Play("ShowTooltip");
    }
}
