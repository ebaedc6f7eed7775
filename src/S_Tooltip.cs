/*
 * Fills the tooltip's two text fields from the controller's data and plays its show animation with
 * one of two background images. controllerTooltip must be assigned before SetText, and Awake must
 * have run before ShowTooltip.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_Tooltip : MonoBehaviour
{
    private Animator _anim;

    [HideInInspector]
    public C_Tooltip controllerTooltip;

    [Header("References")]
    public Text txtFitter;
    public Text txtContent;
    public I2.Loc.Localize fitterLoc;
    public I2.Loc.Localize contentLoc;
    public Image imgBackgroundTopDown;
    public Image imgBackgroundBottomUp;

    private void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    public virtual void SetText(TooltipObject obj, int fontSize)
    {
        txtFitter.fontSize = fontSize;
        txtContent.fontSize = fontSize;
        // Both fields get the same string and font size; an unknown type throws from the
        // dictionary lookup.
        txtFitter.text = (string)controllerTooltip.GetTooltipInfo(obj).tipText;
        txtContent.text = (string)controllerTooltip.GetTooltipInfo(obj).tipText;
    }

    public virtual void ShowTooltip(TooltipMode mode)
    {
        _anim.enabled = true;
        _anim.Play("ShowTooltip");

        // Any other mode leaves both backgrounds as they were.
        switch (mode)
        {
            case TooltipMode.TOP_DOWN:
                imgBackgroundTopDown.enabled = true;
                imgBackgroundBottomUp.enabled = false;
                break;
            case TooltipMode.BOTTOM_UP:
                imgBackgroundBottomUp.enabled = true;
                imgBackgroundTopDown.enabled = false;
                break;
        }
    }
}
