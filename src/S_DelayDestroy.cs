using UnityEngine;

/// <summary>
/// Sweeper for clean garbage collection and memory release.
/// 
/// Used with effects that have set lengths only.
/// </summary>
public class S_DelayDestroy : MonoBehaviour
{
    #region Public Fields
    public float delay;
    #endregion

    #region Unity Callback Methods
    private void Start ()
    {
        // The delay is in seconds from Start; zero destroys the object at the end of this frame.
        Destroy ( this.gameObject, delay );
    }
    #endregion
}
