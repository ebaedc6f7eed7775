/*
 * Abstract base for controllers that a screen manager assigns itself to and then runs through
 * InitializeController and PostInitSetting; ReconnectController defaults to doing nothing.
 */
using System.Collections;
using UnityEngine;

public abstract class C_GameController : MonoBehaviour
{
    [Header("Game Controller Settings")]
    public bool disableWhenDebug;
    [HideInInspector] public C_ScreenManager screenManager;
    protected bool _initialized = false;

    public abstract IEnumerator InitializeController();
    public abstract IEnumerator PostInitSetting();
    public virtual IEnumerator ReconnectController() {
        yield break;
    }
}
