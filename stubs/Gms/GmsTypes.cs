// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms.*): only the types
// named by the committed interfaces in src/Com/, with no members.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public interface PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
