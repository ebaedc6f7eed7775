using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the BasePanel screens. A panel is made from its view at Resources
/// "UI/Panels/&lt;type name&gt;" the first time it opens, under the "RootUI" object, named after its type,
/// and reused after that; one destroyed with its scene is made again.
/// </summary>
public class UIManager
{
    private const string PANEL_PATH = "UI/Panels/";
    private const string ROOT_UI = "RootUI";

    private readonly Dictionary<Type, BasePanel> panels = new Dictionary<Type, BasePanel>();

    public void OpenPanel(params Type[] types)
    {
        foreach (Type type in types)
        {
            Open(type, new object[0]);
        }
    }

    public void OpenPanel<T>(params object[] args) where T : BasePanel
    {
        Open(typeof(T), args);
    }

    public void OpenPanelCloseOther<T>() where T : BasePanel
    {
        foreach (Type type in new List<Type>(panels.Keys))
        {
            if (type != typeof(T))
            {
                ClosePanel(type);
            }
        }
        OpenPanel<T>();
    }

    public void ClosePanel<T>() where T : BasePanel
    {
        ClosePanel(typeof(T));
    }

    /// <summary>
    /// Without the animation the panel is hidden at once. Closing a panel that is not open does
    /// nothing.
    /// </summary>
    public void ClosePanel(Type type, bool isPlayAnimation = true)
    {
        BasePanel panel = GetPanel(type);
        if (panel == null || !panel.gameObject.activeSelf)
        {
            return;
        }
        panel.Close(isPlayAnimation);
    }

    public BasePanel GetPanel(Type type)
    {
        BasePanel panel;
        panels.TryGetValue(type, out panel);
        return panel;
    }

    private void Open(Type type, object[] args)
    {
        BasePanel panel = GetPanel(type);
        if (panel == null)
        {
            panel = Create(type);
            if (panel == null)
            {
                return;
            }
        }
        panel.Open(args);
    }

    private BasePanel Create(Type type)
    {
        GameObject view = Resources.Load<GameObject>(PANEL_PATH + type.Name);
        if (view == null)
        {
            Debug.LogError("UIManager: no panel view at Resources/" + PANEL_PATH + type.Name);
            return null;
        }

        GameObject go = UnityEngine.Object.Instantiate(view, GameObject.Find(ROOT_UI).transform, false);
        go.name = type.Name;
        BasePanel panel = go.GetComponent(type) as BasePanel;
        if (panel == null)
        {
            Debug.LogError("UIManager: the view " + PANEL_PATH + type.Name + " has no " + type.Name);
        }
        panels[type] = panel;
        return panel;
    }
}
