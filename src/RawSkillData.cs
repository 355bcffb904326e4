/*
 * Skill record for a character, read from a table: condition, object and value columns, seven
 * per-level values, skill names and sprites, and purchase data. Integer properties parse their
 * string column with Convert.ToInt32 on first read and cache the result in a private field that
 * starts at -100. Per-level lookups build their seven-element array on the first call and keep it.
 * BlockMaxCount and IncreaseValue ask CharacterManager for the owning character's collected level
 * and read the matching value through GetValue.
 */
using UnityEngine;

// Raw data from csv
[System.Serializable]
public class RawSkillData
{
    public int index;
    public int character_index;                         // 캐릭터 인덱스
    public string name;                                 // 스킬 이름
    public string skillType;                            // 스킬 타입
    public string type;                                 // active/passive
    public string condition_uid;                        // (기획)스킬 조건 id
    public string condition1;                           // 스킬 조건 1-피버 블록, 특정 타입 블록
    public string condition2;                           // 스킬 조건 2-블록 색상
    public string condition3;                           // 스킬 조건 3-
    public string object1;
    public string object2;
    public string value1;
    public string value2;
    public float lv1;
    public float lv2;
    public float lv3;
    public float lv4;
    public float lv5;
    public float lv6;
    public float lv7;
    public string purchaseType;
    public int price;

    public int purchaseIndex;

    public string skillSourceSpriteName;                // 스킬 설명창에 쓰이는 스킬 스프라이트
    public string skillSpriteName;                      // 스킬 아이콘 스프라이트 이름
    public string skillNameKey;                         // 스킬 이름텍스트 key
    public string skillDescriptionKey;                  // 스킬 설명텍스트 key

    public float[] levelValues;
    public string[] levelSkills;

    public string lv1Skill = string.Empty;
    public string lv2Skill = string.Empty;
    public string lv3Skill = string.Empty;
    public string lv4Skill = string.Empty;
    public string lv5Skill = string.Empty;
    public string lv6Skill = string.Empty;
    public string lv7Skill = string.Empty;

    public string[] levelSprites;

    public string lv1Sprite = string.Empty;
    public string lv2Sprite = string.Empty;
    public string lv3Sprite = string.Empty;
    public string lv4Sprite = string.Empty;
    public string lv5Sprite = string.Empty;
    public string lv6Sprite = string.Empty;
    public string lv7Sprite = string.Empty;

    /// <summary>
    /// -100 marks a cached value as not yet parsed. A column that really parses to -100 is parsed
    /// again on every read but still returns -100.
    /// </summary>
    private int color = -100;
    private int blockMaxCount = -100;
    private int increaseCount = -100;
    private int increaseMoveCount = -100;
    private int addonCount = -100;

    public RawSkillData()
    {
        type = string.Empty;
        condition_uid = string.Empty;
        condition1 = string.Empty;
        condition2 = string.Empty;
        condition3 = string.Empty;
        value1 = string.Empty;
        value2 = string.Empty;
        object1 = string.Empty;
        object2 = string.Empty;
        purchaseType = string.Empty;
        price = 0;
        // purchaseIndex starts at 10, while name, skillType and the sprite and text keys are left
        // null.
        purchaseIndex = 10;
    }

    public string BlockName
    {
        get { return condition1; }
    }

    public int BlockColor
    {
        get
        {
            // Convert.ToInt32 gives 0 for a null string but throws FormatException for the empty
            // string the constructor sets. condition2 must therefore hold a number before
            // BlockColor is read.
            if (color == -100)
            {
                color = System.Convert.ToInt32(condition2);
            }
            return color;
        }
    }

    /// <summary>블록 최대 생성 개수(캐릭터 레벨 정보를 받아서 스킬 레벨별 블록 최대 개수를 가져옵니다.)</summary>
    public int BlockMaxCount
    {
        get
        {
            int level = Singleton<CharacterManager>.Instance.GetCollectedCharacterLevel(character_index);
            float value = GetValue(level);

            // The float level value is truncated, not rounded, so 2.9 becomes 2.
            return (int)value;
        }
    }

    /// <summary>배속 스킬 시 증가 수치</summary>
    public float IncreaseValue
    {
        get
        {
            // Nothing is cached here, so a change in character level shows up on the next read.
            int level = Singleton<CharacterManager>.Instance.GetCollectedCharacterLevel(character_index);
            float value = GetValue(level);

            return value;
        }
    }

    public float GetValue(int level)
    {
        if(levelValues == null)
        {
            // The array is built once, so changing lv1 to lv7 after the first call does not affect
            // later results.
            levelValues = new float[] { lv1, lv2, lv3, lv4, lv5, lv6, lv7 };
        }

        // Levels above the array length clamp to the last entry: with seven values, level 9 reads
        // lv7 and level 3 reads lv3. Level 0 or below gives index -1 and throws
        // IndexOutOfRangeException, so callers must pass level 1 or higher.
        if (level >= levelValues.Length)
        {
            level = levelValues.Length;
        }

        return levelValues[level - 1];
    }

    public string GetSkill(int level)
    {
        if (levelSkills == null)
        {
            levelSkills = new string[]
            {
                lv1Skill,
                lv2Skill,
                lv3Skill,
                lv4Skill,
                lv5Skill,
                lv6Skill,
                lv7Skill
            };
        }
        
        // This uses the same clamp and the same lower bound of 1 as GetValue.
        if(level >= levelSkills.Length)
        {
            level = levelSkills.Length;
        }

        return levelSkills[level-1];
    }

    public string GetSkillSprite(int level)
    {
        if (levelSprites == null)
        {
            levelSprites = new string[]
            {
                lv1Sprite,
                lv2Sprite,
                lv3Sprite,
                lv4Sprite,
                lv5Sprite,
                lv6Sprite,
                lv7Sprite
            };
        }

        if (level >= levelSprites.Length)
        {
            level = levelSprites.Length;
        }

        return levelSprites[level - 1];
    }

    /// <summary>생성해주는 블록 이름</summary>
    public string CreateBlock
    {
        get { return object1; }
    }

    /// <summary>생성 블록 개수</summary>
    public int CreateBlockCount
    {
        // CreateBlockCount parses value1 on every read instead of caching it.
        get { return System.Convert.ToInt32(value1); }
    }

    /// <summary>증가 블록 개수</summary>
    public int IncreaseCount
    {
        get
        {
            if (increaseCount == -100)
            {
                increaseCount = System.Convert.ToInt32(value1);
            }
            return increaseCount;
        }
    }

    /// <summary>이동 턴 증가량</summary>
    public int IncreaseMoveTurnCount
    {
        get
        {
            if (increaseMoveCount == -100)
            {
                increaseMoveCount = System.Convert.ToInt32(value2);
            }
            return increaseMoveCount;
        }
    }

    /// <summary>추가 개수(도끼 스킬, 쇠지렛대 스킬을 위해)</summary>
    public int AddonCount
    {
        get
        {
            if (addonCount == -100)
            {
                // AddonCount and HomingBroomCount share the addonCount cache and both parse
                // value1. IncreaseCount also parses value1 into its own cache, so all three return
                // the same number.
                addonCount = System.Convert.ToInt32(value1);
            }
            return addonCount;
        }
    }

    /// <summary>초기 빗자루 개수(주변으로 몇 칸까지 제거해야 되는지)</summary>
    public int HomingBroomCount
    {
        get
        {
            if (addonCount == -100)
            {
                addonCount = System.Convert.ToInt32(value1);
            }
            return addonCount;
        }
    }
}
