using UnityEngine;
using System.Collections;

/// <summary>
/// Counts the label on the same GameObject up (or down) to a number over a given time.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UIRollingNumberLabel : MonoBehaviour
{
	private int currentNumber;
	private int targetNumber;
	private float rollingTime;

	public void SetNumberWithTime(int number, float time)
	{
		StopCoroutine("RollingCoroutine");
		targetNumber = number;
		rollingTime = time;
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			SetNumber(number);
			return;
		}
		StartCoroutine("RollingCoroutine");
	}

	IEnumerator RollingCoroutine()
	{
		int startNumber = currentNumber;
		float accumTime = 0f;

		while (accumTime < rollingTime)
		{
			accumTime += Time.deltaTime;
			SetNumber(startNumber + (int)((targetNumber - startNumber) * Mathf.Clamp01(accumTime / rollingTime)));
			yield return null;
		}
		SetNumber(targetNumber);
	}

	void SetNumber(int number)
	{
		currentNumber = number;
		GetComponent<UILabel>().text = number.ToString();
	}
}
