/*
 * Every half second, writes a frame rate to the assigned UI Text, taken from the last frame's
 * duration alone rather than averaged over the interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSScript : MonoBehaviour
{
    #region Public Fields
    public Text text;
    #endregion

    #region Unity Callback Methods
    private void Start ()
    {
        StartCoroutine( ShowFPS() );
    }
    #endregion

    #region Private Methods
    private IEnumerator ShowFPS()
    {
        while ( true )
        {
            yield return new WaitForSeconds( 0.5f );

            // Example: a last frame lasting 0.02 s gives 1 / 0.02 = 50.
            float fps = 1 / Time.deltaTime;
            text.text = fps.ToString();
        }
    }
    #endregion
}
