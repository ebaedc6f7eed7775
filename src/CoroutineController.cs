using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour. It outlives scene loads, as the Locator
/// that hands it out does.
/// </summary>
public class CoroutineController : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
