/*
 * Serializable pair of tooltip type and text, edited as one to eight lines.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class TooltipInfo {
    public TooltipObject tooltipType;
    [TextArea(1, 8)]
    public ObscuredString tipText;
}
