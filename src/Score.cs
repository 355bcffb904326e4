/*
 * Pairs a stage number with a score, both set through the constructor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Score
{
	public int 	stage;
	public int 	score;

	public Score( int _stage, int _score )
	{
		stage = _stage;
		score = _score;
	}
}
