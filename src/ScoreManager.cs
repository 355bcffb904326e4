/*
 * Holds the per-scene score table: how many points each scoring event is worth. setData reads
 * integer values from an XML node into a dictionary keyed by EScoreAddType, and score looks them
 * up. For bomb kills, score combines a per-kill bomb value multiplied by the count with the base
 * value of the shot type. endingScoreType maps special tile types to their end-of-stage bonus
 * types without using the table.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Score를 관리한다. 씬마다 Score가 다를수 있기 때문이다.
/// </summary>
public class ScoreManager
{
    private XmlNode node;
    private Dictionary<EScoreAddType, int> scoreDic;

    public ScoreManager()
    {
        scoreDic = new Dictionary<EScoreAddType, int>();
    }

    /// <summary>
    ///  Xml에서 설정을 가져와서 Dictionay에 저장한다. 성능을 위해서.
    /// </summary>
    public void setData(XmlNode _n)
    {
        node = _n;
        // Cleared first because Dictionary.Add throws on duplicate keys if setData is called
        // again. Within one call, each enum key is added once.
        scoreDic.Clear();

        addScoreOnDic("match3",     EScoreAddType.Match3);
        addScoreOnDic("match4",     EScoreAddType.Match4);
        addScoreOnDic("match5",     EScoreAddType.Match5);
        addScoreOnDic("match6",     EScoreAddType.Match6);
        addScoreOnDic("match6big",  EScoreAddType.Match6Big);

        addScoreOnDic("m4shoot",      EScoreAddType.ShootM4);
        addScoreOnDic("m5shoot",      EScoreAddType.ShootM5);
        addScoreOnDic("m6shoot",      EScoreAddType.ShootM6);
        addScoreOnDic("m6big_shoot",  EScoreAddType.ShootM6Big);

        addScoreOnDic("bomb_hit",       EScoreAddType.BombHit);
        addScoreOnDic("m5_hit",         EScoreAddType.BombM5Hit);
        addScoreOnDic("m6big_hit",      EScoreAddType.BombM6BigHit);
        addScoreOnDic("exp_line_shoot", EScoreAddType.ExpLineShoot);
        addScoreOnDic("exp_cross_shoot",EScoreAddType.ExpCrossShoot);
        addScoreOnDic("exp_diag_shoot", EScoreAddType.ExpDiagShoot);
        addScoreOnDic("exp_check_shoot",EScoreAddType.ExpCheckShoot);
        addScoreOnDic("explosive_hit",  EScoreAddType.BombExplosiveHit);

        addScoreOnDic("ending", EScoreAddType.Ending_Star_Normal);
        addScoreOnDic("ending_m4", EScoreAddType.Ending_M4);
        addScoreOnDic("ending_m5", EScoreAddType.Ending_M5);
        addScoreOnDic("ending_m6", EScoreAddType.Ending_M6);
        addScoreOnDic("ending_nuke", EScoreAddType.Ending_Nuke);
        addScoreOnDic("ending_exp_line", EScoreAddType.Ending_Line);
        addScoreOnDic("ending_exp_cross", EScoreAddType.Ending_Cross);
        addScoreOnDic("ending_exp_diag", EScoreAddType.Ending_CrossDiagonal);
        addScoreOnDic("ending_exp_check", EScoreAddType.Ending_Check);

        addScoreOnDic("jelly", EScoreAddType.MonsterAttack);
        addScoreOnDic("basket", EScoreAddType.BasketIn);
        addScoreOnDic("dwarf", EScoreAddType.HitDwarf);
        addScoreOnDic("oil", EScoreAddType.RemoveOil);
        addScoreOnDic("stone", EScoreAddType.RemoveStone);
        addScoreOnDic("wire", EScoreAddType.RemoveWire);

        addScoreOnDic("timebomb_hit", EScoreAddType.TimeBomb);
    }

    public static EScoreAddType endingScoreType(ETileType _removingType)
    {
        EScoreAddType sType = EScoreAddType.Invalid;

        // Tile types not listed here give Invalid.
        switch (_removingType)
        {
            case ETileType.Bomb_M4:
                sType = EScoreAddType.Ending_M4;
                break;
            case ETileType.Bomb_M5:
                sType = EScoreAddType.Ending_M5;
                break;
            case ETileType.Bomb_M6:
                sType = EScoreAddType.Ending_M6;
                break;
            case ETileType.Bomb_Clear:
                sType = EScoreAddType.Ending_Nuke;
                break;
            case ETileType.Explosive_Hor:
            case ETileType.Explosive_Ver:
                sType = EScoreAddType.Ending_Line;
                break;
            case ETileType.Explosive_3COMBO:
                sType = EScoreAddType.Ending_Cross;
                break;
            case ETileType.Explosive_CrossDiagonal:
            case ETileType.Explosive_5COMBO:
                sType = EScoreAddType.Ending_CrossDiagonal;
                break;
            case ETileType.Explosive_Chess:
            case ETileType.Explosive_7COMBO:
                sType = EScoreAddType.Ending_Check;
                break;
        }

        return sType;
    }

    private void addScoreOnDic(string _key, EScoreAddType _dicKey)
    {
        int val = Utility.XmlParseInt(node, _key);
        // Only non-negative parsed values are stored. Types without a stored value score 0 through
        // score(), with a warning.
        if (val >= 0)
            scoreDic.Add(_dicKey, val);
    }

    public int score(EScoreAddType _type) { return score(_type, 0); }

    /// <summary>
    /// 폭탄이 몇개냐(_count) 에 따라서 다르게.
    /// </summary>
    public int score( EScoreAddType _type, int _count )
    {
        // A count of zero or less means a plain lookup. A positive count switches to the bomb
        // formula.
        if( _count <= 0 )
        {
            // 등록 안된 타입이 들어왔다.
            if( scoreDic.ContainsKey( _type ) == false )
            {
                CGLog.Warning( _type + " isn't exist in dictionary." );
                return 0;
            }

            return scoreDic[ _type ];
        }
        else
        {
            return scoreWithBomb( _type, _count );
        }
    }

    /// <summary>
    /// 기본 폭탄 타입 얻기
    /// </summary>
    public EScoreAddType bombHitType( EScoreAddType _type )
    {
        EScoreAddType bombType = EScoreAddType.Invalid;
        // ShootM5 and ShootM6Big have their own hit types, and the four explosive shots share one.
        // Every other type, including non-shot types, falls back to BombHit.
        switch( _type )
        {
            case EScoreAddType.ShootM5:
                bombType = EScoreAddType.BombM5Hit;
                break;

            case EScoreAddType.ExpLineShoot:
            case EScoreAddType.ExpCrossShoot:
            case EScoreAddType.ExpDiagShoot:
            case EScoreAddType.ExpCheckShoot:
                bombType = EScoreAddType.BombExplosiveHit;
                break;

            case EScoreAddType.ShootM6Big:
                bombType = EScoreAddType.BombM6BigHit;
                break;

            default:
                bombType = EScoreAddType.BombHit;
                break;
        }
        return bombType;
    }

    /// <summary>
    /// 기본 Bomb 점수와 기본 몸체 점수를 같이 더해줘야 한다.
    /// 예) 5로 kill했을 때 -> EScoreAddType.ShootM5
    ///    KILL 되는 것들 각각 -> EScoreAddType.BombM5Hit
    ///                               + EScoreAddType.M5
    /// </summary>
    private int scoreWithBomb( EScoreAddType _type, int _count )
    {
        EScoreAddType bombType = bombHitType(_type);

        // The bomb hit type must be present in the table, since the indexer throws
        // KeyNotFoundException otherwise. The shot type's own value defaults to 0.
        int scoreBomb = scoreDic[bombType];
        int scoreTile = scoreDic.ContainsKey( _type ) ? scoreDic[_type] : 0;
        // Example: ShootM5 with 3 kills, m5_hit = 20 and m5shoot = 100, gives 20 * 3 + 100 = 160.
        int score = scoreBomb * _count + scoreTile;

        return score;
    }
}
