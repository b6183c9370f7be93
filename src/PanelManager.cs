using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One layer of panels (screens or popups). One panel is open at a time; the panels it replaced
/// are kept with their data, and closing the current one reopens the previous.
/// </summary>
public class PanelManager : MonoBehaviour
{
    private MenuSystem menuSystem;
    private MenuPanel currentPanel;
    private Hashtable currentData;
    private Stack<KeyValuePair<MenuPanel, Hashtable>> history = new Stack<KeyValuePair<MenuPanel, Hashtable>>();

    /// <summary>
    /// The open panel, null when none.
    /// </summary>
    public MenuPanel CurrentlyOpen
    {
        get
        {
            return currentPanel;
        }
    }

    /// <summary>
    /// The MenuSystem that uses this manager as one of its layers; panels opened here get it.
    /// </summary>
    private MenuSystem MenuSystem
    {
        get
        {
            if (menuSystem == null)
            {
                foreach (MenuSystem system in FindObjectsOfType<MenuSystem>())
                {
                    if (system.guiLayer == this || system.popupLayer == this)
                    {
                        menuSystem = system;
                    }
                }
            }

            return menuSystem;
        }
    }

    public void OpenPanel(MenuPanel panel)
    {
        OpenPanel(panel, null);
    }

    /// <summary>
    /// The open panel closes and is kept in the history; the new one opens with data (may be null).
    /// </summary>
    public void OpenPanel(MenuPanel panel, Hashtable data)
    {
        if (currentPanel != null)
        {
            Hide(currentPanel);
            history.Push(new KeyValuePair<MenuPanel, Hashtable>(currentPanel, currentData));
        }

        Show(panel, data);
    }

    /// <summary>
    /// Closes the open panel and reopens the one before it, if any.
    /// </summary>
    public void CloseCurrent()
    {
        if (currentPanel == null)
        {
            return;
        }

        Hide(currentPanel);
        currentPanel = null;
        currentData = null;

        if (history.Count > 0)
        {
            KeyValuePair<MenuPanel, Hashtable> previous = history.Pop();
            Show(previous.Key, previous.Value);
        }
    }

    public void OpenPreviousPanel()
    {
        CloseCurrent();
    }

    private void Show(MenuPanel panel, Hashtable data)
    {
        currentPanel = panel;
        currentData = data;

        panel.MenuSystem = MenuSystem;
        panel.gameObject.SetActive(true);
        panel.OnOpened(data);

        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(panel.InitiallySelected);
        }
    }

    private void Hide(MenuPanel panel)
    {
        panel.OnWillClose();
        panel.gameObject.SetActive(false);
    }
}
