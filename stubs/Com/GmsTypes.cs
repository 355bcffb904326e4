// Stand-in for the Android GMS binding types that src/Com names in its interfaces (names only).
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    public class PendingResult<R> where R : Result
    {
    }

    public class Status : Result
    {
        public Status getStatus()
        {
            return this;
        }
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public PlayerStats getPlayerStats()
        {
            return null;
        }

        public Com.Google.Android.Gms.Common.Api.Status getStatus()
        {
            return null;
        }
    }
}
