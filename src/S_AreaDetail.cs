/*
 * Shows one area's sprite and dims it while that area is locked. InitAreaInfo must run before
 * Start and OnDestroy, because both use the fields it sets. It subscribes CheckIfUnlock to the
 * panel's CheckAreaUnlock event, which is raised with an area id. Only the tile whose area matches
 * reacts, by setting its tint and enabling or disabling the panel's battle button.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_AreaDetail : MonoBehaviour
{
    private PVPPanel _pvpRef;

    private AreaStaticInfo _areaInfo;

    private Image _areaImg;

    /// <summary>
    /// Dark grey tint for a locked area; _defaultColor (white) shows the sprite in its own colours.
    /// </summary>
    private Color _lockedColor = new Color(0.34f, 0.34f, 0.34f, 1);
    private Color _defaultColor = new Color(1, 1, 1, 1);

    void Awake()
    {
        _areaImg = transform.Find("Image").GetComponent<Image>();
    }

    void OnDestroy()
    {
        _pvpRef.CheckAreaUnlock -= CheckIfUnlock;
    }

    void Start()
    {
        _areaImg.sprite = _areaInfo.areaSprite;
    }

    public void InitAreaInfo(PVPPanel pvpRef, AreaStaticInfo areaInfo)
    {
        _pvpRef = pvpRef;
        _pvpRef.CheckAreaUnlock += CheckIfUnlock;

        _areaInfo = areaInfo;
    }

    private void CheckIfUnlock(AreaId areaId)
    {
        if (areaId == _areaInfo.areaId)
        {
            // The tutorial area always unlocks. Any other area stays locked below its trophy
            // requirement, and also, outside test mode, while tutorial progress is 5 or less.
            if (areaId == AreaId.AREA_TUTORIAL)
            {
                _areaImg.color = _defaultColor;
                _pvpRef.EnableBattleButton(true);
            }
            else if (C_PlayerManager.Instance.playerData.PlayerTrophies < (int)_areaInfo.throphyRequired || (C_PlayerManager.Instance.playerData.TutorialProgress <= 5 && !C_PlayFabManager.Instance.testMode))
            {
                _areaImg.color = _lockedColor;
                _pvpRef.EnableBattleButton(false);
            }
            else
            {
                _areaImg.color = _defaultColor;
                _pvpRef.EnableBattleButton(true);
            }
        }
    }

    public void OnButtonClicked()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }
    }
}
