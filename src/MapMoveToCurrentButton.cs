/*
 * When clicked, finds the scene's MapPlateDraggable and calls moveToHighest if isHighest is set,
 * otherwise moveToCurrent.
 */
using UnityEngine;

public class MapMoveToCurrentButton : MonoBehaviour
{
    public bool isHighest;

    void OnClick()
    {
        MapPlateDraggable mapPlateDraggable = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;

        if (isHighest)
            mapPlateDraggable.moveToHighest();
        else
            mapPlateDraggable.moveToCurrent();
    }
}
