/*
 * Opens BottomMainMenuPanel through Locator.UIManager when the scene starts.
 */
using UnityEngine;

public class TestUI : MonoBehaviour
{
    private void Start()
    {
        Locator.UIManager.OpenPanel<BottomMainMenuPanel>();
    }
}
