/*
 * Orders buddies by stage, lowest first; buddies on the same stage compare as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IBuddySort
{
	public class Sort_Buddy_Stage : IComparer<Buddy>
	{
		public int Compare(Buddy x, Buddy y)
		{
			if (x.stage > y.stage)
				return 1;
			else if (x.stage < y.stage)
				return -1;

			return 0;
		}
	}
}
