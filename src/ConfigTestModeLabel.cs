/*
 * Shows "TEST_MODE" for two seconds when Config.IS_TEST_MODE is set, and hides the label
 * otherwise. In both cases it waits for a five-finger touch repeated
 * GameManager.CHEET_ENABLE_COUNT times, each within about a second of the last, and then flips
 * GameManager.CHEET_MODE once.
 */
using UnityEngine;
using System.Collections;

public class ConfigTestModeLabel : MonoBehaviour
{
    public UILabel label;

    private void Awake()
    {
        if (Config.IS_TEST_MODE)
        {
            label.text = "TEST_MODE";
            label.enabled = true;

            StartCoroutine(DestroyCoroutine());
        }
        else
        {
            label.enabled = false;
        }

        StartCoroutine(CheetModeCoroutine());
    }

    private IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(2.0f);
        label.enabled = false;
    }

    IEnumerator CheetModeCoroutine()
    {
        int count = 0;
        int touchCount = 0;
        var inputController = SceneSingleton<InputController>.Instance;

        float accumTime = 0f;
            
        while (count < GameManager.CHEET_ENABLE_COUNT)
        {
            // Counts only the frame where the touch count reaches 5 after being lower, so holding
            // five fingers counts once.
            if (Input.touchCount == 5 && touchCount < 5)
            {
                count++;
                accumTime = 0f;
            }

            // More than a second without a new five-finger touch resets progress.
            if (accumTime > 1f)
            {
                count = 0;

                accumTime = 0f;
            }

            accumTime += Time.deltaTime;

            touchCount = Input.touchCount;

            yield return null;
        }

        if (GameManager.CHEET_MODE == false)
        {
            GameManager.CHEET_MODE = true;
        }
        else
        {
            GameManager.CHEET_MODE = false;
        }

        // The coroutine ends here, so the mode toggles at most once per instance.
        StartCoroutine(DestroyCoroutine());
    }
}
