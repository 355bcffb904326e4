using UnityEngine;

[System.Serializable]
public class RawDailyMissionData
{
    // uid
    //-----------------
    public string uid;

    // 데이터 인덱스.
    public int index;

    // 개념.
    // 일일퀘스트가 달성되기 위해, 필요한 행동들 카테고리 종류.
    public string phase;

    // 캐릭터들의 id.
    public int characterIndex;                  // 대상 케릭터.

    // 개념.
    // 이벤트가 발생되게 된 원인,
    // 해당 행동을 통해서, 이벤트가 발동되었다고 판단된다.
    public string sub;

    // 개념.
    // 행동. 이벤트가 발생되게 된, 행동의 종류.
    public string verb;

    // 수행되어지는 대상들.
    // 몬스터가 개입된 이벤트라면, 몬스터의 아이디.
    public string obj1;

    // 대부분은, 몬스터에게 가해진 공격의 종류.
    public string obj2;

    // 대부분은, 몬스터에게 가해진 공격의 종류.
    public string obj3;

    public int objValue;

    // 미션을 완료헀을때, 보상에 대한 내용.
    public int rewardType;
    public string rewardIndex;
    public int rewardValue;

    // 팝업에 출력되어질, 설명.
    public string description;                  // 설명.

    // 팝업에 출력하기 위한, 이미지.
    public string targetSprite;                 // 대상.

    // rewardType에 적힌 상품이 골드가 아니라면서,(다이아든, 아이템이러나)
    // 해당 상품들의 이름과 이미지.

    public string rewardName;
    public string rewardSprite;

    // phase를 파싱해서, 나눠넣는거루. 이렇게 처리한 이유는, 매번 파싱하는식으로 구현하면, 느릴수있기 때문.
    private string[] phases;

    public EDailyMissionRewardType RewardType { get { return (EDailyMissionRewardType)rewardType; } }

    //--------------------------------------------------------------
    // 이벤트에 대한, 일일퀘스트가 진행될수있는지 체크(레벨 스테이지 클리어, 아이템을 소비해서 성공 등).
    // 이벤트에 대한, 일일퀘스트가 진행될수있는지 체크(레벨 스테이지 클리어, 아이템을 소비해서 성공 등)(EDailyMissionEvent).
    // [상세] 몬스터가 사망함, (상세)몬스터가 다이아몬드에 의해서 사망함.
    // 해당이벤트를 허용하는지 체크.
    //--------------------------------------------------------------
    public bool Check(string sub, string verb, string obj1, string obj2, string obj3)
    {
        // pass 처리고, 나머지 missions.csv 데이터들은 상위 값밖에 없기에 서브가 동일하지 않으면, 수행이 되어지지 않습니다.
        if (string.IsNullOrEmpty(this.sub) == false)
        {
            // An empty sub on the mission acts as a wildcard; otherwise it must match exactly.
            if (this.sub != sub)
                return false;
        }

        // 행동에 대해서, 체크 합니다.
        if (string.IsNullOrEmpty(this.obj3) == false)
        {
            // The deepest filled object field decides how many fields must match; obj3 set means
            // verb and all three objects must match.
            if (this.verb == verb && this.obj1 == obj1 && this.obj2 == obj2 && this.obj3 == obj3)
            {
                return true;
            }
        }
        else if (string.IsNullOrEmpty(this.obj2) == false)
        {
            if (this.verb == verb && this.obj1 == obj1 && this.obj2 == obj2)
            {
                return true;
            }
        }
        else if (string.IsNullOrEmpty(this.obj1) == false)
        {
            if (this.verb == verb && this.obj1 == obj1)
            {
                return true;
            }
        }
        else
        {
            // With no objects set, only the verb needs to match.
            if (this.verb == verb)
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------------
    // 해당 미션이 수행되어지는
    // 해당 일일미션이, 수행되어지는 미션인가르 체크한다.
    //--------------------------------------------------------------
    public bool HasPhase(string _phase)
    {
        // The phase string is split once and cached, so a later change to phase is not seen.
        InitPhases();

        int i;
        for (i = 0; i < phases.Length; ++i)
        {
            if (phases[i] == _phase)
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------------
    // 해당 업적이 수행되어지는 대상들의, 인덱스 가장 높은(최고 마지막 페이즈 미션)。
    //--------------------------------------------------------------
    public int GetMaxPhase()
    {
        InitPhases();

        // Starting at 0 means negative phases still return 0.
        int max = 0;
        for (int i = 0; i < phases.Length; ++i)
        {
            // Every phase entry must be numeric or Convert throws; an empty phase string splits to
            // one empty entry, which also throws.
            max = Mathf.Max(max, System.Convert.ToInt32(phases[i]));
        }

        return max;
    }

    //--------------------------------------------------------------
    // ... 파싱해서 처리.
    //--------------------------------------------------------------
    private void InitPhases()
    {
        if (phases == null)
        {
            char[] ifNeedSplit = new char[] { ',', '/', '|', '.' };
            // Any of these four separators may divide entries, so "1,2/3" gives three phases;
            // phase must not be null.
            phases = phase.Split(ifNeedSplit);
        }
    }
}
