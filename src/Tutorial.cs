/*
 * Serializable step data for the tutorial: each Tutorial is one step, and an SO_Tutorial asset
 * holds the ordered steps plus a custom-configuration flag.
 */
using UnityEngine;

[System.Serializable]
public class Tutorial {
    public string description;
    public string localizeTerm;
    public bool displayOggly;
    public Vector2 handPosition;
    public Vector2 fourRatioThreeAspectRatioHandPosition;
    public string[] siblingPath;
    public bool globalTouch = true;
}

[UnityEngine.CreateAssetMenu(menuName = "Tutorial")]
public class SO_Tutorial : ScriptableObject {
    public bool customConfiguration;
    public Tutorial[] values;
}
