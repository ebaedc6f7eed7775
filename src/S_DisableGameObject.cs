using UnityEngine;

public class S_DisableGameObject : MonoBehaviour
{
    /// <summary>
    /// To be used within unity event system button handlers
    /// </summary>
    public void DisableGameObject()
    {
        // Deactivates rather than destroys, so the object can be shown again.
        gameObject.SetActive(false);
    }
}
