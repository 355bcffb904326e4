/*
 * Sets up a sprite for a bounce animation. Awake hides the sprite and records its rest position, a
 * position 50 units higher, and a 0.2 s bounce time. The start and stop methods have empty bodies.
 */
using UnityEngine;

public class SceneTransformObject : MonoBehaviour
{
    public UISprite aniSprite;

    Vector3 upPosition;
    Vector3 downPosition;
    float bounceTime;

    bool playing;

    void Awake()
    {
        aniSprite.alpha = 0;
        downPosition = aniSprite.transform.localPosition;
        upPosition = downPosition;
        upPosition.y += 50.0f;
        bounceTime = 0.2f;
    }

	public void aniStart()
	{
	}

    public void aniStop()
    {
    }
}
