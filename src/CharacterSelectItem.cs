/*
 * Each item of a horizontally wrapping character carousel rescales and offsets its visual child
 * every frame by its distance from the panel's clip offset. When it comes within half an item of
 * that point it asks the shared scroll panel for the selection through TryItem. SetData fills the
 * sprites, labels and lock state, so it must run before the item is shown. A press, or a recommend
 * notification whose id matches this character, posts CharacterSelectItem_Selected and asks the
 * panel to center this item. The observer added in Awake is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectItem : MonoBehaviour
{
    public int level;
    public string characterName;
    public string sourceSkillSpriteName;
    public int sourceSkillCount;
    public string targetSkillSpriteName;

    public int listIndex;

    public GameObject itemObject;
    public GameObject selectedCharacterInfoObject;
    public UISprite skillSourceSprite;
    public UISprite skillSprite;
    public UILabel skillSourceCountLabel;
    public UILabel characterLevelLabel;
    public UISprite characterLockSprite;

    public CharacterData characterData;
    public RawCharacterData rawCharacterData;

    public bool isCollected;
    public UISprite sprite;
    public UISprite shadowSprite;
    public float scale = 1.0f;
    public float moveValuex = 90.0f;
    public float moveValuey = 55.0f;

    /// <summary>
    /// Horizontal offset of the item from the panel's clip offset; it is 0 when no panel is set, a
    /// case Wrap skips anyway.
    /// </summary>
    public float PositionX
    {
        get
        {
            if (panel != null)
            {
                return transform.localPosition.x - panel.clipOffset.x;
            }

            return 0.0f;
        }
    }

    public CharacterSelectScrollPanel characterSelectScrollPanel;
    public UIPanel panel;
    public float clipx;
    public float positionx;

    public bool pressed;

    private void Awake()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.AddObserver(On_CharacterRecommend_Clicked, Message.CharacterRecommend_Clicked);
        }
    }

    private void Start()
    {
        Wrap();
    }

    private void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_CharacterRecommend_Clicked);
        }
    }

    private void Update()
    {
        Wrap();
    }

    private void Wrap()
    {
        if (panel != null)
        {
            // Half of the panel width plus one item. For example, width 720 and itemSize 240 give
            // clipx 480.
            clipx = (panel.width + characterSelectScrollPanel.wrapContent.itemSize) / 2.0f;
            positionx = PositionX;
            float absx = Mathf.Abs(positionx);


            // f is 1 at the center, 0 at clipx and negative beyond it; absx 120 gives
            // (480-120)/480 = 0.75. Lerp clamps the eased value to 0..1, so items past clipx
            // shrink to zero.
            float f = (clipx - absx) / clipx;
            scale = TransformData.easeOutCurve.Evaluate(f);
            itemObject.transform.localScale = Vector3.one * Mathf.Lerp(0.0f, 1.0f, scale);

            // Within half an item of the center (under 120 for itemSize 240). TryItem accepts only
            // while the panel is not moving and this is not already the current item, so the
            // notification fires once per change.
            if (absx < characterSelectScrollPanel.wrapContent.itemSize / 2.0f)
            {
                if (characterSelectScrollPanel.TryItem(this))
                {
                    var userInfo = new Dictionary<string, object>();
                    userInfo.Add("characterSelectItem", this);
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterSelectItem_Selected, userInfo);
                }

                if (isCollected)
                {
                    selectedCharacterInfoObject.SetActive(false);
                }
            }
            else
            {
                if (isCollected)
                {
                    selectedCharacterInfoObject.SetActive(false);
                }
            }

            // max runs from 0 at the center to 1 at clipx and is then eased. The child is pushed
            // back toward the center and down; max 0.5 on the right gives (-45, -27.5).
            float max = absx / clipx;
            max = TransformData.easeInCurve.Evaluate(max);
            if (positionx > 0.0f)
            {
                Vector3 localPosition = new Vector3(-moveValuex * max, -moveValuey * max, 0.0f);
                itemObject.transform.localPosition = localPosition;
            }
            else
            {
                Vector3 localPosition = new Vector3(moveValuex * max, -moveValuey * max, 0.0f);
                itemObject.transform.localPosition = localPosition;
            }
        }
    }

    /// <summary>
    /// isCollected starts true and is cleared if the manager reports the character as not
    /// collected. Level and skill values are read in both cases.
    /// </summary>
    public void SetData(CharacterData characterData)
    {
        this.characterData = characterData;
        rawCharacterData = characterData.RawCharacterData;

        sprite.spriteName = rawCharacterData.full_image;
        shadowSprite.spriteName = rawCharacterData.full_image;

        this.isCollected = true;
        level = Singleton<CharacterManager>.Instance.GetCollectedCharacterLevel(characterData.Index);
        characterName = Localization.Get(characterData.RawCharacterData.name);

        sourceSkillSpriteName = rawCharacterData.activeSkillData.skillSourceSpriteName;
        targetSkillSpriteName = rawCharacterData.activeSkillData.GetSkillSprite(level);
        // The int cast truncates the stored count, while the label below formats the GetValue
        // result directly.
        sourceSkillCount = (int)rawCharacterData.activeSkillData.GetValue(level);

        if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(characterData.Index) == false)
        {
            isCollected = false;

            // An uncollected character is tinted half grey and its lock sprite is shown; the
            // shadow keeps its own alpha.
            sprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            shadowSprite.color = new Color(0.5f, 0.5f, 0.5f, shadowSprite.alpha);
            
            selectedCharacterInfoObject.SetActive(false);
            characterLockSprite.gameObject.SetActive(true);
        }
        else
        {
            characterLockSprite.gameObject.SetActive(false);

            selectedCharacterInfoObject.SetActive(false);
            // Labels read like "Lv.3" and "x5".
            characterLevelLabel.text = string.Format("Lv.{0}", level);
            skillSourceSprite.spriteName = rawCharacterData.activeSkillData.skillSourceSpriteName;
            skillSprite.spriteName = rawCharacterData.activeSkillData.GetSkillSprite(level);
            skillSourceCountLabel.text = string.Format("x{0}", rawCharacterData.activeSkillData.GetValue(level));
        }
    }

    /// <summary>
    /// Only the main sprite's alpha is zeroed; the shadow stays visible.
    /// </summary>
    public void HideSprite()
    {
        if (sprite != null)
        {
            sprite.alpha = 0.0f;
        }
    }

    /// <summary>
    /// On press down, the panel's move coroutines stop and isMoving clears so the drag is not
    /// fought. On release, the selection is posted and the panel scrolls this item to the center.
    /// </summary>
    public void OnPress(bool pressed)
    {
        this.pressed = pressed;

        if (pressed == false)
        {
            var userInfo = new Dictionary<string, object>();
            userInfo.Add("characterSelectItem", this);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterSelectItem_Selected, userInfo);

            characterSelectScrollPanel.MoveToItem(this);

        }
        else
        {
            characterSelectScrollPanel.StopCoroutine();
        }
    }

    private void On_CharacterRecommend_Clicked(Notification notification)
    {
        // Compared with characterData.Index, the same key the panel uses for its item dictionary.
        int characterId = (int)notification.userInfo["recommendCharacterId"];
        if (characterId == characterData.Index)
        {
            var userInfo = new Dictionary<string, object>();
            userInfo.Add("characterSelectItem", this);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterSelectItem_Selected, userInfo);
            characterSelectScrollPanel.MoveToItem(this);
        }
    }
}
