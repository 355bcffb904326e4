// Stands in for NGUI's UIWrapContent: lines its children up by name, one item size apart (no wrapping).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    public void SortAlphabetically()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i) children.Add(transform.GetChild(i));
        children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        UIScrollView scrollView = GetComponentInParent<UIScrollView>();
        bool horizontal = scrollView == null || scrollView.movement != UIScrollView.Movement.Vertical;
        for (int i = 0; i < children.Count; ++i)
        {
            Transform t = children[i];
            t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        }
    }
}
