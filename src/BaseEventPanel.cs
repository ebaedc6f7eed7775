/*
 * Base panel that adds its listeners and then calls OnRefresh each time it is enabled, and removes
 * them and stops its coroutines when disabled. Subclasses override the empty hooks.
 */
using UnityEngine;

public abstract class BaseEventPanel : MonoBehaviour, IEventListener {

    protected BaseEventPanel()
    {

    }

    protected virtual void OnRefresh()
    {
        
    }

    protected virtual void OnEnable()
    {
        AddListener();
        OnRefresh();
    }

    protected virtual void OnDisable()
    {
        RemoveListener();
        // StopAllCoroutines only stops coroutines that were started on this component.
        StopAllCoroutines();
    }

    public virtual void AddListener()
    {
        
    }

    public virtual void RemoveListener()
    {
        
    }
}
