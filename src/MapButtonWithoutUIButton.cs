/*
 * Base class for buttons that do their own hit testing. A caller passes a touch position and scale
 * to pushDown, which tests them against areaSprite's scaled bounds widened by a margin. The caller
 * then calls pushUp to fire OnClick, or pushCancel to drop the press. Subclasses override OnClick
 * and may override initButtonAndSetAreaSprite, which Start runs to enable the button.
 */
using UnityEngine;

public class MapButtonWithoutUIButton : MonoBehaviour
{
    private bool isPushedDown = false;
    private bool mIsEnabled = false;
    private UIButtonAnimationSH scaleAnimator;
    private UISprite asdfsprite;

    public bool isEnabled
    {
        get
        {
            return mIsEnabled;
        }
        set
        {
            mIsEnabled = value;
        }
    }

    public UISprite areaSprite;

    void Awake()
    {
        scaleAnimator = gameObject.GetComponent<UIButtonAnimationSH>();
    }

    void Start()
    {
        initButtonAndSetAreaSprite();
    }

    protected virtual void initButtonAndSetAreaSprite()
    {
        mIsEnabled = true;
    }

    /// <summary>
    /// The box is areaSprite's size centred on the object's localPosition, with both multiplied by
    /// _scale, plus a 13-unit margin that is also scaled. For example, scale 0.5, local x 200 and
    /// width 100 accept x strictly between 68.5 and 131.5. _pos must be in that same scaled local
    /// space.
    /// </summary>
    protected bool isTouched(Vector3 _pos, float _scale)
    {
        if (gameObject.activeSelf == false)
        {
            return false;
        }

        float touchAreaSpan = 5.0f + 7.0f + 1.0f;
        touchAreaSpan *= _scale;

        Vector3 buttonPos = gameObject.transform.localPosition;
        buttonPos *= _scale;

        float bottonSpriteWidth = areaSprite.width;
        float bottonSpriteHeight = areaSprite.height;

        bottonSpriteWidth *= _scale;
        bottonSpriteHeight *= _scale;

        if (_pos.x > (buttonPos.x - bottonSpriteWidth / 2.0f - touchAreaSpan)
            && _pos.x < (buttonPos.x + bottonSpriteWidth / 2.0f + touchAreaSpan)
            && _pos.y > (buttonPos.y - bottonSpriteHeight / 2.0f - touchAreaSpan)
            && _pos.y < (buttonPos.y + bottonSpriteHeight / 2.0f + touchAreaSpan))
        {
            return true;
        }

        return false;
    }

    public virtual bool pushDown(Vector3 _pos, float _scale)
    {
        if ((mIsEnabled == true) && (isTouched(_pos, _scale) == true))
        {
            isPushedDown = true;

            if (scaleAnimator != null)
                scaleAnimator.OnPress(true);
        }
        else
        {
            isPushedDown = false;
        }
        return isPushedDown;
    }

    public virtual void pushUp()
    {
        if (isPushedDown == true)
        {
            OnClick();
        }
        pushCancel();
    }

    public virtual void pushCancel()
    {
        if (scaleAnimator != null)
            scaleAnimator.OnPress(false);
        isPushedDown = false;
    }

    protected virtual void OnClick()
    {
        CGLog.Error("Use Without Overriding");
    }
}
