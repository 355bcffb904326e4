/*
 * Plain data structs: label size and offset settings that Unity can serialize, and four float edge
 * values.
 */
using UnityEngine;

[System.Serializable]
public struct LabelSizeData
{
    public UILabel label;
    public int smallSize;
    public int largeSize;
    public int spaceX;
    public Vector3 movePosition;
}

/// <summary>
/// No [Serializable] attribute, unlike LabelSizeData, so Unity will not save this struct in the
/// inspector.
/// </summary>
public struct StEdgeF
{
    public float left;
    public float right;
    public float top;
    public float bottom;
}
