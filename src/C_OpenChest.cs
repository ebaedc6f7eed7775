/*
 * Loads the open-chest prefab asynchronously from Resources, wires it to this controller, and
 * keeps it hidden until a chest is opened. While the chest panel plays, it takes the place of the
 * root UI canvas. StartOpenChest disables the root canvas, resets the panel, waits one frame, then
 * shows the panel and runs its chest routine, and OnChestOpenDone reverses this.
 * InitializeController or ReconnectController must run first, because both set rootCanvas and
 * openChestInst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_OpenChest : C_GameController
{
    S_OpenChest openChestInst;
    Canvas rootCanvas;

    #region Interface
    public override IEnumerator InitializeController()
    {
        // Load Open Chest Prefab
        rootCanvas = GameObject.Find("RootUI").GetComponent<Canvas>();
        ResourceRequest req = Resources.LoadAsync<GameObject>("UI/P_OpenChest");
        yield return req;
        openChestInst = ((GameObject)Instantiate(req.asset)).GetComponent<S_OpenChest>();
        // The panel's canvas renders through the main camera, which must exist at load time.
        openChestInst.GetComponent<Canvas>().worldCamera = Camera.main;
        openChestInst.controllerOpenChest = this;
        openChestInst.gameObject.SetActive(false);
    }

    /// <summary>
    /// Repeats the initialize steps and replaces openChestInst with a freshly instantiated panel.
    /// </summary>
    public override IEnumerator ReconnectController()
    {
        // Reload Open Chest Prefab
        rootCanvas = GameObject.Find("RootUI").GetComponent<Canvas>();
        ResourceRequest request = Resources.LoadAsync<GameObject>("UI/P_OpenChest");
        yield return request;
        GameObject openChestObject = (GameObject)Instantiate(request.asset);
        openChestInst = openChestObject.GetComponent<S_OpenChest>();
        openChestInst.GetComponent<Canvas>().worldCamera = Camera.main;
        openChestInst.controllerOpenChest = this;
        openChestInst.gameObject.SetActive(false);
    }

    public override IEnumerator PostInitSetting() { yield break; }
    #endregion

    #region Coroutine
    public void          StartOpenChest(Chest chestData)
    {
        StartCoroutine(StartOpenChestRoutine(chestData));
    }

    public IEnumerator   StartOpenChestRoutine(Chest chestData)
    {
        // Hides the whole root UI while the chest panel is shown; OnChestOpenDone re-enables it.
        rootCanvas.enabled = false;
        openChestInst.ResetPanel();
        yield return null;
        openChestInst.gameObject.SetActive(true);
        // Started as a separate coroutine, so this routine ends without waiting for the chest to
        // finish opening.
        StartCoroutine(openChestInst.OpenChest(chestData));
    }
    #endregion

    #region Public
    public void          OnChestOpenDone()
    {
        openChestInst.gameObject.SetActive(false);
        rootCanvas.enabled = true;
    }
    #endregion
}
