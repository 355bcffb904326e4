using UnityEngine;

/// <summary>
/// Finds the scene's root UIPanel, the one popups are added to: an active panel with no panel
/// above it, preferably under the UIRoot. Found again once the cached one is gone or hidden.
/// </summary>
public static class UIPanelFinder
{
    private static UIPanel panel;

    public static UIPanel Panel
    {
        get
        {
            if (panel == null || panel.gameObject.activeInHierarchy == false)
            {
                panel = FindRootPanel();
            }
            return panel;
        }
    }

    private static UIPanel FindRootPanel()
    {
        UIPanel found = null;
        UIPanel[] panels = Object.FindObjectsOfType<UIPanel>();
        for (int i = 0; i < panels.Length; i++)
        {
            UIPanel candidate = panels[i];
            if (candidate.gameObject.activeInHierarchy == false)
            {
                continue;
            }
            Transform parent = candidate.transform.parent;
            if (parent != null && parent.GetComponentInParent<UIPanel>() != null)
            {
                continue;
            }
            if (candidate.GetComponentInParent<UIRoot>() != null)
            {
                return candidate;
            }
            if (found == null)
            {
                found = candidate;
            }
        }
        return found;
    }
}
