using UnityEngine;

/// <summary>
/// One bar of an S_BatteryIndicator. isReady is true while the bar is shown, so its GainBar or
/// LoseBar animation plays once per change.
/// </summary>
public class S_BatteryIndicatorBar : MonoBehaviour {
	
    public bool isReady;
}
