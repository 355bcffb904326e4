/*
 * A flower block whose only change is an infection skip count of 0.
 */
using UnityEngine;

public class FlowerAdvBlock : FlowerBlock
{
	public FlowerAdvBlock() {
	}

	public override int InfectionSkipCount {
		get {
			return 0;
		}
	}
}
