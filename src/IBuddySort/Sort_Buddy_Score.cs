/*
 * Orders buddies by total_star_count, highest first; buddies with equal counts compare as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IBuddySort
{
	public class Sort_Buddy_Score : IComparer<Buddy> {
		public int Compare(Buddy x, Buddy y)
		{
			if (x.total_star_count > y.total_star_count)
				return - 1;
			else if (x.total_star_count < y.total_star_count)
				return 1;

			return 0;
		}
	}
}
