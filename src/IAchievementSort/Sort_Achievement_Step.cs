/*
 * Orders achievement data by ascending Step, for use with sorts that take an IComparer; equal
 * steps compare as 0, so their order among themselves is left to the sort.
 */
using System.Collections.Generic;

namespace IAchievementSort
{
    public class Sort_Achievement_Step : IComparer<RawAchievementData>
    {

        public int Compare(RawAchievementData x, RawAchievementData y)
        {
            if (x.Step > y.Step)
            {
                return 1;
            }
            else if (x.Step < y.Step)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}
