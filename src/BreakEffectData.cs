using UnityEngine;
using System;

/// <summary>
/// ブロック破壊エフェクトデータ
/// </summary>
[Serializable]
public class BreakEffectData
{
    /// <summary>ブロック名</summary>
    public string blockName = null;
    /// <summary>エフェクト用スプリテ名</summary>
    public string[] spriteNames = null;
    /// <summary>射出ポイント大きさ範囲</summary>
    public Vector2 size = Vector2.zero;
    /// <summary>フェードアウト遅延時間</summary>
    public float alphaDelayTime = 0;
    /// <summary>最低初速</summary>
    public float minMagnitude = 50f;
    /// <summary>最大初速</summary>
    public float maxMagnitude = 200f;
    /// <summary>初期速度</summary>
    public Vector2 startSpeed = Vector3.zero;
    /// <summary>重力</summary>
    public float gravity = 400f;
    /// <summary>エフェクトアニメーション時間</summary>
    public float maxTime = 1.0f;
    /// <summary>フェードアウトアニメーション時間</summary>
    public float alphaTime = 0.5f;
}
