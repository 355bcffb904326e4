// Stand-in for Facebook.Unity.AccessToken (the Facebook SDK's session token).
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Carries no expiration or refresh time, unlike the SDK's AccessToken.
    /// </summary>
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = new List<string>(permissions);
        }

        /// <summary>Null while logged out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }
}
