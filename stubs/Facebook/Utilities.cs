// Stand-in for Facebook.Unity.Utilities (the Facebook SDK's helpers).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class Utilities
    {
        public static string ToCommaSeparateList(this IEnumerable<string> list)
        {
            return list == null ? string.Empty : string.Join(",", list);
        }
    }
}
