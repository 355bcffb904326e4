/*
 * Slides the console panel on each click. The panel goes to x = 200 when shown and x = 330 when
 * hidden, over 0.3 s, and y and z are kept.
 */
using UnityEngine;

public class TestModeToggleButton : MonoBehaviour
{
    public GameObject console;
    bool isShowing;

    void Awake()
    {
        isShowing = false;
    }

    void OnClick()
    {
        isShowing = !isShowing;

        Vector3 up_pos = console.transform.localPosition;
        if( isShowing )
        {
            up_pos.x = 200;
        }
        else
        {
            up_pos.x = 330;
        }

        TweenPosition.Begin( console, 0.3f, up_pos );
    }
}
