/*
 * Read-only guide popup entry: index, stage number, title, description and animation name. The
 * class itself only gives the three strings empty defaults and never assigns any field.
 */
using System;
using UnityEngine;

public class GuidePopupData
{
    private int index;
    private int stageNum;
    private string title = string.Empty;
    private string description = string.Empty;
    private string animation = string.Empty;

    public GuidePopupData()
    {
    }

    public int Index
    {
        get
        {
            return this.index;
        }
    }
    public int StageNumber
    {
        get
        {
            return this.stageNum;
        }
    }
    public string Title
    {
        get
        {
            return this.title;
        }
    }
    public string Desctiption
    {
        get
        {
            return this.description;
        }
    }
    /// <summary>
    /// PrefabName returns the animation field.
    /// </summary>
    public string PrefabName
    {
        get
        {
            return this.animation;
        }
    }
}
