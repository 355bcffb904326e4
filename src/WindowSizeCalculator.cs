/*
 * Declares empty Start and Update methods on a class that is not a MonoBehaviour.
 */
using UnityEngine;

public class WindowSizeCalculator
{
    void Start()
    {
    }

    void Update()
    {
    }
}
