using UnityEngine;

/// <summary>
/// One mission goal on the dashboard: its icon and the count still to collect.
/// </summary>
public class UIMissionTarget : TransformBehaviour
{
	public UISprite sprite;
	public UILabel label;
	public string missionUID;

	private int maxScore;
	private int score;

	public int MaxScore
	{
		get { return maxScore; }
		set
		{
			maxScore = value;
			UpdateLabel();
		}
	}

	public int Score
	{
		get { return score; }
		set
		{
			score = value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// Shows what is left, never below zero.
	/// </summary>
	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = Mathf.Max(maxScore - score, 0).ToString();
		}
	}

	public void PlayScaleUpDownAnimation()
	{
		PlayAnimation(scaleFunc, TransformData<float>.Init(1.3f, 1.0f, 0.3f, TransformMethod.EaseOut));
	}
}
