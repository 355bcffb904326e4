// Stands in for NGUI's UILocalize: puts the localized text of its key into the UILabel on the same object.
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILocalize : MonoBehaviour
{
    public string key;

    bool mStarted;

    public string value
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            UILabel label = GetComponent<UILabel>();
            if (label != null) label.text = value;
        }
    }

    protected void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    protected void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    // Also sent as a message when the key changes; with no key the label's own text is the key.
    protected internal void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null) key = label.text;
        }
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}
