/*
 * A clickable character that forwards clicks as a Character_Clicked notification and plays named
 * Animator states on request. Awake records the first UIAtlas found on a child sprite and turns
 * every child sprite, inactive ones too, into a button with a collider; Start finds the Animator
 * on the object or a child. Each animation method does nothing if no Animator was found.
 */
using UnityEngine;

/// <summary>
/// キャラクター(ひよこ)クラス
/// </summary>
public class Character : MonoBehaviour
{
    #region メソッド
    /// <summary>
    /// フレームワークのAwake
    /// </summary>
    private void Awake()
    {
        //UIAtlasの取得
        if(atlas == null)
        {
            // Runs only when no atlas was assigned, taking the first child sprite whose atlas is
            // set.
            var uiSprites = transform.GetComponentsInChildren<UISprite>();
            foreach(var uiSprite in uiSprites)
            {
                if(atlas == null && uiSprite.atlas != null)
                {
                    atlas = uiSprite.atlas;
                    break;
                }
            }
        }
        
        //タッチ可能にする
        var sprites = GetComponentsInChildren(typeof(UISprite), true);
        foreach(var sprite in sprites)
        {
            // Every child UISprite, inactive ones included, gets its own UIButton and a widget
            // collider.
            UIButton uiButton = sprite.gameObject.AddComponent<UIButton>();
            NGUITools.AddWidgetCollider(uiButton.gameObject, true);
            uiButton.tweenTarget = null;
            // Removing before adding keeps OnCharacterClicked registered once per button.
            EventDelegate.Remove(uiButton.onClick, OnCharacterClicked);
            EventDelegate.Add(uiButton.onClick, OnCharacterClicked);
        }
    }

    /// <summary>
    /// フレームワークのStart
    /// </summary>
    void Start ()
    {
        // Falls back to the first Animator among the children when the object has none.
        characterAnimator = gameObject.GetComponent<Animator>();
        if(characterAnimator == null)
        {
            characterAnimator = gameObject.GetComponentInChildren<Animator>();
        }
    }
	
	void Update ()
    {
	}

    /// <summary>
    /// デフォルトアニメ
    /// </summary>
    public void DefaultAnimation()
    {
        if(characterAnimator != null)
        {
            characterAnimator.Play("Default");
        }
    }

    /// <summary>
    /// アタックアニメ
    /// </summary>
    public void AttackAnimation()
    {
        if(characterAnimator != null)
        {
            characterAnimator.Play("Attack");
        }
    }

    /// <summary>
    /// スキル準備完了アニメ
    /// </summary>
    public void SkillReadyAnimation()
    {
        if(characterAnimator != null)
        {
            // Checks layer 0 so repeated calls do not restart SkillReady while it is playing.
            if(characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("SkillReady") == false)
            {
                characterAnimator.Play("SkillReady");
            }
        }
    }

    /// <summary>
    /// 勝利アニメ
    /// </summary>
    public void VictoryAnimation()
    {
        if(characterAnimator != null)
        {
            characterAnimator.Play("Victory");
        }
    }

    /// <summary>
    /// キャラクターが押された
    /// </summary>
    private void OnCharacterClicked()
    {
        // Posts without user info; listeners learn only that a click happened.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Character_Clicked);
    }
    #endregion

    #region フィールド
    /// <summary>アニメータ</summary>
	protected Animator characterAnimator;
    /// <summary>UIAtlas</summary>
    [HideInInspector]
	public UIAtlas atlas;
    #endregion
}
