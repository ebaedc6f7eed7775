using UnityEngine;

/// <summary>
/// No behaviour; only a component marker.
/// </summary>
public class S_BatteryIndicatorBar : MonoBehaviour {
	
}
