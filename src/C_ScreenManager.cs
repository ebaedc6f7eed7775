/*
 * Base for per-scene screen managers, which own an array of game controllers. Initialization runs
 * in two passes in array order: InitializeController on every controller, then PostInitSetting on
 * every controller, so the second pass can rely on all of them being set up. Null entries are
 * skipped. Subclasses supply OnScreenReady.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class C_ScreenManager : MonoBehaviour {
    public C_GameController[] gameControllers;

    /// <summary>
    /// Matches the exact runtime type only, so a subclass of T is not returned; returns null when
    /// nothing matches.
    /// </summary>
    public T GetGameController<T>() where T : C_GameController {
        foreach (C_GameController controller in this.gameControllers) {
            if (controller.GetType() == typeof(T)) {
                return (T)System.Convert.ChangeType(controller, typeof(T));
            }
        }
        return null;
    }

    public virtual IEnumerator InitializeScreen () {
        foreach (C_GameController controller in this.gameControllers) {
            if (controller != null) {
                // The back-reference is set before initialization so the controller can reach its
                // screen manager.
                controller.screenManager = this;
                yield return StartCoroutine(controller.InitializeController());
            }
        }
        foreach (C_GameController controller in this.gameControllers) {
            if (controller != null) {
                yield return StartCoroutine(controller.PostInitSetting());
            }
        }
    }

    /// <summary>
    /// Repeats both initialization passes.
    /// </summary>
    public IEnumerator ReconnectScreen () {
        foreach (C_GameController controller in this.gameControllers) {
            if (controller != null) {
                controller.screenManager = this;
                yield return StartCoroutine(controller.InitializeController());
            }
        }
        foreach (C_GameController controller in this.gameControllers) {
            if (controller != null) {
                yield return StartCoroutine(controller.PostInitSetting());
            }
        }
    }

    public abstract void OnScreenReady();
}
