/*
 * Places a beam at an offset and, when OnBeamAnimEnd is called, hands the stored tower object to
 * every OnBeamEnd subscriber.
 */
using UnityEngine;
public class S_HeroBeam : MonoBehaviour
{
    private S_TowerObject _instance;

    [Header("References")]
    public Transform offsetContainer;
    public System.Action<S_TowerObject> OnBeamEnd;
    public void Initialize(S_TowerObject instance, Vector3 offset)
    {
        _instance = instance;
        offsetContainer.localPosition = offset;
    }

    public void OnBeamAnimEnd()
    {
        // With no subscribers the call does nothing.
        if (OnBeamEnd != null) OnBeamEnd(_instance);
    }
}
